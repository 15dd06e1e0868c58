/// <summary>
/// Skill (perk) ids. Saves, the spreadsheet and the score server use the names, so renaming one
/// breaks them.
/// </summary>
public enum SkillType {
	NONE,
	BULLY,
	CARETAKER,
	COMBATFLIP,
	COMMANDO,
	DESTROYER,
	DUALPISTOLS,
	ENDURANCETRAINING,
	FOCUS,
	FORESIGHT,
	KNOCKOUT,
	LEGDAY,
	NINJASPEED,
	REFLEXES,
	REINFORCEDWEAPONS,
	SPECIALIST,
	SPEED_FREAK,
	STRONGMAN,
	SWORDMASTER,
	TACTICIAN,
	VANISH,
	VETERAN
}

/*
 * Tests how DataManager's profile and options are created, saved and read back. Each test changes
 * data through PlayerData, Character or Options, and many then call Engine.Reset and read
 * DataManager again, so the values come back from disk. Other tests cover unreadable saves, the
 * rules for unlocking and equipping weapons, rank caps, and the stim bonus timer across a pause.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The profile and options DataManager creates, saves and loads, and the rules they rest on.
// Engine.Reset stands for the next start of the game: the DataManager is gone and the next read
// of DataManager.PlayerData makes a new one, which loads the saves from disk.
public class ProfileTests : GameTest {
	[Fact]
	public void ProfileAndOptionsAreCreatedSavedAndLoadedBack() {
		PlayerData profile = DataManager.PlayerData;
		// The first read of PlayerData has already written both save files.
		Assert.True(File.Exists(PlayerData.FullPath));
		Assert.True(File.Exists(Options.FullPath));
		Character talvebex = profile.ActiveCharacter;
		Assert.Equal("Talvebex", talvebex.Name);
		Assert.Equal("Machete", talvebex.EquippedWeapon1.Name);
		Assert.Equal("Pistol", talvebex.EquippedWeapon2.Name);
		Assert.Equal("MissileStrike", talvebex.EquippedCombo1.Name);
		Assert.Equal(SkillType.LEGDAY, talvebex.EquippedSkill);
		Assert.Equal("Katana", profile.GetCharacter("Rae").EquippedWeapon1.Name);
		Assert.NotNull(profile.GetLevelEntry("Level_Farm"));
		Assert.Null(profile.GetLevelEntry("Level_Prison"));
		Assert.Equal("TypeA", DataManager.Options.activeControlScheme);

		// Rae is still locked, so Rae cannot be made active.
		Assert.False(profile.SetActiveCharacter("Rae"));
		// Spending 1200 of the 5000 leaves 3800, which the reload below must show.
		profile.SpendGold(1200);
		profile.UnlockCharacter("Rae");
		Assert.True(profile.SetActiveCharacter("Rae"));
		DataManager.Options.musicVolume = -20f;
		// No explicit save is made; after this pause, the reload is expected to find the changes
		// on disk.
		Engine.Pause(true);

		Engine.Reset();
		Assert.Equal(3800, DataManager.PlayerData.Gold);
		Assert.Equal("Rae", DataManager.PlayerData.ActiveCharacter.Name);
		Assert.Equal(-20f, DataManager.Options.musicVolume);
	}

	[Fact]
	public void ResetDataButtonRestoresTheDefaultProfile() {
		DataManager.PlayerData.SpendGold(5000);
		DataManager.PlayerData.UnlockCharacter("Basil");
		DataManager.Options.vibrationOn = false;
		// Saving first means that a reload after the click only shows defaults if the reset wrote
		// them.
		DataManager.SaveData();
		// A UIController is put in the scene, and one step lets it and the button start before the
		// click.
		new GameObject("UIController").AddComponent<UIController>();
		GameObject button = new GameObject("Button_ResetData");
		button.AddComponent<ResetDataButton>();
		Engine.Step();

		// OnClick is invoked by name, as an NGUI click would invoke it.
		button.SendMessage("OnClick");
		Assert.Equal(5000, DataManager.PlayerData.Gold);
		Assert.False(DataManager.PlayerData.GetCharacter("Basil").Unlocked);
		Assert.True(DataManager.Options.vibrationOn);
		// The reload still shows 5000, so the reset was saved to disk.
		Engine.Reset();
		Assert.Equal(5000, DataManager.PlayerData.Gold);
	}

	[Fact]
	public void SavedValuesKeepTheirTypesAndOwnedListsStayStrict() {
		PlayerData profile = DataManager.PlayerData;
		DateTime end = new DateTime(2030, 1, 2, 3, 4, 5);
		profile.Bonus_Daily_Lock_Endtime = end;
		profile.SetFTUECompete();
		profile.UnlockItem("WhiteFlare");
		profile.ActiveCharacter.LevelUpWeapon("Pistol");
		profile.SaveXML();

		Engine.Reset();
		profile = DataManager.PlayerData;
		Assert.Equal(end, profile.Bonus_Daily_Lock_Endtime);
		Assert.True(profile.flags_ftue.GetValue<bool>(PlayerData.KEY_FTUE_COMPLETE));
		Assert.Equal(SkillType.LEGDAY, profile.ActiveCharacter.EquippedSkill);
		Assert.Equal(1, profile.ActiveCharacter.GetWeaponRank("Pistol"));
		Assert.Equal("MissileStrike", profile.ActiveCharacter.EquippedCombo1.Name);
		Assert.True(profile.HasUnlockedItem("WhiteFlare"));
		// Querying items and weapons that were never unlocked must not add them to the owned
		// lists.
		int owned = profile.unlockedItems.Count;
		Assert.False(profile.HasUnlockedItem("ChemEx"));
		Assert.False(profile.ActiveCharacter.HasUnlockedWeapon("Shotgun"));
		Assert.Equal(owned, profile.unlockedItems.Count);
		Assert.False(profile.ActiveCharacter.unlockedWeapons.Contains("Shotgun"));
	}

	[Fact]
	public void UnreadableSavesAreReplacedWithDefaults() {
		// The XML is cut off, so reading it fails, and the profile must fall back to defaults.
		File.WriteAllText(PlayerData.FullPath, "<PlayerData><attributes>");
		File.WriteAllText(Options.FullPath, "not xml");

		Assert.Equal(5000, DataManager.PlayerData.Gold);
		Assert.Equal("Talvebex", DataManager.PlayerData.ActiveCharacter.Name);
		Assert.Equal("TypeA", DataManager.Options.activeControlScheme);
		// The defaults are written back over both unreadable files.
		Assert.Contains("Talvebex", File.ReadAllText(PlayerData.FullPath));
		Assert.Contains("<activeControlScheme>TypeA</activeControlScheme>", File.ReadAllText(Options.FullPath));
	}

	[Fact]
	public void WeaponsAreUnlockedForTheirCharacterAndEquippedIntoFreeSlots() {
		Character talvebex = DataManager.PlayerData.ActiveCharacter;
		// Katana is Rae's weapon and NoSuchWeapon does not exist, so neither can be unlocked for
		// Talvebex.
		Assert.False(talvebex.UnlockWeapon("Katana"));
		Assert.False(talvebex.UnlockWeapon("NoSuchWeapon"));
		Assert.False(talvebex.EquipWeapon("Shotgun").success);
		Assert.True(talvebex.UnlockWeapon("Shotgun"));
		Assert.False(talvebex.UnlockWeapon("Shotgun"));
		Assert.True(talvebex.EquipWeapon("Shotgun").success);
		// The Shotgun goes into the only free slot, slot 3.
		Assert.Equal(3, talvebex.IsWeaponEquipped("Shotgun"));

		talvebex.UnlockWeapon("SMG");
		// With all three slots full, equipping without a slot fails, and slot 4 is out of range.
		Assert.False(talvebex.EquipWeapon("SMG").success);
		Assert.False(talvebex.EquipWeapon("SMG", 4).success);
		Assert.True(talvebex.EquipWeapon("SMG", 2).success);
		// Putting the SMG in slot 2 displaced the Pistol, so the Pistol is now in no slot.
		Assert.Equal(-1, talvebex.IsWeaponEquipped("Pistol"));
		Assert.True(talvebex.LockWeapon("SMG"));
		// Locking an equipped weapon also empties its slot, which lets the Pistol go back into
		// slot 2.
		Assert.Null(talvebex.EquippedWeapon2);
		Assert.True(talvebex.EquipWeapon("Pistol").success);
		Assert.Equal(2, talvebex.IsWeaponEquipped("Pistol"));
	}

	[Fact]
	public void RanksStopAtTheirCaps() {
		PlayerData profile = DataManager.PlayerData;
		Character talvebex = profile.ActiveCharacter;
		for (int i = 0; i < 5; i++) Assert.True(talvebex.LevelUpWeapon("Machete"));
		// The Machete caps at rank 5, and the sixth level-up is refused. The Shotgun is not
		// unlocked, so it cannot be ranked at all.
		Assert.False(talvebex.LevelUpWeapon("Machete"));
		Assert.Equal(5, talvebex.GetWeaponRank("Machete"));
		Assert.True(talvebex.EquippedWeapon1.Data.WeaponRanks.ContainsKey(5));
		Assert.False(talvebex.LevelUpWeapon("Shotgun"));

		Assert.True(talvebex.LevelUpSkill(SkillType.LEGDAY));
		Assert.True(talvebex.LevelUpSkill(SkillType.LEGDAY));
		// The LEGDAY skill caps at rank 2.
		Assert.False(talvebex.LevelUpSkill(SkillType.LEGDAY));
		Assert.Equal(2, talvebex.GetActiveSkillRank(SkillType.LEGDAY));
		Assert.True(SkillDatabase.Asset.GetSkillData(SkillType.LEGDAY).PerkRanks.ContainsKey(2));

		int levelUps = 0;
		while (profile.LevelUpCharacter("Talvebex")) levelUps++;
		// The character starts at the first rank, so the number of level-ups is one less than the
		// number of ranks. MaxHealth comes from the last rank.
		Assert.Equal(talvebex.Data.CharacterRanks.Count - 1, levelUps);
		Assert.Equal(talvebex.Data.CharacterRanks[levelUps].maxHealth, talvebex.MaxHealth);
	}

	[Fact]
	public void ResumingCannotStretchTheStimBonusPastWhatWasLeft() {
		PlayerData profile = DataManager.PlayerData;
		profile.AddStimBonusTimeMinutes(30);
		Engine.Pause(true);
		// While paused, the end time is pushed 5 hours later.
		profile.Bonus_End_Time = profile.Bonus_End_Time.AddHours(5);
		Engine.Pause(false);
		// On resume the bonus is cut back to the roughly 30 minutes that were left; the upper
		// bound allows for the time the test itself takes.
		Assert.InRange((profile.Bonus_End_Time - DateTime.Now).TotalMinutes, 29, 30.01);
	}
}

/*
 * Most tests call Quiet to get a level with spawning stopped and no leftover zombies, then Spawn
 * one kind and let its own AI act. LevelTests.RunUntil runs time until the behaviour shows or a
 * limit passes. Spawn takes the last entry of ActiveZombies as the new zombie. Gap and PlaceBeside
 * work on the x axis in world units, converted from the game's pixels through PixelUnit. Stunned
 * counts any value other than -1 from GetStatusEffect as a stun.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The zombies as the level's spawner sends them: timed and survival spawning, depth lanes,
// walking in, hitting the player, dying into the kill count, and the special kinds' abilities and
// weapons.
public class ZombieTests : GameTest {
	static Zombie[] Active() { return ZombieManager.SceneInstance.ActiveZombies.Select(z => z.GetComponent<Zombie>()).ToArray(); }

	/// Spawns a zombie the way the spawner does, at the screen's edge on the side opposite its facing.
	static Zombie Spawn(string name, Actor.FacingType facing = Actor.FacingType.LEFT) {
		ZombieManager.SceneInstance.SpawnZombieManual(name, facing);
		return Active().Last();
	}

	/// A level whose own spawning is stopped and whose first zombies are dead and gone.
	static PlayerController Quiet(string level) {
		// Running 3.1 s after killing the first zombies gives time for their bodies to be removed.
		// The timed test shows a dead zombie gone after that same time.
		GameManager game = LevelTests.Play(null, level);
		ZombieManager.SceneInstance.DisableSpawning();
		foreach (Zombie z in Active()) z.Kill();
		Engine.Run(3.1f);
		return game.playerController;
	}

	static void PlaceBeside(Component zombie, Component other, float pixels) {
		Vector3 at = zombie.transform.position;
		// Only x changes, so the zombie keeps its depth lane. The pixels are cut to a whole
		// number, so -30.7 becomes -30.
		at.x = other.transform.position.x + PixelUnit.ConvertToWorldUnit((int)pixels);
		zombie.transform.position = at;
	}

	static float Gap(Component a, Component b) { return Mathf.Abs(a.transform.position.x - b.transform.position.x); }

	static bool Stunned(MovableActor actor) { return actor.GetStatusEffect(MovableActor.ActorStatusEffectType.STUN) != -1f; }

	[Fact]
	public void TimedLevelSendsZombiesFromBothSidesThatWalkInHitThePlayerDieIntoTheCountAndStopAtTheEnd() {
		GameManager game = LevelTests.Play("DAY_TIMED");
		PlayerController player = game.playerController;
		Zombie[] first = Active();
		// The first zombies come from both sides, and 1 s later the nearest is closer than before,
		// which shows they walk in.
		Assert.Contains(first, z => z.transform.position.x < player.transform.position.x);
		Assert.Contains(first, z => z.transform.position.x > player.transform.position.x);
		float gap = first.Min(z => Gap(z, player));
		Engine.Run(1f);
		Assert.True(first.Min(z => Gap(z, player)) < gap);

		LevelTests.RunUntil(() => player.Health < 100f, 20f);
		Assert.True(player.Health < 100f);
		// From here on, immunity keeps the player alive while attacking until the first kill.
		player.SetImmunityTimer(30f);

		LevelTests.RunUntil(() => { InputManager.SceneInstance.Attack(); return game.killCount > 0; }, 10f);
		Zombie dead = ZombieManager.SceneInstance.DeadZombies[0].GetComponent<Zombie>();
		Assert.True(dead.IsDead);
		Assert.DoesNotContain(dead, Active());
		// killScore equals the sum of the score of every zombie in DeadZombies.
		Assert.Equal(ZombieManager.SceneInstance.DeadZombies.Sum(z => z.GetComponent<Zombie>().score), game.killScore);
		Engine.Run(3.1f);
		Assert.True(dead == null);

		// The added time is 1 − LevelTimeSeconds, which is −59 for a 60 s level, and 1.5 s later
		// the level is won.
		game.AddSessionTime(1f - game.LevelTimeSeconds);
		Engine.Run(1.5f);
		Assert.True(game.DidWin);
		Zombie[] left = Object.FindObjectsOfType<Zombie>().Where(z => !z.IsDead).ToArray();
		// Every zombie still alive at the win is stunned, and none dies or goes away during the
		// next 3 s.
		Assert.All(left, z => Assert.True(Stunned(z)));
		Engine.Run(3f);
		Assert.Equal(left.Length, Object.FindObjectsOfType<Zombie>().Count(z => !z.IsDead));
	}

	[Fact]
	public void SurvivalWaveEndsAtItsHordeThresholdWithARareAndTheNextStartsOnceTheFieldIsClear() {
		GameManager game = LevelTests.Play();
		game.playerController.SetImmunityTimer(1000f);
		ZombieSpawnMaster master = ZombieSpawnMaster.SceneInstance;
		Assert.Equal(1, master.wave);
		LevelTests.RunUntil(() => {
			// On every frame, all but riot guards are killed, which pushes the wave to its
			// threshold until the rare riot guard spawns.
			foreach (Zombie z in Active().Where(z => z.zombieName != "Zombie_RiotGuard")) z.Kill();
			return Active().Any(z => z.zombieName == "Zombie_RiotGuard");
		}, 60f);
		Assert.Equal("RIOT GUARD", LevelTests.Label("MainMessage/Label"));
		Assert.Equal(0, master.rareDifficultyTier);

		// While the guard lives, 6 s pass with no more spawns, so the count stays the same.
		int held = Active().Length;
		Engine.Run(6f);
		Assert.Equal(held, Active().Length);
		foreach (Zombie z in Active()) z.Kill();
		// One step after the field is cleared, wave 2 begins, and zombies are active again within
		// 3 s.
		Engine.Step();
		Assert.Equal(2, master.wave);
		Assert.Equal("Wave 2", LevelTests.Label("MainMessage/Label"));
		Engine.Run(3f);
		Assert.NotEmpty(Active());
	}

	[Fact]
	public void EachKindKeepsToItsDepthLaneSplitByFacingAndADeadZombiesDepthGoesToTheNextOfItsKind() {
		// The level is loaded directly and its spawning stopped, so only the zombies spawned here
		// are counted.
		Engine.LoadScene("Level_Farm");
		Engine.Step();
		ZombieManager.SceneInstance.DisableSpawning();
		// The farm's four kinds share the 1350 depth units in order of depth priority; the riot guard's
		// lane is the last.
		Zombie guard = Spawn("Zombie_RiotGuard");
		// With four kinds sharing 1350 units, each lane is 337.5 units wide, and the last one runs
		// from 3 × 337.5 = 1012.5 up to 1350.
		Assert.InRange(guard.transform.localPosition.z, 1012f, 1348f);

		Zombie fromRight = Spawn("Zombie_Generic", Actor.FacingType.LEFT);
		Spawn("Zombie_Generic", Actor.FacingType.RIGHT);
		Zombie[] generic = Active().Where(z => z.zombieName == "Zombie_Generic").ToArray();
		Assert.All(generic, z => Assert.InRange(z.transform.localPosition.z, 0f, 337f));
		float leftLane = generic.Where(z => z.Facing == Actor.FacingType.LEFT).Max(z => z.transform.localPosition.z);
		// Within the generic lane, every zombie facing right sits deeper than any facing left.
		Assert.True(generic.Where(z => z.Facing == Actor.FacingType.RIGHT).All(z => z.transform.localPosition.z > leftLane));

		float depth = fromRight.transform.localPosition.z;
		fromRight.Kill();
		// A new generic zombie facing left takes exactly the depth the dead one freed.
		Assert.Equal(depth, Spawn("Zombie_Generic", Actor.FacingType.LEFT).transform.localPosition.z);
	}

	[Fact]
	public void InsaneZombieRagesAsItIsHurtAndOnlyThenScreechesTheStunningScreech() {
		PlayerController player = Quiet("Level_Prison");
		Zombie insane = Spawn("Zombie_Insane");
		LevelTests.RunUntil(() => player.Health < 100f, 20f);
		Assert.True(player.Health < 100f);
		player.SetImmunityTimer(60f);
		Engine.Run(5f);
		// Unhurt, the insane zombie hits the player, yet 5 s pass without a stun.
		Assert.False(Stunned(player));

		// Half its maximum plus one takes it below half health, e.g. 51 of 100. One step later its
		// speed modifier is 1.5 and its weapon's maximum damage rises by 5, from 14 to 19.
		insane.DealDamage(insane.maxHealth / 2 + 1);
		Engine.Step();
		Assert.Equal(1.5f, ((SpecialZombie)insane).moveSpeedModifier);
		Assert.Equal(14 + 5, insane.activeWeapon.maxDamage);
		LevelTests.RunUntil(() => Stunned(player), 20f);
		Assert.True(Stunned(player));
		// The screech's stun ends within 2.1 s.
		Engine.Run(2.1f);
		Assert.False(Stunned(player));
	}

	[Fact]
	public void TigerPouncesFromItsRangeAndPinsThePlayer() {
		PlayerController player = Quiet("Level_Zoo");
		Zombie tiger = Spawn("Zombie_ZooKeeper");
		LevelTests.RunUntil(() => Gap(tiger, player) < PixelUnit.ConvertToWorldUnit(300), 20f);
		Engine.Run(0.5f);
		// Half a second after closing to 300 pixels, the tiger is still over 50 away, so the
		// pounce starts from range. After it, the tiger is within 50 and at least 5 health is
		// gone.
		Assert.True(Gap(tiger, player) > PixelUnit.ConvertToWorldUnit(50));
		LevelTests.RunUntil(() => Stunned(player), 3f);
		Assert.True(Stunned(player));
		Assert.True(Gap(tiger, player) < PixelUnit.ConvertToWorldUnit(50));
		Assert.True(player.Health <= 95f);
		// The pin bites for 5 a tick until it ends (the tiger's claw does 6 or more), then lets go.
		float last = player.Health;
		int bites = 0;
		// A bite counts only when health falls by exactly 5 in one frame, so claw hits of 6 or
		// more are not counted.
		LevelTests.RunUntil(() => { if (last - player.Health == 5f) bites++; last = player.Health; return bites == 3; }, 4f);
		Assert.Equal(3, bites);
		Engine.Run(2.5f);
		Assert.False(Stunned(player));
	}

	[Fact]
	public void BeatboxTakesDamageFromAfarBeforeItSetsDownItsBoombox() {
		PlayerController player = Quiet("Level_Zoo");
		Zombie goer = Spawn("Zombie_ZooGoer2");
		Engine.Step();
		// One step after spawning, the beatbox is more than 350 pixels off, and 1000 damage from
		// there kills it.
		Assert.True(Gap(goer, player) > PixelUnit.ConvertToWorldUnit(350));
		goer.DealDamage(1000);
		Assert.True(goer.IsDead);
	}

	[Fact]
	public void InmateLatchedOnSlowsThePlayerUntilItIsKilled() {
		PlayerController player = Quiet("Level_Prison");
		player.SetImmunityTimer(1000f);
		Zombie inmate = Spawn("Zombie_Inmate");
		// The player steps back after each lunge that does not latch on.
		LevelTests.RunUntil(() => {
			if (player.MoveSpeed < 115) return true;
			// Each time the inmate gets within 20 pixels without slowing the player, it is set 200
			// pixels to the player's right to lunge again.
			if (Gap(inmate, player) < PixelUnit.ConvertToWorldUnit(20)) PlaceBeside(inmate, player, 200f);
			return false;
		}, 60f);
		// Latched on, move speed drops from 115 to 86, about a quarter less, and one step after
		// the inmate dies it is back to 115.
		Assert.Equal(86, player.MoveSpeed);
		inmate.Kill();
		Engine.Step();
		Assert.Equal(115, player.MoveSpeed);
	}

	[Fact]
	public void ShooterHitsThePlayerFromAfarWithItsBullet() {
		PlayerController player = Quiet("Level_Prison");
		Zombie shooter = Spawn("Zombie_PrisonGuard");
		LevelTests.RunUntil(() => Object.FindObjectOfType<ShooterProjectile>() != null, 20f);
		// The shooter's projectile appears while it is over 300 pixels away, and the player is
		// hurt within 2 s with the shooter still that far.
		Assert.True(Gap(shooter, player) > PixelUnit.ConvertToWorldUnit(300));
		LevelTests.RunUntil(() => player.Health < 100f, 2f);
		Assert.True(player.Health < 100f);
		Assert.True(Gap(shooter, player) > PixelUnit.ConvertToWorldUnit(300));
	}

	[Fact]
	public void BomberExplodesWhenKilledAndNurseRevivesTheDeadAheadOfItTakingTheKillBack() {
		PlayerController player = Quiet("Level_Hospital");
		GameManager game = GameManager.SceneInstance;
		Zombie bomber = Spawn("Zombie_HospitalSpecial", Actor.FacingType.RIGHT);
		// Placed 30 pixels to the player's left and killed with no immunity, the bomber hurts the
		// player within 0.5 s.
		PlaceBeside(bomber, player, -30f);
		player.SetImmunityTimer(0f);
		bomber.DealDamage(1000);
		Engine.Run(0.5f);
		Assert.True(bomber.IsDead);
		Assert.True(player.Health < 100f);
		Engine.Run(3f);

		Zombie nurse = Spawn("Zombie_Nurse", Actor.FacingType.RIGHT);
		// The nurse stands 150 pixels left of the player and the patient 90 left, between them, so
		// the patient is ahead of the right-facing nurse.
		PlaceBeside(nurse, player, -150f);
		Zombie patient = Spawn("Zombie_Patient", Actor.FacingType.RIGHT);
		PlaceBeside(patient, player, -90f);
		Engine.Step();
		int kills = game.killCount;
		patient.Kill();
		// The kill raises killCount by one. Within 2 s the patient is alive and active again, and
		// the count has dropped back to what it was before.
		Assert.Equal(kills + 1, game.killCount);
		LevelTests.RunUntil(() => !patient.IsDead, 2f);
		Assert.False(patient.IsDead);
		Assert.Contains(patient, Active());
		Assert.Equal(kills, game.killCount);
	}
}

using UnityEngine;
using Xunit;

// Companion bots. Basil's BuddyBot calls its FatBot, which keeps near him, attacks the zombie
// his stun baton marks and, once he is hurt, the zombie nearest him. Other bots come the same way,
// through the BotWeaponSpawner a weapon carries. Distances are the game's pixels.
public class BotTests : MenuTest {
	/// Basil with his Baton in slot 1 and the BuddyBot in slot 2, in a level with no zombies coming.
	static GameManager PlayBasil() {
		PlayerData profile = DataManager.PlayerData;
		profile.UnlockCharacter("Basil");
		profile.SetActiveCharacter("Basil");
		profile.ActiveCharacter.EquipWeapon("Baton", 1);
		profile.ActiveCharacter.EquipWeapon("BuddyBot", 2);
		GameManager game = LevelTests.Play();
		NoZombies();
		return game;
	}

	/// Stops the level's spawning and clears the zombies already come.
	internal static void NoZombies() {
		ZombieManager.SceneInstance.DisableSpawning();
		ZombieManager.SceneInstance.DestroyAllZombies();
	}

	static float X(Component c) { return c.transform.localPosition.x; }

	/// A zombie standing still dx pixels from the player, taking every hit (no miss, no immunity
	/// after one).
	static Zombie ZombieAt(float dx) {
		ZombieManager.SceneInstance.SpawnZombieManual("Zombie_Generic", Actor.FacingType.LEFT);
		GameObject[] active = ZombieManager.SceneInstance.ActiveZombies;
		Zombie zombie = active[active.Length - 1].GetComponent<Zombie>();
		zombie.pauseAI = true;
		zombie.immunityTime = 0f;
		zombie.torsoAccuracyModifier = 0f;
		zombie.transform.localPosition = new Vector3(X(GameManager.SceneInstance.playerController) + dx, 0f, zombie.transform.localPosition.z);
		return zombie;
	}

	/// A bot called by a spawner, as a weapon carrying one calls it when first taken in hand.
	static GameObject Spawn(string bot) {
		new GameObject("Weapon").AddComponent<BotWeaponSpawner>().botToSpawn = bot;
		Engine.Step();
		return GameObject.Find(bot + "(Clone)");
	}

	[Fact]
	public void BuddyBotEquippedFromTheArmoryCallsAFatBotThatFollowsBasilAndAttacksWhatHisBatonHits() {
		DataManager.PlayerData.UnlockCharacter("Basil");
		DataManager.PlayerData.SetActiveCharacter("Basil");
		OpenMenu();
		Click("Button_Armory");
		WeaponStoreElementUGUI card = Object.FindObjectOfType<ArmoryElementUGUI>().GetWeaponStoreElement("BuddyBot");
		Assert.True(card.transform.Find("Button_Equip").gameObject.activeSelf);
		Press(card, "Button_Equip");
		GameManager game = LevelTests.Play();
		NoZombies();
		PlayerController basil = game.playerController;
		Assert.Null(game.playerCompanion);
		InputManager.SceneInstance.SwapWeapon(Actor.FacingType.RIGHT);
		Engine.Step();
		Assert.Equal("BuddyBot", basil.activeWeapon.name);
		Assert.Equal("Icon_BuddyBot", GameObject.Find("WeaponSlots/Slot2/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
		FatBot bot = Assert.IsType<FatBot>(game.playerCompanion);
		Assert.Equal("EtcActors", bot.transform.parent.name);

		Program.Run(new[] { "down", "0", "1250", "360" });
		Engine.Run(2f);
		Program.Run(new[] { "up", "0", "1250", "360" });
		Engine.Run(0.5f);
		Assert.True(X(basil) > 150f);
		Assert.InRange(X(bot) - X(basil), -80f, 80f);

		InputManager.SceneInstance.SwapWeapon(Actor.FacingType.LEFT);
		Zombie zombie = ZombieAt(40f);
		float full = zombie.Health;
		InputManager.SceneInstance.Attack();
		Engine.Step();
		float afterBaton = zombie.Health;
		Assert.True(afterBaton < full && zombie.GetStatusEffect(MovableActor.ActorStatusEffectType.SLOW) > 0f);
		Engine.Run(1f);
		Assert.True(zombie.Health < afterBaton);
	}

	[Fact]
	public void AFatBotAttacksOnceThenWaitsUntilBasilIsHurtAndThenTakesTheZombieNearestHim() {
		GameManager game = PlayBasil();
		InputManager.SceneInstance.SwapWeapon(Actor.FacingType.RIGHT);
		Engine.Step();
		Zombie near = ZombieAt(-200f), far = ZombieAt(250f);
		float nearFull = near.Health, farFull = far.Health;
		Engine.Run(2f);
		Assert.Equal(nearFull, near.Health);

		game.playerController.DealDamage(5);
		Engine.Run(1f);
		float hit = near.Health;
		Assert.True(hit < nearFull);
		Assert.Equal(farFull, far.Health);
		Engine.Run(2f);
		Assert.Equal(hit, near.Health);
	}

	[Fact]
	public void ANewBotReplacesTheOldOneAndAStingerBotHuntsOnItsOwn() {
		GameManager game = PlayBasil();
		InputManager.SceneInstance.SwapWeapon(Actor.FacingType.RIGHT);
		Engine.Step();
		CompanionAI fatBot = game.playerCompanion;
		Zombie zombie = ZombieAt(-100f);
		float full = zombie.Health;

		StingerBot stinger = Spawn("StingerBot").GetComponent<StingerBot>();
		Assert.Same(stinger, game.playerCompanion);
		Assert.False(fatBot.gameObject.activeSelf);
		Engine.Run(1.2f);
		Assert.True(zombie.Health <= full - 8f);
		Transform swarm = stinger.transform.Find("Swarm");
		Assert.True(Vector2.Distance(swarm.Find("Stinger1").position, swarm.position) < 1.5f * 200f / 240f);

		stinger.Health = 0f;
		Assert.False(stinger.gameObject.activeSelf);
	}

	[Fact]
	public void AnExplosiveBotWithNoTargetBlowsUpAtOnceHurtingOnlyZombiesInItsBlast() {
		LevelTests.Play();
		NoZombies();
		Zombie inBlast = ZombieAt(50f), outside = ZombieAt(160f);
		float inFull = inBlast.Health, outFull = outside.Health;
		Engine.Run(1.1f);

		Spawn("ExplosiveBot");
		Engine.Run(0.5f);
		Assert.Null(GameObject.Find("ExplosiveBot(Clone)"));
		Assert.Equal(inFull - 15f, inBlast.Health);
		Assert.Equal(outFull, outside.Health);
		Assert.Equal("EffectsNGUI", GameObject.Find("BotExplosion(Clone)").transform.parent.name);
	}
}

// The tutorial level the host builds: the common level layout (BuildLevel) played as a timed day,
// plus the first-level tutorial (MainTutorialSequence with its trigger areas, scripted zombies and
// crates), the kill streak tutorial and the tutorial's HUD part (dialog box, hints, missile button),
// from Resources/Scenes/Level_FTUE. The cutscene scene (Scenes.Cutscene.cs) is registered here too.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	public const string TutorialFolder = "Scenes/Level_FTUE/";

	static partial void AddTutorialScenes(Dictionary<string, System.Action> scenes) {
		scenes["Level_FTUE"] = BuildLevelFTUE;
		scenes[Cutscene] = BuildCutscene;
	}

	/// The tutorial object comes first, so its Start has frozen spawning before the level's
	/// spawner starts.
	static void BuildLevelFTUE() {
		GameObject tutorialObject = new GameObject("MainTutorialSequence");
		MainTutorialSequence tutorial = tutorialObject.AddComponent<MainTutorialSequence>();
		Level level = BuildLevel();
		level.gameManager.gameType = GameManager.GameType.DAY_TIMED;
		Transform root = level.root;

		GameObject hud = (GameObject)Object.Instantiate(Resources.Load(TutorialFolder + "TutorialHUD"));
		hud.name = "TutorialHUD";
		DialogBoxControl dialog = hud.GetComponentInChildren<DialogBoxControl>(true);

		tutorialObject.transform.SetParent(root, false);
		tutorialObject.transform.localPosition = new Vector3(0f, -120f, 0f);
		tutorial.TutorialHUDAttachment = hud;
		tutorial.dialogBox = dialog;
		tutorial.popupOverlayTutorial = hud.transform.Find("PopupOverlay_Tutorial").GetComponent<UIElement>();
		tutorial.leftMovementDemo = hud.transform.Find("Hint_MoveLeft").gameObject;
		tutorial.rightMovementDemo = hud.transform.Find("Hint_MoveRight").gameObject;
		tutorial.shootingDemo = hud.transform.Find("Hint_Attack").gameObject;
		tutorial.leftMovementBox = LevelChild(root, "LeftMovementArea").AddComponent<LeftMovementArea>();
		tutorial.leftMovementBox.tutorialManager = tutorial;
		tutorial.rightMovementBox = LevelChild(root, "RightMovementArea").AddComponent<RightMovementArea>();
		tutorial.rightMovementBox.tutorialManager = tutorial;
		tutorial.tutorialArea = LevelChild(root, "ConsumableTutorialArea").AddComponent<ConsumableTutorialArea>();
		tutorial.tutorialArea.tutorialManager = tutorial;

		// The zombies wait off screen on both sides: one for the first contact, three after the
		// first crate, seven after those.
		Transform mobs = root.Find("Mobs");
		tutorial.firstContactZombie = TutorialZombie(mobs, 700f);
		tutorial.weaponDropsZombies = new[] { TutorialZombie(mobs, -900f), TutorialZombie(mobs, 900f), TutorialZombie(mobs, 1000f) };
		var more = new List<ControlledZombie>();
		for (int i = 0; i < 7; i++) more.Add(TutorialZombie(mobs, (i % 2 == 0 ? 1f : -1f) * (900f + 50f * i)));
		tutorial.moreZombies = more.ToArray();
		tutorial.firstPistol = TutorialCrate(root, "Crate_Pistol");
		tutorial.pistolAmmo = TutorialCrate(root, "Crate_PistolAmmo");

		GameObject killstreak = LevelChild(root, "KillstreakTutorialSequence");
		killstreak.AddComponent<KillstreakTutorialSequence>().dialogBox = dialog;
		MissileTargetTest missile = hud.GetComponentInChildren<MissileTargetTest>(true);
		missile.target = LevelChild(root, "MissileTarget", 400f, -120f);
		missile.groundLevel = missile.target.transform.position.y;
	}

	static ControlledZombie TutorialZombie(Transform mobs, float x) {
		GameObject zombie = (GameObject)Object.Instantiate(Resources.Load(TutorialFolder + "ControlledZombie"));
		zombie.transform.SetParent(mobs, false);
		zombie.transform.localPosition = new Vector3(x, 0f, 0f);
		zombie.SetActive(false);
		return zombie.GetComponent<ControlledZombie>();
	}

	/// A crate holding a pistol (its ammo when one is held), lying on the ground line.
	static TriggerLoot TutorialCrate(Transform root, string name) {
		GameObject crate = LevelChild(root, name, 0f, -120f);
		crate.layer = LayerMask.NameToLayer("Loot");
		TriggerLoot loot = crate.AddComponent<TriggerLoot>();
		loot.lootType = ItemType.WEAPON;
		loot.lootName = "Pistol";
		BoxCollider box = crate.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 14f, 0f);
		box.size = new Vector3(32f, 28f, 20f);
		crate.SetActive(false);
		return loot;
	}
}

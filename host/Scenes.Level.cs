// The level scenes the host builds. Level_Farm, Level_Zoo, Level_Prison and Level_Hospital share one
// layout (BuildLevel); a scene with more parts (tutorial, boss) builds the same layout and adds to
// the returned objects before they wake. The level lies under UIRootMain, whose scale makes one
// local unit one of the game's pixels (480 to the screen height), as PixelUnit reckons; the ground
// line is y -120 and the level runs from x -1200 to 1200. The four levels add their effects and
// ambience (Scenes.Effects.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	static partial void AddLevelScenes(Dictionary<string, System.Action> scenes) {
		foreach (string level in new[] { "Level_Farm", "Level_Zoo", "Level_Prison", "Level_Hospital" })
			scenes[level] = () => AddLevelEffects(BuildLevel(), level == "Level_Zoo");
	}

	/// The objects of a level that a scene builder may adjust or add to.
	public class Level {
		public Transform root;
		public GameManager gameManager;
		public InputManager input;
		public CameraManager cameraManager;
		public ZombieManager zombies;
		public LootManager loot;
		public FloatingTextManager floatingText;
	}

	static GameObject LevelChild(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f) {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject LevelTagged(string name, string tag, Transform parent = null, float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = parent == null ? new GameObject(name) : LevelChild(parent, name, x, y, z);
		go.tag = tag;
		return go;
	}

	public static Level BuildLevel() {
		var level = new Level();

		GameObject rootObject = LevelTagged("UIRootMain", "UIRootMain");
		UIRoot uiRoot = rootObject.AddComponent<UIRoot>();
		uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;
		uiRoot.manualHeight = 480;
		rootObject.transform.localScale = Vector3.one * (2f / 480f);
		Transform root = level.root = rootObject.transform;

		Transform leftBound = LevelChild(root, "LevelLeftBound", -1200f).transform;
		Transform rightBound = LevelChild(root, "LevelRightBound", 1200f).transform;

		// The camera (follow, parallax, shake through the alternate camera) sees one unit above and
		// below its centre: 480 of the game's pixels.
		GameObject cameraObject = LevelTagged("Main Camera", "MainCamera", root, 0f, 0f, -200f);
		Camera mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographicSize = 1f;
		Camera altCamera = LevelChild(cameraObject.transform, "Alternate Camera").AddComponent<Camera>();
		altCamera.orthographicSize = 1f;
		altCamera.enabled = false;
		CameraManager cameraManager = level.cameraManager = cameraObject.AddComponent<CameraManager>();
		cameraManager.mainCamera = mainCamera;
		cameraManager.mainCameraAlt = altCamera;
		cameraManager.mainCameras = new[] { mainCamera };
		cameraManager.alternateCameras = new[] { altCamera };
		cameraManager.levelLeftBound = leftBound;
		cameraManager.levelRightBound = rightBound;
		foreach (bool isLeft in new[] { true, false }) {
			CameraLeftRightAnchors edge = LevelChild(cameraObject.transform, isLeft ? "CameraLeftEdge" : "CameraRightEdge").AddComponent<CameraLeftRightAnchors>();
			edge.isLeft = isLeft;
			edge.camera = mainCamera;
			edge.scalingPos = new Vector3(240f, 0f, 0f);
			if (isLeft) cameraManager.cameraLeftEdge = edge.transform;
			else cameraManager.cameraRightEdge = edge.transform;
		}
		cameraManager.parallaxSets = new[] { new ParallaxSet { parallaxObject = LevelChild(root, "Background", 0f, 0f, 2000f).transform, parallaxScale = 0.5f } };

		GameObject players = LevelChild(root, "Players", 0f, -120f);
		GameObject mobs = LevelChild(root, "Mobs", 0f, -120f);
		GameObject etcActors = LevelChild(root, "EtcActors", 0f, -120f);
		GameObject effects = LevelChild(root, "Effects");
		GameObject effectsNGUI = LevelChild(root, "EffectsNGUI");

		GameObject lootObject = LevelTagged("LootManager", "LootManager", root, 0f, -120f);
		LootManager loot = level.loot = lootObject.AddComponent<LootManager>();
		loot.lootPanel = lootObject;
		loot.goldDropPrefab = (GameObject)Resources.Load("Prefabs/Loot/GoldDrop");

		GameObject textObject = LevelTagged("FloatingTextManager", "FloatingTextManager", root);
		FloatingTextManager floatingText = level.floatingText = textObject.AddComponent<FloatingTextManager>();
		floatingText.floatingTextPrefab = (GameObject)Resources.Load("Prefabs/UI/FloatingText");
		floatingText.mainMessageObj = LevelChild(textObject.transform, "MainMessage", 0f, 160f).AddComponent<FloatingTextControl>();
		floatingText.mainMessageObj.uGUIlabel = LevelChild(floatingText.mainMessageObj.transform, "Label").AddComponent<Text>();

		GameObject hudRoot = new GameObject("HUD Root");

		GameObject managerObject = LevelTagged("GameManager", "GameManager");
		GameManager gameManager = level.gameManager = managerObject.AddComponent<GameManager>();
		gameManager.UI_Prefab = (GameObject)Resources.Load("Prefabs/UI/HUD");
		gameManager.HUD_Parent = hudRoot.transform;
		gameManager.playerContainer = players;
		gameManager.effectContainer = effects;
		gameManager.effectContainerNGUI = effectsNGUI;
		gameManager.etcActorContainer = etcActors;
		gameManager.missileLauncherPosition = LevelChild(root, "MissileLauncher", 0f, 200f);
		gameManager.levelLeftBounds = leftBound.gameObject;
		gameManager.levelRightBounds = rightBound.gameObject;

		level.input = LevelTagged("InputManager", "InputManager").AddComponent<InputManager>();
		// The COMBATFLIP skill's dodge leap, listening to the move actions of the input.
		LevelChild(root, "CombatFlip").AddComponent<CombatFlip>();

		GameObject zombieObject = LevelTagged("ZombieManager", "ZombieManager");
		zombieObject.AddComponent<ZombieSpawnMaster>();
		ZombieManager zombies = level.zombies = zombieObject.AddComponent<ZombieManager>();
		zombies.mobParent = mobs;
		zombies.spawnPointParent = mobs;
		var spawnPoints = new List<SpawnPoint>();
		foreach (float x in new[] { -1000f, 1000f }) {
			SpawnPoint point = LevelChild(mobs.transform, x < 0 ? "SpawnLeft" : "SpawnRight", x).AddComponent<SpawnPoint>();
			point.spawnPointName = point.name;
			spawnPoints.Add(point);
		}
		zombies.spawnPoints = spawnPoints.ToArray();
		return level;
	}
}

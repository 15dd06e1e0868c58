// The scene effects and ambience the host gives the four ordinary levels (Scenes.Level.cs) and the
// main menu (Scenes.Menu.cs), each set with only what its own code reads, over blank art. A level
// holds the weather (Weather switches the weather effects on or off as a whole, EnableDisableWeather
// keeps at most one of them on), the lightning flash, a fade area whose sprite fades in while the
// player stands in it, crows flying by in the background now and then, and the ambience: the
// BackgroundAudio of a game level, a sound at the sound-effect volume, distant growls now and then
// and the interactive music's kill counter. Level_Zoo also has a kill box the player can walk into.
// The menu's root holds the BackgroundAudio of a menu and the ButtonSubscription over the
// navigation buttons. These objects are built before the scene's audio objects (Scenes.Audio.cs),
// so they wake first.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	static void AddLevelEffects(Level level, bool killBox) {
		Transform root = level.root;

		GameObject weather = LevelChild(root, "Weather");
		GameObject weatherFX = LevelChild(weather.transform, "WeatherFX");
		var effects = new List<GameObject>();
		foreach (string name in new[] { "Rain", "Snow", "Fog" }) effects.Add(LevelChild(weatherFX.transform, name));
		weatherFX.AddComponent<EnableDisableWeather>().weatherFX = effects.ToArray();
		weather.AddComponent<Weather>().possibleEffects = new[] { new WeatherData { enableObjects = weatherFX, chance = 0.5f } };

		UISprite flash = LevelChild(root, "Lightning").AddComponent<UISprite>();
		flash.alpha = 0f;
		flash.gameObject.AddComponent<Lightning>().lightningSets = new[] { new LightningSpriteSet { lightningSprites = new[] { flash } } };

		GameObject fadeArea = TriggerBox(root, "FadeArea", 250f, 100f);
		UISprite fadeSprite = LevelChild(fadeArea.transform, "FadeSprite").AddComponent<UISprite>();
		fadeSprite.alpha = 0f;
		fadeArea.AddComponent<FadeArea>().sprites = new[] { fadeSprite.gameObject };

		GameObject crows = LevelChild(root.Find("Background"), "BackgroundEffect", 0f, 200f);
		crows.AddComponent<RandomBackgroundEffect>().prefab = (GameObject)Resources.Load("Prefabs/Effects/CrowFlyBy");

		GameObject ambience = LevelChild(root, "Ambience");
		ambience.AddComponent<BackgroundAudio>().isGameLevel = true;
		ambience.AddComponent<AudioSource>();
		ambience.AddComponent<BackgroundAudioObject>().initialVolume = 1f;
		AudioLevelFX growls = ambience.AddComponent<AudioLevelFX>();
		growls.subItem = "ZombieGrowls";
		growls.isConstantEvent = true;
		ambience.AddComponent<InteractiveMusicKillCounter>();

		if (killBox) TriggerBox(root, "KillBox", -300f, 60f).AddComponent<KillBox>();
	}

	/// A trigger over the ground at x, deep enough for every lane.
	static GameObject TriggerBox(Transform root, string name, float x, float width) {
		GameObject area = LevelChild(root, name, x, -70f);
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 200f, 5000f);
		return area;
	}

	static void AddMenuEffects(GameObject root) {
		root.AddComponent<BackgroundAudio>();
		var buttons = new List<GameObject>();
		foreach (Transform button in root.transform.Find("Menu/Element_Navigation")) buttons.Add(button.gameObject);
		root.AddComponent<ButtonSubscription>().buttons = buttons;
	}
}

// The host's scene loader: builds each scene the game loads with only the objects whose
// components the game's code looks up (Unity's scene files are not rebuilt). Each scene's builder
// is in its own file (Scenes.<Area>.cs).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	public const string Boot = "Boot";

	/// Build order, as Application.LoadLevel(int) and OnLevelWasLoaded number the scenes.
	public static readonly string[] Names = { Boot, "Menu_Main", "Menu_Loading", "Level_FTUE", "Level_Farm", "Level_Zoo", "Level_Prison", "Level_Hospital", "TropicoBoss", Cutscene };

	static readonly Dictionary<string, System.Action> builders = new Dictionary<string, System.Action> {
		{ Boot, BuildBoot },
	};

	// Each area's file adds the builders of its scenes.
	static partial void AddMenuScenes(Dictionary<string, System.Action> scenes);
	static partial void AddLoadingScenes(Dictionary<string, System.Action> scenes);
	static partial void AddLevelScenes(Dictionary<string, System.Action> scenes);
	static partial void AddTutorialScenes(Dictionary<string, System.Action> scenes);
	static partial void AddBossScenes(Dictionary<string, System.Action> scenes);
	// The audio objects every scene holds (music, sound), added after the scene's own objects.
	static partial void AddSceneAudio(string sceneName);
	// The web-service settings given to the online objects of the scene just built.
	static partial void UseOnlineSettings();

	static Scenes() {
		AddMenuScenes(builders);
		AddLoadingScenes(builders);
		AddLevelScenes(builders);
		AddTutorialScenes(builders);
		AddBossScenes(builders);
	}

	public static void Register() {
		Engine.Scenes.Clear();
		Engine.Scenes.AddRange(Names);
		Engine.SceneLoader = Build;
	}

	public static void Build(string name) {
		if (builders.TryGetValue(name, out System.Action build)) {
			build();
			AddSceneAudio(name);
			UseOnlineSettings();
		} else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
	}

	/// The first scene: waits its delay, then loads the first level's tutorial for a profile that has
	/// not finished it, else the main menu. The services that live for the whole session start here:
	/// the tuning download, analytics, sign-in and the social session (SocialManager, which names the
	/// profile after the signed-in user).
	static void BuildBoot() {
		new GameObject("LoadFTUEScene").AddComponent<LoadFTUEScene>();
		new GameObject("DatabaseAccessSwitch").AddComponent<DatabaseAccessSwitch>();
		new GameObject("CustomUpsightManager").AddComponent<CustomUpsightManager>();
		new GameObject("SuperSimpleSocialScript").AddComponent<SuperSimpleSocialScript>();
		new GameObject("SocialManager").AddComponent<SocialManager>();
	}
}

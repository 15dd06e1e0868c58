// The menu scenes the host builds.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scenes {
	public const string MenuFolder = "Scenes/Menu_Main";

	static partial void AddMenuScenes(Dictionary<string, System.Action> scenes) {
		scenes["Menu_Main"] = BuildMenuMain;
	}

	/// The main menu: the input manager with the menu's control scheme (swipes for the character
	/// carousel) and the UI root holding every prefab of Resources/Scenes/Menu_Main, in file name
	/// order; one of them holds the UIController, whose created elements go under the root. The root
	/// also holds the menu's ambience (Scenes.Effects.cs).
	static void BuildMenuMain() {
		GameObject input = new GameObject("InputManager");
		input.tag = "InputManager";
		input.AddComponent<InputManager>().specificScheme = "Menu";

		GameObject root = new GameObject("UI Root");
		string[] files = Directory.GetFiles(Path.Combine(Resources.Folder, MenuFolder), "*.json");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files) {
			GameObject prefab = (GameObject)Resources.Load(MenuFolder + "/" + Path.GetFileNameWithoutExtension(file));
			GameObject part = (GameObject)UnityEngine.Object.Instantiate(prefab);
			part.name = prefab.name;
			part.transform.parent = root.transform;
		}
		root.GetComponentInChildren<UIController>(true).uiRoot = root;
		AddMenuEffects(root);
	}
}

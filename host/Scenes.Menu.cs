// The menu scenes the host builds.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	static partial void AddMenuScenes(Dictionary<string, System.Action> scenes) {
		scenes["Menu_Main"] = BuildMenuMain;
	}

	static void BuildMenuMain() {
	}
}

// The cutscene scene the host builds: the cutscene screen of Resources/Scenes/Menu_Cutscene, which
// plays the cutscene named by the "Package_Cutscene_Info" package and then loads the scene it names.
using UnityEngine;

public static partial class Scenes {
	public const string Cutscene = "Menu_Cutscene";

	static void BuildCutscene() {
		GameObject screen = (GameObject)Object.Instantiate(Resources.Load("Scenes/Menu_Cutscene/Cutscene"));
		screen.name = "Cutscene";
	}
}

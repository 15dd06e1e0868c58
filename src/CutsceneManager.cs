/*
 * Reads a strings package at scene start and, when it has at least four entries, configures and
 * plays a cutscene, then loads a level once the cutscene reports completion.
 */
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
	public CutsceneControl cutsceneControl;

    private StringsPackage _cutsceneInfo;
	
	private void Start()
	{
		// load the information on the cutscene from package
		_cutsceneInfo = PackageManager.Instance.RequestPackage<StringsPackage>("Package_Cutscene_Info");
		
		// enter play state if able to load
		if(_cutsceneInfo != null && _cutsceneInfo.strings.Count > 3)
			PlayCutscene();
	}

    /// <summary>
    /// Entries are read by position: 0 is the cutscene to play, 1 the level loaded afterwards, 2
    /// and 3 the back and skip flags. Only the exact strings true and false change a flag; anything
    /// else is logged and the flag is left as it was.
    /// </summary>
    private void PlayCutscene()
	{
		cutsceneControl.onCutsceneComplete += OnCutsceneComplete;
		
		if(_cutsceneInfo.strings[2] == "true")
			cutsceneControl.SetAllowBack(true);
		else if(_cutsceneInfo.strings[2] == "false")
			cutsceneControl.SetAllowBack(false);
		else
			Logger.Log("'Back' allow string not recognized: " + _cutsceneInfo.strings[2]);

        if (_cutsceneInfo.strings[3] == "true")
            cutsceneControl.SetAllowSkip(true);
        else if (_cutsceneInfo.strings[3] == "false")
            cutsceneControl.SetAllowSkip(false);
        else
            Logger.Log("'Skip' allow string not recognized: " + _cutsceneInfo.strings[3]);

		cutsceneControl.PlayCutscene(_cutsceneInfo.strings[0]);
    }
	
	// some cleanup
	private void OnCutsceneComplete()
	{
        LoadingManager.LoadLevelWithoutHistory(_cutsceneInfo.strings[1]);
	}
}

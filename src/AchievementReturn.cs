/*
 * When clicked, sends an achievement-menu analytics event, clears the scene controller's submenu
 * return actions, and then queues one return action chosen by the controller's current flowIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementReturn : MonoBehaviour {
    public void OnClick() {
        CustomUpsightManager.CustomEvent("menu_achievement", new Dictionary<string, string>());
        int returnIndex = UIController.SceneInstance.flowIndex;

        UIController.SceneInstance.ClearSubmenuReturnsActions();

        // A flowIndex of 0, 1 or 2 picks the Loadout, LevelSelect or Boost Options return. Any
        // other value leaves the returns cleared with nothing added.
        switch (returnIndex)
        {
            case 0:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Achievements to Loadout"));
                break;
            case 1:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Achievements to LevelSelect"));
                break;
            case 2:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Achievements to Boost Options"));
                break;
            default:
                break;
        }
    }
}

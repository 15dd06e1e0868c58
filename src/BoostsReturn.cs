/*
 * When clicked, sends a store-menu analytics event, marks the analytics manager as in the store,
 * clears the scene's submenu return actions, and queues one return action chosen by flowIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostsReturn : MonoBehaviour {
    public void OnClick() {
        CustomUpsightManager.CustomEvent("menu_store", new Dictionary<string, string>());
        // The flag is set before the return action is chosen and is not cleared here.
        CustomUpsightManager.inStore = true;
        int returnIndex = UIController.SceneInstance.flowIndex;

        UIController.SceneInstance.ClearSubmenuReturnsActions();

        switch (returnIndex) 
        {
            case 0:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Loadout"));
                break;
            case 1:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to LevelSelect"));
                break;
            case 2:
                UIController.SceneInstance.AddReturnAction(UIController.SceneInstance.GetAction("From Store to Boost Options"));
                break;
            // A flowIndex other than 0, 1 or 2 leaves no return action queued.
            default:
                break;
        }
    }
}

/*
 * Named groups of objects can be switched on and off. ToggleEnabled flips a group's enabled flag
 * by name. On its next update the group detects the change, marks itself switched and updates its
 * button. PerformanceTester then sets every object in that group active or inactive and clears the
 * mark.
 */
using UnityEngine;

[System.Serializable]
public class PerformanceTesterObject
{
    public string name = string.Empty;
    public UIImageButtonSelected button;
    public GameObject[] affectedObjects;
    public bool enabled = true;
    [HideInInspector]
    public bool switched = false;

    /// <summary>
    /// Starts true to match enabled's default, so a group that begins disabled counts as switched
    /// on the first frame and its objects get turned off.
    /// </summary>
    private bool previous = true;

    public void Update()
    {
        if(enabled != previous)
        {
            switched = true;
            previous = enabled;

            // The button shows selected while the group is disabled.
            button.SetSelected(!enabled);
        }
    }
}

public class PerformanceTester : MonoBehaviour
{
    public PerformanceTesterObject[] objectSets;

	void Update()
    {
        foreach(PerformanceTesterObject set in objectSets)
        {
            set.Update();
        }

        foreach (PerformanceTesterObject set in objectSets)
        {
            if(set.switched)
            {
                foreach (GameObject affected in set.affectedObjects)
                {
                    affected.SetActive(set.enabled) ;
                }
                set.switched = false;
            }
        }
    }

    public void ToggleEnabled(string enabler)
    {
        foreach(PerformanceTesterObject set in objectSets)
        {
            // Every group with a matching name is flipped, not just the first one.
            if(set.name == enabler)
            {
                set.enabled = !set.enabled;
            }
        }
    }
}

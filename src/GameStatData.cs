/*
 * A plain name and value pair for a stat, with no notifications.
 */
using UnityEngine;

public class GameStatData
{
    public string name;
    public float value;
}

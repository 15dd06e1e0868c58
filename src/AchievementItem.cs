/*
 * Holds one achievement progress report as an id, a progress value and a callback that receives a
 * success flag.
 */
using System;
using UnityEngine;

public class AchievementItem : UnityEngine.Object
{
    public string id;
    public double progress;
    public System.Action<bool> callback;

    public AchievementItem(string id, double progress, System.Action<bool> callback)
    {
        this.id = id;
        this.progress = progress;
        this.callback = callback;
    }
}

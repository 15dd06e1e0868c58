using UnityEngine;
using System;

/// <summary>
/// Logs a one-day DateTime comparison and span as a quick check of date arithmetic.
/// </summary>
public class TimeTest : MonoBehaviour {

    // Use this for initialization
    void Start () {
        DateTime now = DateTime.Now;
        DateTime oneDayLater = now.AddDays(1);

        // CompareTo gives a positive number here because the later date is compared against the
        // earlier one.
        Debug.Log("Time comparison" + oneDayLater.CompareTo(now));
        TimeSpan span = oneDayLater - now;
        Debug.Log("Time span: " + span);

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

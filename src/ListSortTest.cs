/*
 * Sorts the scores list in place from the Execute context menu item, putting the highest
 * ScoreAmount first and ordering ties by Name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ListSortTest : MonoBehaviour {
	
	public List<Score> scores = new List<Score>();
	
	[ContextMenu ("Execute")]
	public void Execute () {
		
		scores.Sort(new ScoreComparer());
		
	}
	
	private class ScoreComparer : IComparer<Score> {
				
		public int Compare(Score x, Score y) {
			
			if (x.ScoreAmount != y.ScoreAmount) {
				// The swapped arguments give descending order, so 90 sorts before 40.
				return y.ScoreAmount.CompareTo(x.ScoreAmount);
			} else {
				return x.Name.CompareTo(y.Name);
			}
			
		}
		
	}
	
	
	
	
	
}

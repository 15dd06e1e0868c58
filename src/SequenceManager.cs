using UnityEngine;

/// <summary>
/// Runs its SequenceItems one after another: the first begins at Start and each one that reports
/// complete begins the next.
/// </summary>
public class SequenceManager : MonoBehaviour {
	public SequenceItem[] sequenceItems = new SequenceItem[0];

	private int _currentIndex = -1;

	private void Start() {
		BeginNext();
	}

	public void OnSequenceItemComplete() {
		BeginNext();
	}

	private void BeginNext() {
		_currentIndex++;
		if (_currentIndex < sequenceItems.Length) {
			sequenceItems[_currentIndex].BeginSequence(this);
		}
	}
}

using UnityEngine;

/// <summary>
/// A pick-up lying on the ground (layer "Loot"). PlayerController reads lootType and lootName,
/// hands out what it holds and then opens it; an opened pick-up is removed, so it cannot be taken
/// twice and no longer covers the loot beneath it.
/// </summary>
public class Loot : MonoBehaviour {
	public ItemType lootType;
	public string lootName = string.Empty;

	private bool _opened;

	public bool Opened {
		get { return _opened; }
	}

	public virtual void Open() {
		_opened = true;
		DestructionManager.Instance.MarkForDestruction(gameObject);
	}
}

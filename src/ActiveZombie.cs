using UnityEngine;

/// <summary>
/// A live zombie as ZombieManager tracks it: its object and its depth, which is the object's local
/// z under the mob parent.
/// </summary>
public class ActiveZombie {
	public GameObject zombieObj;
	private int _depth;

	public int Depth {
		get { return _depth; }
	}

	public ActiveZombie(int depth, GameObject zombieObj) {
		_depth = depth;
		this.zombieObj = zombieObj;
	}

	public void SetDepth(int depth) {
		_depth = depth;
		Vector3 pos = zombieObj.transform.localPosition;
		zombieObj.transform.localPosition = new Vector3(pos.x, pos.y, depth);
	}

	public static GameObject ActiveZombieToGameObject(ActiveZombie activeZombie) {
		return activeZombie.zombieObj;
	}
}

using UnityEngine;

/// <summary>
/// Boss state of the scene: the boss reports itself, its health and its death here, and the boss
/// audio reads IsBossDead. The boss's death is passed on to GameManager, which runs the victory.
/// </summary>
public class BossManager : MonoBehaviour {
	private static BossManager _sceneInstance;

	public static BossManager SceneInstance {
		get {
			if (_sceneInstance == null) {
				GameObject obj = new GameObject("BossManager");
				_sceneInstance = obj.AddComponent<BossManager>();
			}
			return _sceneInstance;
		}
	}

	private bool _isBossDead = false;

	public Boss BossInstance { get; set; }
	public int BossHealth { get; set; }
	public int BossMaxHealth { get; set; }

	public bool IsBossDead {
		get { return _isBossDead; }
		set {
			bool died = value && !_isBossDead;
			_isBossDead = value;
			if (died) {
				GameManager.SceneInstance.NotifyDead(BossInstance);
			}
		}
	}
}

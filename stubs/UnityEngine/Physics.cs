// Stand-in for Unity's physics as the scripts use it: colliders keep bounds from their transform;
// each frame the loop finds overlaps that involve a trigger and sends OnTriggerEnter / Stay /
// Exit; raycasts test the bounds. No rigid-body simulation: Rigidbody only keeps its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		/// The fixed layer table of the stand-in: Unity's built-in layers and the game's own.
		static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Player", "Zombies", "Loot", "HUD", "EtcActors", "LevelMiddleground", "NGUI"
		};

		[SerializeField] int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector3 extent = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z));
				return new Bounds(transform.TransformPoint(center), extent);
			}
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

	public class Rigidbody : Component {
		public bool useGravity = true;
		public bool isKinematic;
		public float sleepVelocity;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		/// Nothing moves the body.
		public void AddForce(float x, float y, float z) { }
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics {
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static Collider[] SceneColliders(IEnumerable<GameObject> scene) {
			return scene.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
		}

		static void Send(Collider to, string message, Collider other) {
			if (!Live(to) || other == null) return;
			var targets = new List<GameObject> { to.gameObject };
			for (Transform t = to.transform.parent; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null && to.GetComponent<Rigidbody>() == null) { targets.Add(t.gameObject); break; }
			Engine.Message(targets.ToArray(), message, other, SendMessageOptions.DontRequireReceiver);
		}

		/// Finds the trigger overlaps of this frame and sends the trigger messages.
		internal static void Step(IEnumerable<GameObject> scene) {
			Collider[] all = SceneColliders(scene);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach (var pair in touching.ToArray()) {
				if (now.Contains(pair)) continue;
				touching.Remove(pair);
				Send(pair.Item1, "OnTriggerExit", pair.Item2);
				Send(pair.Item2, "OnTriggerExit", pair.Item1);
			}
			foreach (var pair in now) {
				string message = touching.Add(pair) ? "OnTriggerEnter" : "OnTriggerStay";
				if (!Live(pair.Item1) || !Live(pair.Item2)) continue;
				Send(pair.Item1, message, pair.Item2);
				Send(pair.Item2, message, pair.Item1);
			}
		}

		static bool IntersectRay(Bounds b, Ray ray, out float distance) {
			float tmin = 0f, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			for (int axis = 0; axis < 3; axis++) {
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Mathf.Abs(da) < 1e-8f) {
					if (oa < lo || oa > hi) { distance = 0; return false; }
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) { distance = 0; return false; }
			}
			distance = tmin;
			return true;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit>();
			foreach (Collider c in SceneColliders(Engine.SceneObjects())) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (IntersectRay(c.bounds, ray, out float distance) && distance <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
			}
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask) {
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask).Length > 0;
		}
	}
}

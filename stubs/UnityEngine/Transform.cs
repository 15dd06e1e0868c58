// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation and
// scale (world values computed through the parent chain), Find by name or path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable {
		[SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		internal void CopyFrom(Transform other) {
			m_LocalPosition = other.m_LocalPosition;
			m_LocalRotation = other.m_LocalRotation;
			m_LocalScale = other.m_LocalScale;
			parentRef = other.parentRef;
			if (parentRef != null) parentRef.children[parentRef.children.IndexOf(other)] = this;
			children.AddRange(other.children);
			foreach (Transform c in children) c.parentRef = this;
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentRef == null ? m_LocalPosition : parentRef.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentRef == null ? m_LocalRotation : parentRef.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale {
			get { return parentRef == null ? m_LocalScale : Vector3.Scale(parentRef.lossyScale, m_LocalScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public Transform parent {
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent == parentRef) return;
			for (Transform t = newParent; t != null; t = t.parentRef)
				if (t == this) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.ParentChanged(gameObject, wasActive);
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentRef != null) t = t.parentRef;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// Finds a direct child by name, or a descendant by a path such as "Child/Grandchild".
		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in current.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

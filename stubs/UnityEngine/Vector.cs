// Stand-in for UnityEngine's vector types (Vector2, Vector3): real arithmetic, no engine.
using System;
using System.Globalization;

namespace UnityEngine {
	/// <summary>
	/// Unity's Vector2 also has addition, subtraction, negation, magnitude, normalized and Lerp.
	/// This stub has only Distance, scaling by a float and the Vector3 conversions.
	/// </summary>
	[Serializable]
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static float Distance(Vector2 a, Vector2 b) {
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}

		public static bool operator ==(Vector2 lhs, Vector2 rhs) {
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			return dx * dx + dy * dy < 9.99999944E-11f;
		}

		public static bool operator !=(Vector2 lhs, Vector2 rhs) {
			return !(lhs == rhs);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0f);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}

		public override bool Equals(object other) {
			if (!(other is Vector2)) return false;
			Vector2 v = (Vector2)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	[Serializable]
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized {
			get {
				float mag = magnitude;
				if (mag > 1E-05f) return new Vector3(x / mag, y / mag, z / mag);
				return zero;
			}
		}

		public void Normalize() {
			this = normalized;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Distance(Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Rotates the direction of a towards b by the angle fraction t and interpolates the length.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp(t, 0f, 1f);
			float ma = a.magnitude;
			float mb = b.magnitude;
			if (ma < 1E-05f || mb < 1E-05f) return Lerp(a, b, t);
			Vector3 na = a * (1f / ma);
			Vector3 nb = b * (1f / mb);
			double dot = Math.Max(-1.0, Math.Min(1.0, (double)na.x * nb.x + (double)na.y * nb.y + (double)na.z * nb.z));
			Vector3 perp = nb - na * (float)dot;
			if (perp.magnitude < 1E-05f) {
				if (dot > 0) return na * (ma + (mb - ma) * t);
				// Opposite directions: turn through any axis perpendicular to a.
				perp = Math.Abs(na.x) < 0.9f ? new Vector3(0f, na.z, -na.y) : new Vector3(-na.z, 0f, na.x);
			}
			perp = perp.normalized;
			double theta = Math.Acos(dot) * t;
			Vector3 dir = na * (float)Math.Cos(theta) + perp * (float)Math.Sin(theta);
			return dir * (ma + (mb - ma) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a) {
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static bool operator ==(Vector3 lhs, Vector3 rhs) {
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			float dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs) {
			return !(lhs == rhs);
		}

		public override bool Equals(object other) {
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}

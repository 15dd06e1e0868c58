// Stand-in for UnityEngine's Quaternion: real rotation maths (Unity's Z, then X, then Y Euler order), no engine.
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Degrees; the rotation turns about z, then x, then y.
		public static Quaternion Euler(Vector3 euler) {
			double hx = euler.x * Math.PI / 360.0, hy = euler.y * Math.PI / 360.0, hz = euler.z * Math.PI / 360.0;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		// The rotation that turns +z to forward with +y as near upwards as it goes.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Cross(upwards, f).normalized;
			if (r == Vector3.zero) r = Cross(Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.up, f).normalized;
			Vector3 u = Cross(f, r);
			double m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			if (trace > 0) {
				double s = Math.Sqrt(trace + 1.0) * 2;
				return new Quaternion((float)((m21 - m12) / s), (float)((m02 - m20) / s), (float)((m10 - m01) / s), (float)(0.25 * s));
			}
			if (m00 > m11 && m00 > m22) {
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
				return new Quaternion((float)(0.25 * s), (float)((m01 + m10) / s), (float)((m02 + m20) / s), (float)((m21 - m12) / s));
			}
			if (m11 > m22) {
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
				return new Quaternion((float)((m01 + m10) / s), (float)(0.25 * s), (float)((m12 + m21) / s), (float)((m02 - m20) / s));
			}
			double t = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
			return new Quaternion((float)((m02 + m20) / t), (float)((m12 + m21) / t), (float)(0.25 * t), (float)((m10 - m01) / t));
		}

		static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		// Degrees in [0, 360), read back in the order Euler builds them.
		public Vector3 eulerAngles {
			get {
				double n = (double)x * x + (double)y * y + (double)z * z + (double)w * w;
				if (n < 1e-12) return Vector3.zero;
				double s = 2.0 / n;
				double m00 = 1.0 - s * ((double)y * y + (double)z * z);
				double m02 = s * ((double)x * z + (double)w * y);
				double m10 = s * ((double)x * y + (double)w * z);
				double m11 = 1.0 - s * ((double)x * x + (double)z * z);
				double m12 = s * ((double)y * z - (double)w * x);
				double m20 = s * ((double)x * z - (double)w * y);
				double m22 = 1.0 - s * ((double)x * x + (double)y * y);
				double ex, ey, ez;
				if (m12 < -0.999999) {
					ex = Math.PI / 2;
					ey = Math.Atan2(-m20, m00);
					ez = 0;
				} else if (m12 > 0.999999) {
					ex = -Math.PI / 2;
					ey = Math.Atan2(-m20, m00);
					ez = 0;
				} else {
					ex = Math.Asin(-m12);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
			}
		}

		static float Degrees360(double radians) {
			double d = radians * 180.0 / Math.PI % 360.0;
			if (d < 0) d += 360.0;
			float f = (float)d;
			return f >= 360f || f == 0f ? 0f : f;
		}

		public static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs) {
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) {
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z + lhs.w * rhs.w > 0.999999f;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs) {
			return !(lhs == rhs);
		}

		public override bool Equals(object other) {
			if (!(other is Quaternion)) return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}

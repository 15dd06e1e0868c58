// Stand-in for UnityEngine's Mathf: the float helpers the game calls, with Unity's semantics.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static float Clamp(float value, float min, float max) {
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max) {
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Min(float a, float b) {
			return a < b ? a : b;
		}

		public static float Max(float a, float b) {
			return a > b ? a : b;
		}

		public static float Pow(float f, float p) {
			return (float)Math.Pow(f, p);
		}

		// 1 for zero, like Unity.
		public static float Sign(float f) {
			return f >= 0f ? 1f : -1f;
		}

		// Halves go to the even neighbour (Math.Round), like Unity.
		public static float Round(float f) {
			return (float)Math.Round(f);
		}

		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}

		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}

		public static int CeilToInt(float f) {
			return (int)Math.Ceiling(f);
		}
	}
}

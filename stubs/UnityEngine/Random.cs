// Stand-in for UnityEngine.Random: one System.Random seeded from GAME_SEED (else the clock).
using System;

namespace UnityEngine {
	public static class Random {
		static System.Random rng = CreateRng();

		/// Starts the sequence again from GAME_SEED (Engine.Reset).
		internal static void Reset() { rng = CreateRng(); }

		static System.Random CreateRng() {
			int seed;
			string s = Environment.GetEnvironmentVariable("GAME_SEED");
			if (!string.IsNullOrEmpty(s) && int.TryParse(s.Trim(), out seed)) return new System.Random(seed);
			return new System.Random(Environment.TickCount);
		}

		// 0 to 1, both included.
		public static float value {
			get { return rng.Next(0, 0x1000001) / (float)0x1000000; }
		}

		// min and max both included.
		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// max excluded; min when they are equal; from (max, min] when min is larger.
		public static int Range(int min, int max) {
			if (min < max) return rng.Next(min, max);
			if (min == max) return min;
			return rng.Next(max + 1, min + 1);
		}

		public static Vector2 insideUnitCircle {
			get {
				double angle = rng.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(value);
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}
	}
}

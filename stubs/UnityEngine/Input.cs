// Stand-in for UnityEngine.Input: the device's part (keys, gyro) is set by the host or a test.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Tab = 9, Space = 32,
		A = 97, B = 98, C = 99, D = 100, E = 101, K = 107, L = 108, M = 109, P = 112, S = 115, U = 117, V = 118,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, RightControl = 305, LeftControl = 306
	}

	public sealed class Gyroscope {
		public bool enabled { get; set; }
		public Vector3 userAcceleration { get; set; }
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();

		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressedThisFrame.Contains(key); }

		/// The device's part: a key goes down (GetKeyDown is true for the next frame).
		public static void PressKey(KeyCode key) {
			held.Add(key);
			pressedThisFrame.Add(key);
		}

		public static void ReleaseKey(KeyCode key) { held.Remove(key); }

		internal static void EndFrame() { pressedThisFrame.Clear(); }

		internal static void Reset() {
			held.Clear();
			pressedThisFrame.Clear();
			gyro = new Gyroscope();
		}
	}
}

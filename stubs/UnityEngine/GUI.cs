// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout) as OnGUI code uses it: nothing is
// drawn. The frame loop calls OnGUI once a frame after LateUpdate. A button returns true once
// when the host or a test has queued a click on its text with GUI.Click before that frame; text
// fields and sliders return the value they were given.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		static readonly List<KeyValuePair<string, int>> clicks = new List<KeyValuePair<string, int>>();

		/// The device's part: a click on the button showing this text, taken by the next frame's OnGUI.
		public static void Click(string text) { clicks.Add(new KeyValuePair<string, int>(text, Time.frameCount)); }

		/// True once for a click queued on this text just before the current frame.
		internal static bool TakeClick(string text) {
			clicks.RemoveAll(c => c.Value < Time.frameCount - 1 || c.Value > Time.frameCount);
			int i = clicks.FindIndex(c => c.Key == text);
			if (i < 0) return false;
			clicks.RemoveAt(i);
			return true;
		}
	}

	public sealed class GUILayoutOption {
		internal GUILayoutOption() { }
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.TakeClick(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
	}
}

// Stand-in for UnityEngine.RectTransform: the Transform of a UI object, keeping its anchored
// position and size; nothing is laid out.
namespace UnityEngine {
	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}

// Stand-in for NGUI's layout parts: UIRoot (scales the UI so activeHeight pixels fill the screen
// height), UIPanel (keeps its alpha), UIGrid (lays its active children out in a column), UIScrollView
// (a marker), UIAnchor and UIStretch (place and size against the 1280x720 screen in the root's
// pixels), and NGUIMath's widget bounds.
using System;
using UnityEngine;

public class UIRoot : MonoBehaviour {
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	/// The UI's height in pixels: manualHeight when fixed, else the screen's. This is not a
	/// mobile player, so FixedSizeOnMobiles acts as PixelPerfect.
	public int activeHeight {
		get {
			if (scalingStyle == Scaling.FixedSize) return manualHeight;
			return Screen.height;
		}
	}

	/// Screen pixels to UI pixels.
	internal float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }

	void Awake() { UpdateScale(); }
	void Update() { UpdateScale(); }

	void UpdateScale() {
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIPanel : MonoBehaviour {
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }
}

/// Lays the active children out top to bottom, cellHeight apart; on Start and on the Update after
/// repositionNow is set.
public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update() {
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition() {
		int y = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(0f, -cellHeight * y++, t.localPosition.z);
		}
	}
}

/// Only a reference the game keeps; nothing scrolls.
public class UIScrollView : MonoBehaviour { }

/// Keeps its object at a side of the screen (plus relativeOffset of the screen size and
/// pixelOffset in screen pixels), in the space of the UIRoot above it; no root, no move.
public class UIAnchor : MonoBehaviour {
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	void Update() {
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null) return;
		float adjust = root.pixelSizeAdjustment;
		float w = Screen.width * adjust, h = Screen.height * adjust;
		float x = 0f, y = 0f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = -w / 2f;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = w / 2f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = -h / 2f;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = h / 2f;
		x += relativeOffset.x * w + pixelOffset.x * adjust;
		y += relativeOffset.y * h + pixelOffset.y * adjust;
		Vector3 world = root.transform.TransformPoint(new Vector3(x, y, 0f));
		Vector3 local = transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
		local.z = transform.localPosition.z;
		transform.localPosition = local;
	}
}

/// Sizes the widget on its object to relativeSize of the screen (in the root's pixels).
public class UIStretch : MonoBehaviour {
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;
	public Vector2 relativeSize = new Vector2(1f, 1f);

	void Update() {
		UIWidget widget = GetComponent<UIWidget>();
		if (style == Style.None || widget == null) return;
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float adjust = root != null ? root.pixelSizeAdjustment : 1f;
		int w = style == Style.Vertical ? widget.width : (int)Math.Round(Screen.width * adjust * relativeSize.x);
		int h = style == Style.Horizontal ? widget.height : (int)Math.Round(Screen.height * adjust * relativeSize.y);
		if (w != widget.width || h != widget.height) widget.SetDimensions(w, h);
	}
}

public static class NGUIMath {
	/// The bounds of the enabled widgets under trans (itself included), in trans's local space;
	/// widgets are centred on their transform.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>()) {
			if (!w.enabled) continue;
			float hw = w.width * 0.5f, hh = w.height * 0.5f;
			foreach (Vector3 corner in new[] { new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f), new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f) }) {
				Vector3 p = trans.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any) {
					min = max = p;
					any = true;
					continue;
				}
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

// Stand-in for NGUI's input side: UICamera delivers the messages NGUI sends (OnPress(bool),
// OnSelect(bool), OnClick, OnDoubleClick) to a GameObject the host or a test names, instead of
// raycasting touches; UIButton, UIInput and UISlider keep their values and call their
// EventDelegates (onClick, onSubmit, onChange).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask = -1;

	/// The object that received the last press, as NGUI selects it.
	public static GameObject selectedObject { get; private set; }

	static GameObject lastClicked;
	static float lastClickTime;

	/// The UI camera serving the given layer. NGUI asks the Camera's culling mask; the Camera
	/// stand-in has none, so the layers a UI camera serves are its eventReceiverMask.
	public static UICamera FindCameraForLayer(int layer) {
		int mask = 1 << layer;
		foreach (UICamera cam in UnityEngine.Object.FindObjectsOfType<UICamera>())
			if ((cam.eventReceiverMask.value & mask) != 0) return cam;
		return null;
	}

	// As NGUI's raycast would: the object must be active, a collider on it must be enabled, and
	// the UI camera drawing its layer (if the scene has one) must be enabled.
	static bool Reaches(GameObject go) {
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		UICamera cam = FindCameraForLayer(go.layer);
		return cam == null || cam.enabled;
	}

	/// The device's part: a finger goes down on (true) or up from (false) the object. Sends
	/// OnPress, and on a press of a new object OnSelect(false) to the old one and OnSelect(true).
	public static bool Press(GameObject go, bool isDown) {
		if (!Reaches(go)) return false;
		go.SendMessage("OnPress", isDown, SendMessageOptions.DontRequireReceiver);
		if (isDown && selectedObject != go) {
			GameObject old = selectedObject;
			selectedObject = go;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (go != null) go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
		return true;
	}

	/// The device's part: a tap on the object. OnPress(true), OnSelect, OnPress(false), OnClick,
	/// and OnDoubleClick when it is the second tap on the object within 0.35 s (unscaled).
	public static bool Click(GameObject go) {
		if (!Press(go, true)) return false;
		Press(go, false);
		if (go == null) return true;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		if (lastClicked == go && RealTime.time - lastClickTime < 0.35f) {
			go.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
			lastClicked = null;
		} else {
			lastClicked = go;
			lastClickTime = RealTime.time;
		}
		return true;
	}
}

/// Calls its onClick delegates on NGUI's OnClick; normalSprite also sets the sprite on its object.
public class UIButton : MonoBehaviour {
	[SerializeField] string mNormalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public string normalSprite {
		get { return mNormalSprite; }
		set {
			mNormalSprite = value;
			UISprite sprite = gameObject != null ? GetComponent<UISprite>() : null;
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick() {
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// Shows value on its label (defaultText while empty and not selected); Submit, called by the host
/// or a test after typing, calls the onSubmit delegates.
public class UIInput : MonoBehaviour {
	public UILabel label;
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	bool selected;

	/// The device keyboard: selects the input, types the text, submits it and deselects the input.
	public void Type(string text) {
		selected = true;
		value = text;
		Submit();
		selected = false;
		UpdateLabel();
	}

	public string defaultText {
		get { return mDefaultText; }
		set {
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value {
		get { return mValue; }
		set {
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	public void Submit() {
		if (isActiveAndEnabled) EventDelegate.Execute(onSubmit);
	}

	void UpdateLabel() {
		if (label != null) label.text = mValue.Length == 0 && !selected ? mDefaultText : mValue;
	}
}

/// Keeps a value from 0 to 1; a change calls the onChange delegates while the slider is active.
public class UISlider : MonoBehaviour {
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == mValue) return;
			mValue = v;
			if (awoken && isActiveAndEnabled) EventDelegate.Execute(onChange);
		}
	}
}

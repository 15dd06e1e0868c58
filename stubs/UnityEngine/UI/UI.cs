// Stand-in for Unity's uGUI (UnityEngine.UI): Graphic, MaskableGraphic, Text, Image, Outline,
// Selectable, Button, Slider, ScrollRect keep their values; nothing is drawn or laid out.
// Button.onClick and Slider.onValueChanged call their listeners.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour {
		public Color color = Color.white;

		/// A UI object always has a RectTransform (one is put in place of a plain Transform).
		public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic {
		public Sprite sprite;
	}

	public class Outline : MonoBehaviour {
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable {
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		/// Clamped to [minValue, maxValue]; a change calls onValueChanged.
		public float value {
			get { return m_Value; }
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : MonoBehaviour {
	}
}

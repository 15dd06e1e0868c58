// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture), its atlas data (UIAtlas,
// UISpriteData) and UISpriteAnimation: they keep their values (text, colour, alpha, depth, size,
// atlas and sprite name, texture); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	/// As in NGUI: a BoxCollider on the widget follows its size (centre pivot).
	public bool autoResizeBoxCollider;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }

	public void SetDimensions(int w, int h) {
		mWidth = w;
		mHeight = h;
		if (!autoResizeBoxCollider || gameObject == null) return;
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.center = new Vector3(0f, 0f, box.center.z);
		box.size = new Vector3(w, h, box.size.z);
	}
}

public class UILabel : UIWidget {
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget {
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	/// The atlas entry of the current sprite name, or null.
	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	/// Sizes the widget to the atlas sprite's full size (padding included).
	public void MakePixelPerfect() {
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		SetDimensions(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
	}
}

public class UITexture : UIWidget {
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// NGUI refreshes anchors and geometry here; the stand-in draws nothing.
	public void Update() { }
}

/// An atlas prefab's sprite list; set from Resources JSON ("spriteList": [{"name", "width", ...}]).
public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name) {
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in spriteList)
			if (sp != null && sp.name == name) return sp;
		return null;
	}
}

[Serializable]
public class UISpriteData {
	public string name = "Sprite";
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;
}

/// Keeps its frame rate; the sprite is not stepped.
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;
}

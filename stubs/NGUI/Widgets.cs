// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, UIRoot, UIAnchor, UIAtlas, UITextList).
// Nothing is drawn: each widget only holds its state (text, sprite, texture, colour, alpha, depth, size).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	// NGUI updates anchors here; the game calls it to force an update.
	public void Update () { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public bool autoResizeBoxCollider = false;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public void SetDimensions (int w, int h) { width = w; height = h; }

	public void SetRect (float x, float y, float w, float h)
	{
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		pos.x = x + po.x * w;
		pos.y = y + po.y * h;
		transform.localPosition = pos;
		SetDimensions((int)w, (int)h);
	}

	public virtual void MakePixelPerfect () { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[field: SerializeField] public Type type { get; set; }
	[field: SerializeField] public Flip flip { get; set; }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { get; set; }
	[field: SerializeField] public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	[field: SerializeField] public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	[field: SerializeField] public int fontSize { get; set; } = 16;
	[field: SerializeField] public Font trueTypeFont { get; set; }
	[field: SerializeField] public Effect effectStyle { get; set; }
	[field: SerializeField] public Color effectColor { get; set; } = Color.black;
	[field: SerializeField] public Vector2 effectDistance { get; set; } = Vector2.one;
	[field: SerializeField] public Overflow overflowMethod { get; set; }
	[field: SerializeField] public NGUIText.Alignment alignment { get; set; }
	[field: SerializeField] public int maxLineCount { get; set; }
	[field: SerializeField] public int spacingY { get; set; }

	// Nothing is laid out: all of the text fits.
	public bool Wrap (string text, out string final, int height) { final = text ?? ""; return true; }

	public string GetUrlAtPosition (Vector3 worldPos) { return null; }
}

public class UIPanel : UIRect
{
	static public List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	[field: SerializeField] public int depth { get; set; }
	[field: SerializeField] public UIDrawCall.Clipping clipping { get; set; }
	[field: SerializeField] public Vector2 clipSoftness { get; set; } = new Vector2(4f, 4f);
	[field: SerializeField] public Vector4 baseClipRegion { get; set; } = new Vector4(0f, 0f, 300f, 200f);
	[field: SerializeField] public Vector2 clipOffset { get; set; }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 cr = baseClipRegion;
			Vector2 off = clipOffset;
			return new Vector4(cr.x + off.x, cr.y + off.y, cr.z, cr.w);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			Vector3 p = transform.position;
			float x0 = p.x + cr.x - cr.z * 0.5f, x1 = x0 + cr.z;
			float y0 = p.y + cr.y - cr.w * 0.5f, y1 = y0 + cr.w;
			return new Vector3[] { new Vector3(x0, y0, p.z), new Vector3(x0, y1, p.z), new Vector3(x1, y1, p.z), new Vector3(x1, y0, p.z) };
		}
	}

	public Vector2 GetViewSize () { Vector4 cr = finalClipRegion; return new Vector2(cr.z, cr.w); }

	// How far content spanning min..max must move to lie within the clipped area.
	public Vector3 CalculateConstrainOffset (Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		Vector2 soft = clipping == UIDrawCall.Clipping.SoftClip ? clipSoftness : Vector2.zero;
		return new Vector3(
			NGUIMath.Axis(min.x, max.x, cr.x - hx + soft.x, cr.x + hx - soft.x),
			NGUIMath.Axis(min.y, max.y, cr.y - hy + soft.y, cr.y + hy - soft.y), 0f);
	}

	public void SetDirty () { }

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	// No screen: one virtual pixel per screen pixel.
	public float pixelSizeAdjustment { get { return 1f; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
}

public class UIAtlas : MonoBehaviour
{
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;

	List<string> mParagraphs = new List<string>();

	public void Add (string text)
	{
		mParagraphs.Add(text);
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}

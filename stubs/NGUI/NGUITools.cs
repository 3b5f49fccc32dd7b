// Stand-in for NGUI's helper classes (NGUITools, NGUIMath, NGUIText, RealTime, BetterList, ByteReader, UIDrawCall).
// Nothing is drawn; these offer only what the game calls.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

static public class NGUITools
{
	// Looks a component up without the engine stand-in's "placeholder had it" adding.
	static internal T Has<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] all = go.GetComponents<T>();
		return all != null && all.Length > 0 ? all[0] : null;
	}

	static public AudioSource PlaySound (AudioClip clip) { return null; }

	static public bool GetActive (Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	static public bool GetActive (this GameObject go) { return go != null && go.activeInHierarchy; }

	// As NGUI does: activating an object whose children are all inactive activates them too (and so on down).
	static public void SetActive (GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform); else go.SetActive(false);
	}

	static void Activate (Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}

	static public void SetActiveChildren (GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, state);
	}

	static public void MarkParentAsChanged (this GameObject go) { }

	static public GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		if (prefab == null) return AddChild(parent);
		GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);
		Attach(parent, go);
		return go;
	}

	static public T AddChild<T> (GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		string name = typeof(T).Name;
		go.name = name.StartsWith("UI") ? name.Substring(2) : name;
		return go.AddComponent<T>();
	}

	static void Attach (GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	static public T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	static public UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static public int CalculateNextDepth (GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			depth = Math.Max(depth, w.depth);
		return depth + 1;
	}

	static public T AddMissingComponent<T> (this GameObject go) where T : Component
	{
		T comp = Has<T>(go);
		return comp != null ? comp : go.AddComponent<T>();
	}

	static public T FindInParents<T> (GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	static public T FindInParents<T> (Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = Has<T>(t.gameObject);
			if (comp != null) return comp;
		}
		return null;
	}

	static public GameObject GetRoot (GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	static public bool IsChild (Transform parent, Transform child)
	{
		for (Transform t = child; t != null; t = t.parent)
			if (t == parent) return true;
		return false;
	}

	static public void SetLayer (GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	// Like NGUI: a destroyed GameObject leaves its parent at once; the object itself goes at the frame's end.
	static public void Destroy (UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is Transform) obj = ((Transform)obj).gameObject;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}
}

static public class NGUIMath
{
	// Bounds of the widgets under 'trans', in trans' local space (positions summed up the chain; rotation ignored).
	static public Bounds CalculateRelativeWidgetBounds (Transform trans, bool considerInactive)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			Vector3 p = Vector3.zero;
			for (Transform t = w.transform; t != null && t != trans; t = t.parent) p += t.localPosition;
			Vector2 po = w.pivotOffset;
			float x0 = p.x - po.x * w.width, y0 = p.y - po.y * w.height;
			float x1 = x0 + w.width, y1 = y0 + w.height;
			if (!any) { min = new Vector3(x0, y0, 0f); max = new Vector3(x1, y1, 0f); any = true; continue; }
			min = new Vector3(Math.Min(min.x, x0), Math.Min(min.y, y0), 0f);
			max = new Vector3(Math.Max(max.x, x1), Math.Max(max.y, y1), 0f);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	static internal float Axis (float minRect, float maxRect, float minArea, float maxArea)
	{
		float content = maxRect - minRect, area = maxArea - minArea;
		if (content > area) { float d = content - area; minArea -= d; maxArea += d; }
		float offset = 0f;
		if (minRect < minArea) offset += minArea - minRect;
		if (maxRect > maxArea) offset -= maxRect - maxArea;
		return offset;
	}
}

static public class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	// Removes NGUI markup: [rrggbb], [rrggbbaa], [-], [b], [/b], [i], [u], [s], [sub], [sup], [url=...], [/url] ...
	static public string StripSymbols (string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				int close = text.IndexOf(']', i);
				if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1))) { i = close; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol (string s)
	{
		if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s" ||
			s == "sub" || s == "/sub" || s == "sup" || s == "/sup" || s == "c" || s == "/c" || s == "/url" || s.StartsWith("url=")) return true;
		if (s.Length != 6 && s.Length != 8 && s.Length != 2) return false;
		foreach (char c in s) if (!Uri.IsHexDigit(c)) return false;
		return true;
	}
}

// NGUI's RealTime: here it follows the engine stand-in's clock.
public class RealTime : MonoBehaviour
{
	static public float time { get { return Time.time; } }
	static public float deltaTime { get { return Time.deltaTime; } }
}

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[0];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public IEnumerator<T> GetEnumerator () { for (int i = 0; i < size; ++i) yield return buffer[i]; }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () { return GetEnumerator(); }

	public void Add (T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public bool Remove (T item)
	{
		int i = Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		--size;
		Array.Copy(buffer, i + 1, buffer, i, size - i);
		buffer[size] = default(T);
		return true;
	}
}

// Reads comma-separated lines (quoted fields may hold commas, doubled quotes and line breaks).
public class ByteReader
{
	string mText;
	int mOffset;

	public ByteReader (byte[] bytes)
	{
		mText = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		if (mText.Length > 0 && mText[0] == '\uFEFF') mText = mText.Substring(1);
	}

	bool canRead { get { return mOffset < mText.Length; } }

	public BetterList<string> ReadCSV ()
	{
		while (canRead && (mText[mOffset] == '\n' || mText[mOffset] == '\r')) ++mOffset;
		if (!canRead) return null;
		BetterList<string> list = new BetterList<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (; mOffset < mText.Length; ++mOffset)
		{
			char c = mText[mOffset];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (mOffset + 1 < mText.Length && mText[mOffset + 1] == '"') { field.Append('"'); ++mOffset; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { list.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r') break;
			else field.Append(c);
		}
		list.Add(field.ToString());
		return list;
	}
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

// Stand-in for NGUI's layout components UIGrid and UITable: they order their (active) children and place them
// in cells / a row, on Reposition() or on the next Update after repositionNow = true, then call onReposition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition ();

	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = false;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	// The children in layout order: active ones only when hideInactive, sorted as 'sorting' says.
	public List<Transform> GetChildList ()
	{
		List<Transform> list = Children(transform, hideInactive);
		if (sorting == Sorting.Custom && onCustomSort == null) Sort(list);
		else Order(list, (int)sorting, onCustomSort);
		return list;
	}

	static internal List<Transform> Children (Transform parent, bool activeOnly)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!activeOnly || t.gameObject.activeInHierarchy) list.Add(t);
		}
		return list;
	}

	// sorting: 1 by name, 2 left to right, 3 top to bottom, 4 custom; equal ones keep their sibling order.
	static internal void Order (List<Transform> list, int sorting, Comparison<Transform> custom)
	{
		Comparison<Transform> cmp =
			sorting == 1 ? (a, b) => string.CompareOrdinal(a.name, b.name) :
			sorting == 2 ? (a, b) => a.localPosition.x.CompareTo(b.localPosition.x) :
			sorting == 3 ? (a, b) => b.localPosition.y.CompareTo(a.localPosition.y) :
			sorting == 4 ? custom : null;
		if (cmp == null) return;
		List<Transform> copy = new List<Transform>(list);
		list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : copy.IndexOf(a).CompareTo(copy.IndexOf(b)); });
	}

	protected virtual void Sort (List<Transform> list) { }

	public Transform GetChild (int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public int GetIndex (Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild (Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	protected virtual void Start () { Reposition(); }

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
	}

	public virtual void Reposition ()
	{
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	// Left to right, maxPerLine cells a line (0: one line), lines going down.
	protected void ResetPosition (List<Transform> list)
	{
		mReposition = false;
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition ();

	public int columns = 0;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList ()
	{
		List<Transform> list = UIGrid.Children(transform, hideInactive);
		if (sorting == Sorting.Custom && onCustomSort == null) Sort(list);
		else UIGrid.Order(list, (int)sorting, onCustomSort);
		return list;
	}

	protected virtual void Sort (List<Transform> list) { }

	protected virtual void Start () { Reposition(); }

	protected virtual void LateUpdate ()
	{
		if (mReposition) Reposition();
	}

	// Rows of 'columns' children (0: one row) going down; each cell as wide / tall as the widest / tallest
	// child (by its widgets) of its column / row.
	public virtual void Reposition ()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int n = list.Count, cols = columns > 0 ? columns : Math.Max(1, n);
		Bounds[] b = new Bounds[n];
		float[] colW = new float[cols], rowH = new float[n / cols + 1];
		for (int i = 0; i < n; ++i)
		{
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
			colW[i % cols] = Math.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Math.Max(rowH[i / cols], b[i].size.y);
		}
		float x = 0f, y = 0f;
		for (int i = 0; i < n; ++i)
		{
			if (i > 0 && i % cols == 0) { x = 0f; y += rowH[i / cols - 1]; }
			list[i].localPosition = new Vector3(x - b[i].min.x, -y - b[i].max.y, list[i].localPosition.z);
			x += colW[i % cols];
		}
		if (onReposition != null) onReposition();
	}
}

// Stand-in for NGUI's layout components UIGrid and UITable: they order their (active) children and place them
// in cells / rows, on Reposition() or on the next Update after repositionNow = true, then call onReposition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition ();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = false;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;
	protected bool mInitDone = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	static public int SortByName (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	static public int SortHorizontal (Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	static public int SortVertical (Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeInHierarchy)) list.Add(t);
		}
		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
			else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
			else if (sorting == Sorting.Vertical) StableSort(list, SortVertical);
			else if (onCustomSort != null) StableSort(list, onCustomSort);
			else Sort(list);
		}
		return list;
	}

	static internal void StableSort (List<Transform> list, Comparison<Transform> cmp)
	{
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

	public void AddChild (Transform trans) { AddChild(trans, true); }

	public void AddChild (Transform trans, bool sort)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	public bool RemoveChild (Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		ResetPosition(GetChildList());
		return true;
	}

	protected virtual void Init () { mInitDone = true; }

	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		Reposition();
	}

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
	}

	public virtual void Reposition ()
	{
		mReposition = false;
		if (!mInitDone) Init();
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	protected void ResetPosition (List<Transform> list)
	{
		mReposition = false;
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition ();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeInHierarchy)) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) UIGrid.StableSort(list, UIGrid.SortByName);
		else if (sorting == Sorting.Horizontal) UIGrid.StableSort(list, UIGrid.SortHorizontal);
		else if (sorting == Sorting.Vertical) UIGrid.StableSort(list, UIGrid.SortVertical);
		else if (sorting == Sorting.Custom && onCustomSort != null) UIGrid.StableSort(list, onCustomSort);
		else if (sorting != Sorting.None) Sort(list);
		return list;
	}

	protected virtual void Sort (List<Transform> list) { }

	protected virtual void Start () { Reposition(); }

	protected virtual void LateUpdate ()
	{
		if (mReposition) Reposition();
	}

	// Rows of 'columns' children (one row when 0); each cell as big as the widest / tallest child of its column / row.
	public virtual void Reposition ()
	{
		mReposition = false;
		List<Transform> children = GetChildList();
		int n = children.Count;
		int cols = columns > 0 ? columns : Math.Max(1, n);
		Bounds[] b = new Bounds[n];
		float[] colW = new float[cols];
		float[] rowH = new float[(n + cols - 1) / cols + 1];
		for (int i = 0; i < n; ++i)
		{
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			colW[i % cols] = Math.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Math.Max(rowH[i / cols], b[i].size.y);
		}
		float y = 0f;
		for (int row = 0, i = 0; i < n; ++row)
		{
			float x = 0f;
			for (int c = 0; c < cols && i < n; ++c, ++i)
			{
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - b[i].min.x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
				children[i].localPosition = pos;
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[row] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

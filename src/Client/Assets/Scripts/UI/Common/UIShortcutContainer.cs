using UnityEngine;
using System.Collections.Generic;

// A container of shortcuts: keeps the shortcuts laid out in its grid, binds them to itself and
// hands their clicks, presses and drags to the overrides of its subclasses.
public class UIShortcutContainer : MonoBehaviour {
	protected UIShortcutGrid mGrid;
	// set by the containers laid out by a table (UIShortcutContainerTable)
	protected UIShortcutTable mTable;
	protected List<UIShortcut> mShortcutList = new List<UIShortcut>();

	public UIShortcutGrid Grid {
		get {
			return mGrid;
		}
	}

	public UIShortcutTable Table {
		get {
			return mTable;
		}
		// a table the prefab gave the container (two containers on one object list in their own tables)
		set {
			mTable = value;
		}
	}

	public List<UIShortcut> ShortcutList {
		get {
			return mShortcutList;
		}
	}

	protected virtual void Awake() {
		mGrid = GetComponentInChildren<UIShortcutGrid>();
		Init();
	}

	protected virtual void OnDestroy() {
		UIShortcut.RemoveContainer(this);
	}

	protected virtual void Init() {
	}

	// the transform under which the shortcuts are laid out
	protected virtual Transform ShortcutRoot {
		get {
			if (mGrid != null) {
				return mGrid.transform;
			}
			return transform;
		}
	}

	protected virtual void Reposition() {
		if (mGrid != null) {
			mGrid.repositionNow = true;
		}
	}

	public void AddShortcut(UIShortcut shortcut) {
		if (shortcut == null) {
			return;
		}
		if (!mShortcutList.Contains(shortcut)) {
			mShortcutList.Add(shortcut);
			shortcut.BindContainer(this);
		}
		shortcut.UpdateView();
	}

	// takes in a shortcut made elsewhere: moves it under the grid and lays it out
	public void PushShortcut(UIShortcut shortcut) {
		if (shortcut == null) {
			return;
		}
		Transform root = ShortcutRoot;
		if (shortcut.transform.parent != root) {
			shortcut.transform.parent = root;
			shortcut.transform.localScale = Vector3.one;
			NGUITools.MarkParentAsChanged(shortcut.gameObject);
		}
		AddShortcut(shortcut);
		Reposition();
	}

	// lets a shortcut go without destroying it (the caller moves it elsewhere)
	public void RemoveShortcut(UIShortcut shortcut) {
		if (shortcut == null) {
			return;
		}
		mShortcutList.Remove(shortcut);
		if (shortcut.Container == this) {
			shortcut.ClearContainer();
		}
		Reposition();
	}

	public void DestroyShortcut(UIShortcut shortcut) {
		if (shortcut == null) {
			return;
		}
		mShortcutList.Remove(shortcut);
		shortcut.transform.parent = null;
		NGUITools.Destroy(shortcut.gameObject);
		Reposition();
	}

	public virtual void DestroyAllShortcut() {
		foreach (UIShortcut shortcut in mShortcutList) {
			if (shortcut != null) {
				shortcut.transform.parent = null;
				NGUITools.Destroy(shortcut.gameObject);
			}
		}
		mShortcutList.Clear();
		Reposition();
	}

	public UIShortcut GetShortcutByTransform(Transform trans) {
		foreach (UIShortcut shortcut in mShortcutList) {
			if (shortcut != null && shortcut.transform == trans) {
				return shortcut;
			}
		}
		return null;
	}

	public UIShortcut GetShortcutByIndex(int index) {
		if (index < 0 || index >= mShortcutList.Count) {
			return null;
		}
		return mShortcutList[index];
	}

	public int GetIndex(UIShortcut shortcut) {
		if (mGrid != null) {
			return mGrid.GetIndex(shortcut.transform);
		}
		return mShortcutList.IndexOf(shortcut);
	}

	public virtual void UpdateAllShortcut() {
		List<UIShortcut> list = new List<UIShortcut>(mShortcutList);
		foreach (UIShortcut shortcut in list) {
			if (shortcut != null) {
				shortcut.UpdateView();
			}
		}
		Reposition();
	}

	// the grid asks its container to order the children (UIGrid.Sorting.Custom)
	public virtual void OnSortingChild(List<Transform> list) {
	}

	public virtual void OnClickShortcut(UIShortcut shortcut) {
	}

	public virtual void OnPressShortcut(UIShortcut shortcut, bool isPress) {
	}

	public virtual void OnDragOverShortcut(UIShortcut shortcut, GameObject draggedObject) {
	}

	public virtual void OnDragOutShortcut(UIShortcut shortcut, GameObject draggedObject) {
	}

	public virtual void OnDragStartShortcut(UIShortcut shortcut) {
	}

	public virtual void OnDragEndShortcut(UIShortcut shortcut) {
	}

	public virtual void OnDragShortcut(UIShortcut shortcut, Vector2 delta) {
	}
}

/*
 * Base class for list items bound to a UIShortcutContainer. BindContainer stores the owner,
 * registers it in a static list and hooks click and press, after which input is forwarded to the
 * owner. The static containerList lets code find the container for a grid or table and refresh
 * every active container. Subclasses override ProcBindContainer, ProcUpdateView, IsValid and
 * ProcInvalid, and UpdateView calls ProcInvalid after the update whenever IsValid is false.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UIShortcut : MonoBehaviour {	
	protected UIShortcutContainer mContainer;
	
	/// <summary>
	/// Static, so it outlives scenes; only BindContainer adds entries, at most once each, and only
	/// RemoveContainer removes them.
	/// </summary>
	public static List<UIShortcutContainer> containerList = new List<UIShortcutContainer>();
	
	public static UIShortcutContainer FindParentContainer (UIShortcutGrid grid) {
		foreach (UIShortcutContainer item in containerList) {
			if (item.Grid == grid) {
				return item;
			}
		}
		return null;
	}
	
	public static UIShortcutContainerTable FindParentContainer (UIShortcutTable table) {
		foreach (UIShortcutContainer item in containerList) {
			if (item is UIShortcutContainerTable) {
				UIShortcutContainerTable containser = (UIShortcutContainerTable)item;
				if (containser.Table == table) {
					return containser;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Skips containers whose game object is inactive.
	/// </summary>
	public static void UpdateAllShortcut () {
		foreach (UIShortcutContainer item in containerList) {
			if (NGUITools.GetActive(item.gameObject)) {
				item.UpdateAllShortcut();
			}
		}
	}
	
	public static void RemoveContainer(UIShortcutContainer container) {
		if (containerList.Contains(container)) {
			containerList.Remove(container);
		}
	}
	
	public void OnClickShortcut(GameObject go) {
		if (mContainer != null) {
			mContainer.OnClickShortcut (this);
		}
	}
	
	public void OnPressShortcut(GameObject go, bool isPress) {
		if (mContainer != null) {
			mContainer.OnPressShortcut(this, isPress);
		}
	}

	/// <summary>
	/// BindContainer hooks only click and press; these drag methods are not registered there.
	/// </summary>
	public void OnDragOver(GameObject draggedObject) {
		if (mContainer != null) {
			mContainer.OnDragOverShortcut(this, draggedObject);
		}
	}

	public void OnDragOut(GameObject draggedObject) {
		if (mContainer != null) {
			mContainer.OnDragOutShortcut(this, draggedObject);
		}
	}

	public void OnDragStart() {
		if (mContainer != null) {
			mContainer.OnDragStartShortcut(this);
		}
	}
	
	public void OnDragEnd() {
		if (mContainer != null) {
			mContainer.OnDragEndShortcut(this);
		}
	}
	
	public void OnDrag(Vector2 delta) {
		if (mContainer != null) {
			mContainer.OnDragShortcut(this, delta);
		}
	}
	
	public UIShortcutContainer Container {
		get {
			return mContainer;
		}
	}
	
	public void BindContainer(UIShortcutContainer container) {
		mContainer = container;
		if (!containerList.Contains(container)) {
			containerList.Add(container);
		}
		
		UIEventListener.Get(gameObject).onClick = OnClickShortcut;
		UIEventListener.Get(gameObject).onPress = OnPressShortcut;
		
		ProcBindContainer();	
	}
	
	/// <summary>
	/// Stops the table or grid from repositioning this item before the owner is dropped; does
	/// nothing when unbound.
	/// </summary>
	public void ClearContainer() {
		if (mContainer != null) {
			if (mContainer is UIShortcutContainerTable) {
				UIShortcutTable table = ((UIShortcutContainerTable)mContainer).Table;
				table.StopReposition(this);
			} else {
				UIShortcutGrid grid = mContainer.Grid;
				grid.StopReposition(this);
			}

			mContainer = null;
		}
	}
	
	public virtual void ProcBindContainer() {
	}
	
	public void UpdateView() {
		ProcUpdateView();
		if (!IsValid()) {
			ProcInvalid();
		}
	}
	
	public virtual void ProcUpdateView() {
	}
	
	public virtual bool IsValid() {
		return true;
	}
	
	public virtual void ProcInvalid() {
	}
	
	/// <summary>
	/// Shifts the depth of every widget under this object, including one on the object itself, by
	/// value.
	/// </summary>
	public virtual void ForwardDepth(int value) {
		UIWidget[] childWidgets = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget item in childWidgets) {
			item.depth += value;
		}
	}
}

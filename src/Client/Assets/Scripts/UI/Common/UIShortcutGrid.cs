using UnityEngine;
using System.Collections.Generic;

// The grid of a shortcut container, or of plain widgets (the leader card's mode toggles): it lays out
// all its children; the container whose grid it is orders them (Sorting.Custom), without one they keep
// their sibling order.
public class UIShortcutGrid : UIGrid {
	// the next reposition moves the children smoothly even when animateSmoothly is off
	protected bool mStartSmoothly = false;

	// the container orders the children (OnSortingChild)
	protected virtual void Awake() {
		sorting = Sorting.Custom;
	}

	public bool StartSmoothly {
		get {
			return mStartSmoothly;
		}
		set {
			mStartSmoothly = value;
			if (value) {
				animateSmoothly = true;
				repositionNow = true;
			}
		}
	}

	protected override void Sort(List<Transform> list) {
		UIShortcutContainer container = UIShortcut.FindParentContainer(this);
		if (container != null) {
			// the container orders its shortcuts; other children (a shortcut just taken out of it) follow
			List<Transform> own = list.FindAll(t => container.GetShortcutByTransform(t) != null);
			container.OnSortingChild(own);
			list.RemoveAll(t => own.Contains(t));
			list.InsertRange(0, own);
		} else {
			base.Sort(list);
		}
	}

	// orders the children again (by the container) and lays them out
	public void Sort() {
		Reposition();
	}

	// a shortcut leaving the grid stops moving to its old cell
	public void StopReposition(UIShortcut shortcut) {
		SpringPosition sp = shortcut.GetComponent<SpringPosition>();
		if (sp != null) {
			sp.enabled = false;
		}
	}
}

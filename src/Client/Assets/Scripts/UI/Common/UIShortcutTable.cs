using UnityEngine;
using System.Collections.Generic;

// The table of a shortcut container: rows ordered by the container's comparison (Sorting.Custom),
// with a call before each reposition.
public class UIShortcutTable : UITable {
	public delegate int OnCustomSorting(Transform trans0, Transform trans1);
	public delegate void OnPreReposition();

	public OnCustomSorting onCustomSorting;
	public OnPreReposition onPreReposition;

	// rows move to their new places instead of jumping there (nothing is drawn here, so it only records the wish)
	public bool animateSmoothly = false;

	public override void Reposition() {
		if (onPreReposition != null) {
			onPreReposition();
		}
		base.Reposition();
	}

	protected override void Sort(List<Transform> list) {
		if (sorting == Sorting.Custom && onCustomSorting != null) {
			list.Sort(delegate(Transform a, Transform b) { return onCustomSorting(a, b); });
		} else {
			base.Sort(list);
		}
	}

	// a row leaving the table stops moving to its old place
	public void StopReposition(UIShortcut shortcut) {
		SpringPosition sp = shortcut.GetComponent<SpringPosition>();
		if (sp != null) {
			sp.enabled = false;
		}
	}
}

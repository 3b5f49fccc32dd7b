using UnityEngine;

// Drag and drop of an item shortcut (an extend bag dragged to the work place).
public class UIShortcutItemDragDropItem : UIDragDropItem {
	// what every item drag does first: the tutorial steps waiting for a drag hear of it
	public void OnCommonDragStart() {
		BootcampStepMgr.Instance.OnDragStart(gameObject);
	}
}

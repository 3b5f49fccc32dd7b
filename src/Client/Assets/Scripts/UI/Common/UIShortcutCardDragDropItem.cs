using UnityEngine;

// Drag and drop of a card shortcut (out of a card list into a card set, a battle slot...).
public class UIShortcutCardDragDropItem : UIDragDropItem {
	// what every card drag does first: the tutorial steps waiting for a drag hear of it
	public void OnCommonDragStart() {
		BootcampStepMgr.Instance.OnDragStart(gameObject);
	}


	// the dragged card has moved to its place: it goes away and the screen takes input again
	public void OnFinishTweener() {
		NGUITools.Destroy(gameObject);
		UIWindowManager window = FindObjectOfType<UIWindowManager>();
		if (window != null) {
			window.HideMask();
		}
	}

	public EventDelegate.Callback FinishTweener {
		get {
			return OnFinishTweener;
		}
	}
}

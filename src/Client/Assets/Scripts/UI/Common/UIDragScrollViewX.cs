using UnityEngine;

// Drags the UIScrollViewX (or scroll view) it is under when the object it sits on is dragged along
// the list; a drag across the list is left to the drag item beside it (a card taken out of the list).
public class UIDragScrollViewX : UIDragScrollView {
	private bool mScrolling;

	void Start() {
		if (scrollView == null) {
			scrollView = NGUITools.FindInParents<UIScrollViewX>(gameObject);
		}
		if (scrollView == null) {
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	// a press readies the drag item beside it (switched off by its shortcut): a drag across the list,
	// the way the item may go, is the item's, a drag along it scrolls
	void OnPress(bool pressed) {
		UIDragDropItem[] items = GetComponents<UIDragDropItem>();
		if (pressed && enabled && items.Length > 0) {
			items[0].enabled = true;
		}
	}

	void OnDragStart() {
		if (!enabled || scrollView == null || UICamera.currentTouch == null) {
			return;
		}
		Vector2 delta = UICamera.currentTouch.totalDelta;
		if (scrollView.canMoveHorizontally == Mathf.Abs(delta.x) >= Mathf.Abs(delta.y)) {
			mScrolling = true;
			if (scrollView.onDragStarted != null) {
				scrollView.onDragStarted();
			}
		}
	}

	void OnDragEnd() {
		if (mScrolling) {
			mScrolling = false;
			if (scrollView != null && scrollView.onDragFinished != null) {
				scrollView.onDragFinished();
			}
		}
	}
}

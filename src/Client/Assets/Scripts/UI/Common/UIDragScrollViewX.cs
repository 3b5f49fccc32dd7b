using UnityEngine;

// Drags the UIScrollViewX (or scroll view) it is under when the object it sits on is dragged along
// the list; a drag across the list starts the drag item beside it (a card taken out of the list).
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

	// heard before the drag item's own OnDragStart (it is added first); across the list is the way
	// the drag item may go
	void OnDragStart() {
		if (!enabled || UICamera.currentTouch == null) {
			return;
		}
		Vector2 delta = UICamera.currentTouch.totalDelta;
		bool vertical = Mathf.Abs(delta.y) > Mathf.Abs(delta.x);
		UIDragDropItem[] items = GetComponents<UIDragDropItem>();
		if (items.Length > 0 && (items[0].restriction == UIDragDropItem.Restriction.Vertical && vertical
			|| items[0].restriction == UIDragDropItem.Restriction.Horizontal && !vertical)) {
			items[0].enabled = true;
			return;
		}
		mScrolling = true;
		if (scrollView != null && scrollView.onDragStarted != null) {
			scrollView.onDragStarted();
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

using UnityEngine;

// Drags the UIScrollViewX (or scroll view) it is under when the object it sits on is dragged.
public class UIDragScrollViewX : UIDragScrollView {
	void Start() {
		if (scrollView == null) {
			scrollView = NGUITools.FindInParents<UIScrollViewX>(gameObject);
		}
		if (scrollView == null) {
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}
}

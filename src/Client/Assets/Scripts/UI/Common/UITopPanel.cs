using UnityEngine;

// Keeps a panel above every other panel of the UI (fly-to sprites, loading, black cover);
// a modal one also takes every touch so that nothing under it can be clicked.
public class UITopPanel : MonoBehaviour {
	protected bool mModal = false;

	public void SetToTop() {
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) {
			return;
		}
		int depth = panel.depth;
		foreach (UIPanel other in UIPanel.list) {
			if (other != panel && other.depth >= depth) {
				depth = other.depth + 1;
			}
		}
		panel.depth = depth;
	}

	public void SetToModal(bool modal) {
		mModal = modal;
		if (modal) {
			SetToTop();
		}
		Collider2D blocker = GetComponent<Collider2D>();
		if (blocker != null) {
			blocker.enabled = modal;
		}
	}
}

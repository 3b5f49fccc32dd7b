using UnityEngine;

// Lets a row be slid sideways (mail and friend rows slide to show their delete button; the battle
// rounds slide page by page): a drag past half a cell moves it by one cell, at most maxSlideCount
// cells away from where it started; a click slides it back when needClickFlex is set.
public class UISlideDrag : MonoBehaviour {
	public UIDragDropItem.Restriction restriction = UIDragDropItem.Restriction.Horizontal;
	public bool needClickFlex = false;
	public UIGrid grid;
	public int maxSlideCount = 1;
	public UIWidget.Pivot direction = UIWidget.Pivot.Left;

	// where the row was when it came
	public Vector3 initPosition;

	protected Vector2 mDragDelta = Vector2.zero;
	protected int mSlideCount = 0;

	void Start() {
		initPosition = transform.localPosition;
	}

	void OnDragStart() {
		mDragDelta = Vector2.zero;
	}

	void OnDrag(Vector2 delta) {
		mDragDelta += delta;
	}

	void OnDragEnd() {
		float cell = CellSize;
		float moved = restriction == UIDragDropItem.Restriction.Vertical ? mDragDelta.y : mDragDelta.x;
		if (Mathf.Abs(moved) < cell * 0.5f) {
			return;
		}
		bool towards = direction == UIWidget.Pivot.Left || direction == UIWidget.Pivot.Bottom ? moved < 0f : moved > 0f;
		mSlideCount = Mathf.Clamp(mSlideCount + (towards ? 1 : -1), 0, maxSlideCount);
		SlideTo(mSlideCount);
	}

	void OnClick() {
		if (needClickFlex && mSlideCount > 0) {
			mSlideCount = 0;
			SlideTo(0);
		}
	}

	float CellSize {
		get {
			if (grid == null) {
				return 100f;
			}
			return restriction == UIDragDropItem.Restriction.Vertical ? grid.cellHeight : grid.cellWidth;
		}
	}

	void SlideTo(int count) {
		float offset = CellSize * count;
		if (direction == UIWidget.Pivot.Left || direction == UIWidget.Pivot.Bottom) {
			offset = -offset;
		}
		Vector3 pos = initPosition;
		if (restriction == UIDragDropItem.Restriction.Vertical) {
			pos.y += offset;
		} else {
			pos.x += offset;
		}
		SpringPosition.Begin(gameObject, pos, 13f);
	}
}

using UnityEngine;

// Pages a centred scroll view (ScrollView/PageGrid with a UICenterOnChildX) one page back or on
// with its arrow buttons; tells the owner of each click and of each page reached.
public class UIScrollViewButtonPage : MonoBehaviour {
	public delegate void OnButtonClick();
	public delegate void OnPageDone();

	public OnButtonClick onBtnPrevClick;
	public OnButtonClick onBtnNextClick;
	public OnPageDone onPageDone;

	protected UIGrid mGrid;
	protected UICenterOnChildX mCenterOnChild;

	void Awake() {
		mGrid = transform.Find("ScrollView/PageGrid").GetComponent<UIGrid>();
		mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
		EventDelegate.Add(mCenterOnChild.onFinished, OnCenterFinished);
		UIEventListener.Get(transform.Find("ArrowLeft").gameObject).onClick = PagePrev;
		UIEventListener.Get(transform.Find("ArrowRight").gameObject).onClick = PageNext;
	}

	int CenteredIndex {
		get {
			GameObject centered = mCenterOnChild.centeredObject;
			if (centered == null) {
				return 0;
			}
			return mGrid.GetIndex(centered.transform);
		}
	}

	public void PagePrev(GameObject go) {
		if (onBtnPrevClick != null) {
			onBtnPrevClick();
		}
		int index = CenteredIndex - 1;
		if (index >= 0) {
			mCenterOnChild.CenterOn(index);
		}
	}

	public void PageNext(GameObject go) {
		if (onBtnNextClick != null) {
			onBtnNextClick();
		}
		int index = CenteredIndex + 1;
		if (index < mGrid.GetChildList().Count) {
			mCenterOnChild.CenterOn(index);
		}
	}

	// a page is done once there is one centred (not when an empty grid is recentred on enabling)
	void OnCenterFinished() {
		if (onPageDone != null && mCenterOnChild.centeredObject != null) {
			onPageDone();
		}
	}
}

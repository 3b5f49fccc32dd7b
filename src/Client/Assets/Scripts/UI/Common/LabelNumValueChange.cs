using UnityEngine;

// Makes the number of the label it sits on run from one value to another (a reward counted in).
public class LabelNumValueChange : MonoBehaviour {
	protected UILabel mLabel;
	protected int mFrom = 0;
	protected int mTo = 0;
	protected float mDuration = 0f;
	protected float mElapsed = 0f;
	protected bool mChanging = false;

	void Awake() {
		mLabel = GetComponent<UILabel>();
	}

	public void ChangeValueFromTo(int from, int to, float duration = 1.0f) {
		mFrom = from;
		mTo = to;
		mDuration = duration;
		mElapsed = 0f;
		mChanging = true;
		mLabel.text = from.ToString();
		if (duration <= 0f) {
			mChanging = false;
			mLabel.text = to.ToString();
		}
	}

	void Update() {
		if (!mChanging) {
			return;
		}
		mElapsed += Time.deltaTime;
		if (mElapsed >= mDuration) {
			mChanging = false;
			mLabel.text = mTo.ToString();
		} else {
			mLabel.text = Mathf.RoundToInt(Mathf.Lerp(mFrom, mTo, mElapsed / mDuration)).ToString();
		}
	}
}

using UnityEngine;

// Counts the number shown by a label up (or down) to a new value over some time (money, points),
// or shows the value of the slider it goes with; the number is shown through strFormat.
public class UILabelCounter : MonoBehaviour {
	// the number shown now, where the next count starts
	public int fromNum = 0;

	// how the number is shown ({0} is the number)
	public string strFormat = "{0}";

	// the number is shown multiplied by this (a count shown as a percentage)
	public float factor = 1f;

	protected UILabel mLabel;
	protected UISlider mSlider;
	protected int mToNum = 0;
	protected float mDuration = 0f;
	protected float mElapsed = 0f;
	protected bool mCounting = false;

	public static void Begin(UILabel label, float duration, int to) {
		UILabelCounter counter = NGUITools.AddMissingComponent<UILabelCounter>(label.gameObject);
		counter.mLabel = label;
		counter.mSlider = null;
		counter.mToNum = to;
		counter.mDuration = duration;
		counter.mElapsed = 0f;
		counter.mCounting = true;
		counter.enabled = true;
		if (duration <= 0f) {
			counter.Finish();
		}
	}

	// shows the value the slider stands for (ProgressRoll: value * numberOfSteps / 100), and follows it
	public void UpdateView(UISlider slider) {
		mSlider = slider;
		mCounting = false;
		ShowSlider();
	}

	void Awake() {
		mLabel = GetComponent<UILabel>();
	}

	void Update() {
		if (mCounting) {
			mElapsed += Time.deltaTime;
			if (mElapsed >= mDuration) {
				Finish();
			} else {
				float t = mElapsed / mDuration;
				Show(Mathf.RoundToInt(Mathf.Lerp(fromNum, mToNum, t)));
			}
		} else if (mSlider != null) {
			ShowSlider();
		}
	}

	void Finish() {
		mCounting = false;
		fromNum = mToNum;
		Show(mToNum);
	}

	void ShowSlider() {
		float max = mSlider.numberOfSteps * 0.01f;
		Show(Mathf.RoundToInt(mSlider.value * max));
	}

	void Show(int num) {
		if (mLabel == null) {
			mLabel = GetComponent<UILabel>();
		}
		if (factor == 1f) {
			mLabel.text = string.Format(strFormat, num);
		} else {
			mLabel.text = string.Format(strFormat, num * factor);
		}
	}
}

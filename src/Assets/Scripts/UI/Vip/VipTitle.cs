using UnityEngine;

// The VIP level and the points towards the next level (a progress bar with "points/max"), kept up to date
// with PlayerData; SetDirty / UpdateAfterSeconds make it count up to the new values.
public class VipTitle : MonoBehaviour {
	VipLevel vipLevel;				// the VIP level sprite
	ProgressRoll vipProgress;		// the points towards the next level
	UILabelCounter labelPoint;		// "points/max"

	int mCurLevel = -1;				// the level shown
	bool updateNow = false;
	bool mUpdateFinnish = true;		// false while the points are counting up

	public VipLevel Level {
		get {
			return vipLevel;
		}
	}

	public bool updateFinnish {
		get {
			return mUpdateFinnish;
		}
	}

	public static int GetMaxPointByLevel(int level) {
		GameConfig.PropVip propVip = GameConfig.Prop.propVip;
		GameConfig.VipData data = propVip.Get(level + 1);
		if (data == null) {
			data = propVip.Get(level);
		}
		return data != null ? data.Exp : 0;
	}

	void Awake() {
		vipLevel = GetComponentInChildren<VipLevel>();
		vipProgress = GetComponentInChildren<ProgressRoll>();
		labelPoint = vipProgress.transform.FindChild("Point").GetComponent<UILabelCounter>();
		EventDelegate.Add(vipProgress.onFinished, OnFinishTween);
	}

	void Start() {
		Reset();
	}

	void Reset() {
		mCurLevel = PlayerData.VipLevel;
		int maxValue = GetMaxPointByLevel(mCurLevel);
		labelPoint.strFormat = string.Format("{{0}}/{0}", maxValue);

		ProgressRoll.TweenDirection d = vipProgress.tween;
		vipProgress.tween = ProgressRoll.TweenDirection.None;
		vipProgress.SetPoint(PlayerData.VipPoint, maxValue);
		vipProgress.tween = d;
		labelPoint.UpdateView(vipProgress.Slider);
		vipLevel.SetValue(mCurLevel);
	}

	void Update() {
		if (updateNow) {
			UpdateView();
		}
	}

	void UpdateView() {
		updateNow = false;
		mUpdateFinnish = false;

		int newLevel = PlayerData.VipLevel;
		int maxValue = GetMaxPointByLevel(newLevel);
		if (newLevel != mCurLevel) {
			mCurLevel = newLevel;
			vipLevel.SetValue(mCurLevel);
			vipProgress.SetTween(ProgressRoll.TweenDirection.None);
			vipProgress.SetPoint(0, maxValue);
		}
		labelPoint.strFormat = string.Format("{{0}}/{0}", maxValue);
		labelPoint.UpdateView(vipProgress.Slider);
		vipProgress.SetTween(ProgressRoll.TweenDirection.Forward);
		vipProgress.SetPoint(PlayerData.VipPoint, maxValue);
		Invoke("OnFinishTween", vipProgress.duration);
	}

	void OnFinishTween() {
		mUpdateFinnish = true;
	}

	public UILabel GetPoint() {
		return vipProgress.GetPoint();
	}

	public void SetDirty() {
		updateNow = true;
	}

	public void UpdateAfterSeconds(float seconds) {
		Invoke("SetDirty", seconds);
	}
}

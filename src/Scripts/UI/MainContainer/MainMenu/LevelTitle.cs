/*
 * Shows the player's level and an experience bar, and animates level-ups one level at a time.
 * Reset sets the starting display without animation, using the captured initialLevel and
 * initialExp or the current PlayerData. SetDirty, or UpdateAfterSeconds after a delay, sets a flag
 * so the next Update runs UpdateView. UpdateView tweens toward the new experience, or fills the
 * bar when the level has risen. OnFinishTween then steps mCurLevel up by one and repeats until it
 * matches PlayerData.Level, then raises onAnimFinished.
 */
using UnityEngine;
using GameConfig;
using LitJson;

public class LevelTitle : MonoBehaviour
{
	[HideInInspector]
	public int initialLevel = -1;		// 界面第一次开启的时候当前玩家等级，用于等级提升动画。
	[HideInInspector]
	public int initialExp = -1;			// 界面第一次开启的时候当前玩家经验值

	[HideInInspector]
	public bool updateFromServer = true;
	[HideInInspector]
	public EventDelegate.Callback onAnimFinished;

	UILabel levelLabel;				// 显示当前等级。
	/// <summary>
	/// Uses the Exp entry of the next level, falling back to the current level's entry. For
	/// example, at level 5 it reads Get(6), or Get(5) if there is no entry for 6.
	/// </summary>
	public static int GetMaxExpByLevel(int level)
	{
        GameConfig.LevelData lvData= GameConfig.Prop.propLevel.Get(level+1);
        if (lvData == null)
        {
            lvData = GameConfig.Prop.propLevel.Get(level);
        }
        return lvData.Exp;
	}
	ProgressRoll vipProgress;		// 当前等级的经验进度条
	UISlider mBgSlider;				// 进度条下方的背景
	UILabelCounter labelPoint;		// 显示当前经验值/最大经验值，比如（30/200）。
	
	int mCurLevel;					// 玩家上一次显示的等级。用于等级提升动画。

	bool updateNow = false;
	bool mStarted = false;			// Start()函数是不是已经调用过。

	void Awake()
	{
		levelLabel = transform.Find ("Level").GetComponent<UILabel>();
		vipProgress = GetComponentInChildren<ProgressRoll>();
		mBgSlider = transform.FindChild("ProgressBg").GetComponent<UISlider>();
		labelPoint = vipProgress.transform.FindChild("Point").GetComponent<UILabelCounter>();
	}

	void Start()
	{
		Reset();
		mStarted = true;
	}

	void OnEnable()
	{
		// OnEnable runs before Start on first activation, so only later re-enables clear the
		// captured values, making Reset read fresh PlayerData.
		if(mStarted)
		{
			initialLevel = -1;
			initialExp = -1;
			Reset();
		}
	}

	void Reset()
	{
		if(initialLevel < 0)
			initialLevel = PlayerData.Level;
		if(initialExp < 0)
			initialExp = PlayerData.Exp;
		 
		mCurLevel = initialLevel;

		int maxValue = GetMaxExpByLevel(mCurLevel);
		// With a maximum of 200 this produces "{0}/200"; the counter fills in the {0} placeholder
		// itself.
		labelPoint.strFormat = string.Format("{{0}}/{0}", maxValue);
		int exp = initialExp;
		
		ProgressRoll.TweenDirection d = vipProgress.tween;
		// The tween is switched off only for this SetPoint so the bar jumps straight to the value,
		// then the caller's direction is restored.
		vipProgress.tween = ProgressRoll.TweenDirection.None;
		vipProgress.SetPoint(exp, maxValue);
		vipProgress.tween = d;
        SetLevel(mCurLevel);
	}

    void SetLevel(int level)
    {
        levelLabel.text = level.ToString();
    }

	void Update()
	{
		if(updateNow)
			UpdateView();
	}

	void UpdateView()
	{
		updateNow = false;

		int newLevel = PlayerData.Level;  // 读入最新的等级
		int newExp = PlayerData.Exp;  // 读入最新的经验值。

		int curMaxExp = GetMaxExpByLevel(mCurLevel);

        SetLevel(mCurLevel);
		foreach(ScaleAnim anim in GetComponentsInChildren<ScaleAnim>())
		{
			anim.Play();
		}
	
		vipProgress.SetTween(ProgressRoll.TweenDirection.Forward);
		labelPoint.strFormat = string.Format("{{0}}/{0}", curMaxExp);
		// A level-up first fills the bar to the old maximum quickly; OnFinishTween then resets it
		// for the next level. Otherwise, for example 50 out of 200, the background is set to 0.25
		// at once and the roll tweens to the same point.
		if(newLevel > mCurLevel)  // 玩家升级了。
		{
			mBgSlider.value = 1;
			vipProgress.duration = 0.25f;
			vipProgress.SetPoint(curMaxExp, curMaxExp);
		}
		else
		{
			mBgSlider.value = (float)newExp / curMaxExp;
			vipProgress.duration = 0.5f;
			vipProgress.SetPoint(newExp, curMaxExp);
		}
	}

	public void ShowLevelUpPanel()
	{
		LevelUpPanel panel = LevelUpPanel.Create();
		panel.Show();
		panel.onDestory = OnFinishTween;
	}

	public void OnFinishTween()
	{
		if(PlayerData.Level > mCurLevel)
		{
			// Advances exactly one level per call and recurses through UpdateView, so a jump of
			// several levels plays a separate fill animation for each level.
			mCurLevel ++;
			int maxExp = GetMaxExpByLevel(mCurLevel);
			vipProgress.SetTween(ProgressRoll.TweenDirection.None);
			labelPoint.strFormat = string.Format("{{0}}/{0}", maxExp);
			vipProgress.SetPoint(0, maxExp);
			UpdateView();
		}
		else
		{
			if(onAnimFinished != null)
				onAnimFinished();
		}
	}

	public UILabel GetPoint()
	{
		return vipProgress.GetPoint();
	}

	public void SetDirty()
	{
		updateNow = true;
	}

	public void UpdateAfterSeconds(float seconds)
	{
		Invoke("SetDirty", seconds);
	}
}

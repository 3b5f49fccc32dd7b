/*
 * Plays the result screen after a won contest battle as a chain of coroutines and callbacks. After
 * the blurred background is fetched, the plate animates and the contest level container opens. A
 * click on the container leads to quest notices and then to the reward summary: the configured win
 * experience, the black diamond gain and finally the reward button. Clicking that button flies the
 * experience icon to LevelTitle, then optionally shows the level-up panel, then flies in the black
 * diamond gain, shows achievement notices, and at last enables the background click. The black
 * diamond gain is the current balance minus the pre-battle balance, recomputed wherever it is
 * needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ContestVictoryPanel : MonoBehaviour
{
    /// <summary>
    /// Only read in AddClickBackgroundFunc at the end of the chain; if it is null there, no
    /// background handler is added.
    /// </summary>
    [HideInInspector] public EventDelegate.Callback onClickBackground;
    
    /// <summary>
    /// These clips are passed to UIFlyTo.Begin for the experience flight and the black diamond
    /// flight.
    /// </summary>
    public AudioClip audioExpExplode;
    public AudioClip audioExpGain;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;

	void Awake ()
	{
		// The reward button is the only way into the experience animation, so the chain waits at
		// the reward summary until it is clicked.
		GameObject button = transform.FindChild("ButtonGetReward").gameObject;
		UIEventListener.Get(button).onClick = OnButtonGetRewardClick;
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		levelTitle.initialLevel = PlayerData.BeforeBattleLevel;
		levelTitle.initialExp = PlayerData.BeforeBattleExp;
	}

    public static ContestVictoryPanel Create ()
    {
		ContestVictoryPanel panel = FindObjectOfType<ContestVictoryPanel>();
        if (panel == null) {
			UIRoot root = NGUIHelper.GetTopRoot();
			GameObject panelPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/ContestVictoryPanel");
			GameObject panelObj = NGUITools.AddChild(root.gameObject, panelPrefab);
			panel = panelObj.GetComponent<ContestVictoryPanel>();
        }
		// Runs for both reused and newly created panels, so every Create call sets
		// updateFromServer to false.
		panel.GetComponentInChildren<LevelTitle>().updateFromServer = false;
        return panel;
	}
    
    public void Show ()
    {
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        background.onBluredBgFetched = OnShow;
    }
    
    void OnShow ()
    {
        StartCoroutine(PlayVictoryAnim());
    }
    
    IEnumerator PlayVictoryAnim ()
    {
        GameObject plate = transform.FindChild("VictoryPlate").gameObject;
        plate.animation.Play("VictoryPlateShow");
        yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);
        
        float moveupTime = 0.3f;
        NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL);
        NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
        // The extra 1.0 s makes the pause 1.3 s after the plate clip before the contest level
        // container opens.
        yield return new WaitForSeconds(moveupTime + 1.0f);
        
        // 显示竞技场等级信息
        BattleContestLevelContainer contestLevelContainer = BattleContestLevelContainer.Instance;
        contestLevelContainer.Init();
        UIBluredBackground bluredBg = contestLevelContainer.GetComponent<UIBluredBackground>();
        EventDelegate ed = new EventDelegate(ShowQuestProcess);
        ed.oneShot = true;
        EventDelegate.Add(bluredBg.click, ed);
	}

    void ShowQuestProcess ()
    {
        StartCoroutine(OnShowQuestProcess());
    }

    IEnumerator OnShowQuestProcess ()
    {
        var process = false;
        var isShowquest = false;
        // Quest notices appear only when this check returns false. Each updated routine is shown
        // and its IsUpdated is cleared, so it is not shown again, with the notices 0.5 s apart.
        isShowquest = BootcampMgr.Instance.CheckBlockById(10023, false);
        if (!isShowquest)
        {
            foreach (Routine routine in RoutineMgr.Instance.Data.Values)
            {
                if (routine.IsUpdated)
                {
                    QuestProcessPanel panel = QuestProcessPanel.Instance;
                    panel.ShowNotice(routine);
                    routine.IsUpdated = false;
                    process = true;
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
        
        // The extra 1.5 s applies only if at least one notice was shown; for example, two notices
        // give 0.5 + 0.5 + 1.5 = 2.5 s before the rewards.
        if (process)
        {
            yield return new WaitForSeconds(1.5f);
        }

        ShowReward();
    }
    
    void ShowReward ()
    {
        StartCoroutine(OnShowReward());
    }
    
    IEnumerator OnShowReward ()
    {
        // The reward row is looked up by the contest level before the battle, not the current one.
        GameConfig.ContestData contestData = GameConfig.Prop.propContest.Get(PlayerData.BeforeBattleContestLevel);
        GameObject title = transform.FindChild("Reward/Title").gameObject;
        GameObject exp = transform.FindChild("Reward/Exp").gameObject;
        GameObject blackDiamond = transform.Find("Reward/BlackDiamond").gameObject;
        GameObject rewardButton = transform.FindChild("ButtonGetReward").gameObject;
        
        NGUITools.AddMissingComponent<TweenColorAnim>(title).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
        yield return new WaitForSeconds(0.5f);
        // The label shows the configured WinExp, not a difference between player values.
        exp.GetComponentInChildren<UILabel>().text = contestData.WinExp.ToString();
        NGUITools.AddMissingComponent<TweenColorAnim>(exp).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
        yield return new WaitForSeconds(0.5f);
        
        // Title1 and the black diamond row fade in only when the balance rose; a zero or negative
        // difference skips them.
        int diffBlackDiamond = PlayerData.BlackDiamond - PlayerData.BeforeBattleBlackDiamond;
        if (diffBlackDiamond > 0) {
            title = transform.FindChild("Reward/Title1").gameObject;
            NGUITools.AddMissingComponent<TweenColorAnim>(title).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
            yield return new WaitForSeconds(0.5f);
            blackDiamond.GetComponentInChildren<UILabel>().text = diffBlackDiamond.ToString();
            NGUITools.AddMissingComponent<TweenColorAnim>(blackDiamond).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
            yield return new WaitForSeconds(0.5f);
        }
        
        // The 1 s fade of the button ends this coroutine; the rest of the chain waits for
        // OnButtonGetRewardClick.
        NGUITools.AddMissingComponent<TweenColorAnim>(rewardButton).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
    }
    
    void AddClickBackgroundFunc ()
    {
        if (onClickBackground != null) {
            EventDelegate ed = new EventDelegate(onClickBackground);
            ed.oneShot = true;
            gameObject.GetComponent<UIBluredBackground>().click.Add(ed);
        }
        
        GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
        clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
        clickToContinue.GetComponent<TweenScale>().PlayForward();
    }
    
    void OnButtonGetRewardClick (GameObject button)
    {
        // The button is disabled and faded out at once, so further clicks cannot start a second
        // experience animation.
        NGUIHelper.EnableButtonClick(button, false);
        NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1, 0, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
        IncreaseExpAnim();
    }
    
    void IncreaseExpAnim ()
    {
        StartCoroutine(PlayIncreaseExpAnim());
    }

	IEnumerator PlayIncreaseExpAnim ()
	{
		yield return new WaitForSeconds(0.3f);
		
		// Same lookup as in OnShowReward, so the flown amount matches the label shown there.
		GameConfig.ContestData contestData = GameConfig.Prop.propContest.Get(PlayerData.BeforeBattleContestLevel);
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		bool levelUp = PlayerData.Level > PlayerData.BeforeBattleLevel;
		// 等级不超过20时显示等级
		if (levelUp && PlayerData.Level <= 20) {
			levelTitle.onAnimFinished = ShowLevelUpPanel;
		}
		else {
			levelTitle.onAnimFinished = ShowBlackDiamondReward;
		}
		// 显示积分动画
		NGUITools.AddMissingComponent<TweenColorAnim>(levelTitle.gameObject).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		GameObject expSprite = transform.FindChild("Reward/Exp/Sprite").gameObject;
		// UIFlyTo is read from expSprite after Begin and polled once per frame until animFinished,
		// so SetDirty waits for the flight to land.
		UIFlyTo.Begin(expSprite, levelTitle.gameObject, "Prefabs/UI/Battle/BattleResultExp", contestData.WinExp, audioExpExplode, audioExpGain);

		UIFlyTo flyTo = expSprite.GetComponent<UIFlyTo>();
		while (!flyTo.animFinished) {
			yield return null;
		}
		transform.GetComponentInChildren<LevelTitle>().SetDirty();
	}

    void ShowLevelUpPanel ()
    {
        LevelUpPanel panel = LevelUpPanel.Create();
        panel.Show();
		panel.onDestory = ShowBlackDiamondReward;
    }
    
    void ShowBlackDiamondReward ()
    {
		// Computed again here from PlayerData; for example, 120 now and 100 before gives 20, which
		// is animated, while 0 goes straight to the achievements.
		int diffBlackDiamond = PlayerData.BlackDiamond - PlayerData.BeforeBattleBlackDiamond;
		if (diffBlackDiamond > 0) {
			StartCoroutine(OnShowBlackDiamondReward(diffBlackDiamond));
		}
		else {
			ShowAchievementProcess();
		}
	}
	
	IEnumerator OnShowBlackDiamondReward (int diff)
	{
        OwnBlackDiamond ownBlackDiamond = transform.FindChild("Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
		// The label first shows the pre-reward amount, 100 in that example, while
		// UpdateAfterSeconds is scheduled 0.8 s into the flight.
		ownBlackDiamond.GetComponentInChildren<UILabel>().text = (PlayerData.BlackDiamond - diff).ToString();
		NGUITools.AddMissingComponent<TweenColorAnim>(ownBlackDiamond.gameObject).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));

		GameObject blackDiamondSprite = transform.FindChild("Reward/BlackDiamond/Sprite").gameObject;
		UIFlyTo.Begin(blackDiamondSprite, ownBlackDiamond.GetIcon().gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", diff, audioCoinExplode, audioCoinGain);
		
		ownBlackDiamond.UpdateAfterSeconds(0.8f);
		// A fixed 1.2 s wait is used here rather than polling UIFlyTo as the experience flight
		// does.
		yield return new WaitForSeconds(1.2f);
		ShowAchievementProcess();
	}
	
	void ShowAchievementProcess ()
	{
		StartCoroutine(OnShowAchievementProcess());
	}
	
	IEnumerator OnShowAchievementProcess ()
	{
		int i = 0;
		// This list is shared on Battle and cleared after display; ids with no Achievement are
		// skipped without a delay.
		var list = Battle.Instance.FinishAchievementList;
		while (i < list.Count)
		{
			int achievementId = list[i];
			Achievement achievement = AchievementMgr.Instance.GetItemById(achievementId);
			if (achievement != null)
			{
				AchievementProcessPanel panel = AchievementProcessPanel.Instance;
				panel.ShowNotice(achievement);
				yield return new WaitForSeconds(0.5f);
			}
			i++;
		}
		list.Clear();
		// Runs last, so the background click and the prompt appear only after all notices.
		AddClickBackgroundFunc();
	}
}

/*
 * Plays the defeat screen for both PvE and PvP battles. ShowPVEDefeatPanel or ShowPVPDefeatPanel
 * records the battle type and hooks showDefeatPanel to the blurred background. After the plate and
 * label animate, playDefeatAnim branches on that type. In PvP it opens the coin reward panel,
 * whose finish leads to the experience fade-in and possibly the level-up panel. In PvE it shows
 * the fail tip and goes straight to the achievements. Both branches end in addClickBackgroundFunc.
 * The PvE path also adds to the per-stage defeat count in PlayerData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefeatPanel : MonoBehaviour
{
    [HideInInspector] public EventDelegate.Callback onClickBackground;

    enum BattleType
    {
        PVP,
        PVE
    }

    /// <summary>
    /// Starts as PVE, is set by the two Show methods and is read only in playDefeatAnim.
    /// </summary>
    BattleType mBattleType = BattleType.PVE;
    
    public static DefeatPanel Create ()
    {
        DefeatPanel panel = FindObjectOfType<DefeatPanel>();
        if (panel == null) {
            UIRoot root = NGUIHelper.GetTopRoot();
            GameObject panelPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/DefeatPanel");
            GameObject panelObj = NGUITools.AddChild(root.gameObject, panelPrefab);
			panelObj.transform.localScale = Vector3.one;
            panel = panelObj.GetComponent<DefeatPanel>();
        }
        return panel;
    }
    
    public void ShowPVEDefeatPanel ()
    {
		// The background callback is assigned before the IsPVE check, so the animation still runs
		// when the battle is not PvE; only the stage statistics are skipped.
		mBattleType = BattleType.PVE;
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        background.onBluredBgFetched = showDefeatPanel;
		
		if (!Battle.Instance.IsPVE) {
			return;
		}
        
		BattleStageCountData data = PlayerData.GetBattleStageCount(Battle.Instance.FieldId);
        // A missing record is created with 1 defeat and 0 victories; an existing one gets its
        // DefeatCount incremented; SetBattleStageCount stores either one.
        if (data == null) {
            data = new BattleStageCountData();
            data.StageID = Battle.Instance.FieldId;
            data.DefeatCount = 1;
            data.VictoryCount = 0;
        }
        else {
            data.DefeatCount++;
        }
        PlayerData.SetBattleStageCount(data);
    }
    
    void initLevelData ()
    {
        // Only the PvP path calls this, so on the PvE path LevelTitle is not seeded with
        // pre-battle values.
        LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
        levelTitle.initialLevel = PlayerData.BeforeBattleLevel;
        levelTitle.initialExp = PlayerData.BeforeBattleExp;
    }
    
    void showDefeatPanel ()
    {
        StartCoroutine(playDefeatAnim());
    }
    
    IEnumerator playDefeatAnim ()
    {
        GameObject plate = transform.FindChild("DefeatPlate").gameObject;
        GameObject label = transform.FindChild("DefeatLabel").gameObject;
        
        plate.animation.Play("DefeatPlateShow");
        yield return new WaitForSeconds(plate.animation.GetClip("DefeatPlateShow").length);
        
        float moveupTime = 0.3f;
        NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL);
        NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
        yield return new WaitForSeconds(moveupTime);
        
        NGUIHelper.SetAlpha(label, 1.0f);
        label.GetComponent<TweenColorOneByOne>().Play();
        yield return new WaitForSeconds(2);

        // In PvP the coroutine ends here and the chain resumes from the money panel's finish
        // callback; in PvE the fail tip shows and the achievements follow 1 s later, with no
        // experience animation.
        if (mBattleType == BattleType.PVP) {
			ShowMoneyReward();
		}
		else {
			ShowFailTip();
			yield return new WaitForSeconds(1);
			ShowAchievementProcess();
		}
	}
    
    void ShowMoneyReward ()
    {
        var battle = Battle.Instance;
        GameConfig.MatchData match = GameConfig.Prop.propMatch.Get(battle.FieldId);
        var ownInfo = battle.ownInfo;
		var oppInfo = battle.oppInfo;
		// Victory is taken as result > 0 and passed on as it stands.
		bool isVictory = battle.result > 0;
		
		var moneyPanel = BattleGambleCoinReward.Instance;
		// The coin amount comes from the match config row for this FieldId.
		moneyPanel.UpdateView(match.Reward.Coin, ownInfo.PhotoPath, ownInfo.Name, oppInfo.PhotoPath, oppInfo.Name, isVictory);
		
		// increaseExpAnim runs when the money panel fires its finish callback.
		moneyPanel.AddFinishFunc(new EventDelegate(increaseExpAnim));
    }
    
    void addClickBackgroundFunc ()
    { 
        if (onClickBackground != null) {
            EventDelegate ed = new EventDelegate(onClickBackground);
            ed.oneShot = true;
            gameObject.GetComponent<UIBluredBackground>().click.Add(ed);
        }
        
        GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
        clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		clickToContinue.GetComponent<TweenScale>().PlayForward();
		
		// ShowFailTip only activates the container if it is inactive, so on the PvE path, where it
		// was already shown, this second call changes nothing.
		ShowFailTip();
	}
	
    public void ShowPVPDefeatPanel ()
    {
        mBattleType = BattleType.PVP;
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        background.onBluredBgFetched = showDefeatPanel;
        initLevelData();
    }
    
    void increaseExpAnim ()
    {
        StartCoroutine(playIncreaseExpAnim());
    }

	IEnumerator playIncreaseExpAnim ()
	{
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		// The level-up panel is shown only if the level rose and the new level is at most 20;
		// otherwise the chain goes straight to the achievements.
		bool levelUp = PlayerData.Level > PlayerData.BeforeBattleLevel;
		// 等级不超过20时显示等级
		if (levelUp && PlayerData.Level <= 20) {
			levelTitle.onAnimFinished = showLevelUpPanel;
		}
		else {
			levelTitle.onAnimFinished = ShowAchievementProcess;
		}
		// 渐显等级经验
		NGUITools.AddMissingComponent<TweenColorAnim>(levelTitle.gameObject).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(0.5f);
		transform.GetComponentInChildren<LevelTitle>().SetDirty();
	}
	
	void showLevelUpPanel ()
	{
		LevelUpPanel panel = LevelUpPanel.Create();
        panel.Show();
		panel.onDestory = ShowAchievementProcess;
	}
	
	void ShowFailTip ()
	{
		GameObject go = transform.Find("FailTipContainer").gameObject;
		if (!go.activeSelf) {
			go.SetActive(true);
		}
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
		addClickBackgroundFunc();
	}
}

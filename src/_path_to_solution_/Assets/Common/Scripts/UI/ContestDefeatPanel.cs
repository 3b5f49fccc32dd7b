/*
 * Plays the result screen after a lost contest battle as a chain of coroutines and callbacks. Show
 * waits for the blurred background to be fetched before playDefeatAnim animates the plate and
 * label and opens the contest level container. A click on that container's background starts the
 * experience fade-in. When LevelTitle's animation finishes, the chain goes through the level-up
 * panel or straight to the achievement notices. Only after those does this panel's background take
 * the click passed in through onClickBackground.
 */
using UnityEngine;
using System.Collections;

public class ContestDefeatPanel : MonoBehaviour {

	/// <summary>
	/// Only read in AddClickBackgroundFunc, at the end of the chain, so it can be set any time
	/// before then; if it is still null, no handler is added.
	/// </summary>
	[HideInInspector] public EventDelegate.Callback onClickBackground;

	public AudioClip audioExpExplode;
	public AudioClip audioExpGain;

	/// <summary>
	/// Reuses a ContestDefeatPanel already in the scene; otherwise it instantiates the prefab under
	/// the top UI root and returns the component on the new object.
	/// </summary>
	public static ContestDefeatPanel Create () {
		ContestDefeatPanel panel = FindObjectOfType<ContestDefeatPanel>();
		if (panel == null) {
			UIRoot root = NGUIHelper.GetTopRoot();
			GameObject panelPrefab = Resources.Load<GameObject>("Prefabs/UI/Battle/ContestDefeatPanel");
			GameObject panelObj = NGUITools.AddChild(root.gameObject, panelPrefab);
			panel = panelObj.GetComponent<ContestDefeatPanel>();
		}
		return panel;
	}

	void Awake ()
	{
		// Seeds LevelTitle with the pre-battle level and experience, so its later animation starts
		// from the old values rather than the current ones.
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		levelTitle.initialLevel = PlayerData.BeforeBattleLevel;
		levelTitle.initialExp = PlayerData.BeforeBattleExp;
	}

	public void Show ()
	{
		UIBluredBackground background = GetComponent<UIBluredBackground>();
		// The callback is assigned, not added, so calling Show again replaces it; nothing animates
		// until the background invokes it.
		background.onBluredBgFetched = OnShow;
	}

	void OnShow ()
	{
		StartCoroutine(playDefeatAnim());
	}

	IEnumerator playDefeatAnim ()
	{
		GameObject plate = transform.FindChild("DefeatPlate").gameObject;
		GameObject label = transform.FindChild("DefeatLabel").gameObject;
		
		plate.animation.Play("DefeatPlateShow");
		// Waits the whole clip length so the move-up tweens start from the clip's final pose.
		yield return new WaitForSeconds(plate.animation.GetClip("DefeatPlateShow").length);
		
		float moveupTime = 0.3f;
		// Both tweens last moveupTime: over 0.3 s the plate moves from its local origin up 200
		// units and shrinks to 0.8 of its size.
		NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero, new Vector3(0, 200, 0), moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), TweenPosAnim.Space.LOCAL);
		NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 0.8f * Vector3.one, moveupTime, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		yield return new WaitForSeconds(moveupTime);

		NGUIHelper.SetAlpha(label, 1.0f);
		label.GetComponent<TweenColorOneByOne>().Play();
		yield return new WaitForSeconds(3);
		
		// 显示竞技场等级信息
		BattleContestLevelContainer contestLevelContainer = BattleContestLevelContainer.Instance;
		contestLevelContainer.Init();
		UIBluredBackground bluredBg = contestLevelContainer.GetComponent<UIBluredBackground>();
		EventDelegate ed = new EventDelegate(IncreaseExpAnim);
		// oneShot removes the handler after the first click, so repeated clicks cannot start the
		// experience animation twice.
		ed.oneShot = true;
		EventDelegate.Add(bluredBg.click, ed);
	}
	
	void IncreaseExpAnim ()
	{
		StartCoroutine(PlayIncreaseExpAnim());
	}

	IEnumerator PlayIncreaseExpAnim ()
	{
		yield return new WaitForSeconds(0.3f);

		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		// The level-up panel is used only when the level rose and the new level is at most 20; for
		// example, 19 to 21 skips it and goes straight to the achievements.
		bool levelUp = PlayerData.Level > PlayerData.BeforeBattleLevel;
		// 等级不超过20时显示等级
		if (levelUp && PlayerData.Level <= 20) {
			levelTitle.onAnimFinished = ShowLevelUpPanel;
		}
		else {
			levelTitle.onAnimFinished = ShowAchievementProcess;
		}
		// 渐显等级经验
		NGUITools.AddMissingComponent<TweenColorAnim>(levelTitle.gameObject).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(0.5f);
		// Called after the 0.5 s fade-in; the onAnimFinished callback chosen above is what carries
		// the chain on from LevelTitle.
		transform.GetComponentInChildren<LevelTitle>().SetDirty();
	}

	void ShowLevelUpPanel ()
	{
		LevelUpPanel panel = LevelUpPanel.Create();
		panel.Show();
		// The callback is set after Show, and the achievement notices follow when the level-up
		// panel fires onDestory.
		panel.onDestory = ShowAchievementProcess;
	}

	void AddClickBackgroundFunc ()
	{
		ShowFailTip();
		if (onClickBackground != null) {
			EventDelegate ed = new EventDelegate(onClickBackground);
			ed.oneShot = true;
			gameObject.GetComponent<UIBluredBackground>().click.Add(ed);
		}
		
		GameObject clickToContinue = transform.FindChild("ClickToContinue").gameObject;
		clickToContinue.AddComponent<TweenColorAnim>().PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		clickToContinue.GetComponent<TweenScale>().PlayForward();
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
		// This list lives on Battle and is cleared after display so later panels do not repeat it.
		// Ids with no Achievement are skipped with no delay; for example, three ids with one
		// unknown take 1.0 s.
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
		// Runs last, so the background click and the click-to-continue prompt only appear once
		// every notice has been shown.
		AddClickBackgroundFunc();
	}
}

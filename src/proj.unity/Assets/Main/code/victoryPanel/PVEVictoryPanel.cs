/*
 * Plays the PVE victory panel and walks the player through claiming stage rewards. Show picks the
 * reward set (Reward for the target level, Reward2 otherwise), seeds the level title with
 * pre-battle level and exp, and arms a callback so the animation starts only once the blurred
 * background is ready. The animation lifts the plate, lights elite stars, then fades in coin, exp,
 * an optional skill point or fragment, and the reward button. Pressing the button flies coins to
 * the owned counter and exp to the level title. The title's finish callback then leads through an
 * optional level-up panel and the achievement notices to the click-to-continue prompt that arms
 * onClickBackground.
 */
using System.Collections;
using UnityEngine;

public class PVEVictoryPanel : MonoBehaviour
{
    [HideInInspector]
    public EventDelegate.Callback onClickBackground = null;

	/// <summary>
	/// Set in Show; ids above 1000 enable the elite stars and the portrait hint.
	/// </summary>
	private int mStageId;
	/// <summary>
	/// Chosen in Show and read by every later animation step, so Show must run before the
	/// background callback fires.
	/// </summary>
	private GameConfig.StageDataReward mRewardData;
	
	public AudioClip audioCoinExplode;
	public AudioClip audioCoinGain;
	public AudioClip audioExpExplode;
	public AudioClip audioExpGain;
	
	#region life cycle
	
	void Awake ()
	{
		GameObject button = transform.FindChild("ButtonGetReward").gameObject;
		UIEventListener.Get(button).onClick = onButtonGetRewardClick;
	}
	
	public static PVEVictoryPanel Create(int stageId)
	{
		PVEVictoryPanel panel = GameObject.FindObjectOfType<PVEVictoryPanel>();
		if(panel == null){
			UIRoot root = NGUIHelper.GetTopRoot();
			GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Battle/PVEVictoryPanel");
			GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
			obj.transform.localScale = Vector3.one;
			panel = obj.GetComponent<PVEVictoryPanel>();
		}
		
		return panel;
	}
	
	#endregion
	
	#region function	
	
	public void Show(int stageId, bool isTargetLevel)
	{
        UIBluredBackground background = GetComponent<UIBluredBackground>();
        background.onBluredBgFetched = new UIBluredBackground.OnBluredBgFetched(show);
		
		mStageId = stageId;
		GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(mStageId);
		// isTargetLevel chooses between the stage's two reward tables.
		if(isTargetLevel){
			mRewardData = stageData.Reward;
		}
		else{
			mRewardData = stageData.Reward2;
		}
		
		// Must run before the exp flight so LevelTitle starts from the pre-battle values.
		initLevelData();
	}
	
	void show()
	{		
        StartCoroutine(playVictoryAnim());
	}
	
	IEnumerator playVictoryAnim()
	{
		GameObject plate = transform.FindChild("VictoryPlate").gameObject;
		plate.animation.Play("VictoryPlateShow");
		yield return new WaitForSeconds(plate.animation.GetClip("VictoryPlateShow").length);
		
		const float moveupTime = 0.3f;
		NGUITools.AddMissingComponent<TweenPosAnim>(plate).Play(Vector3.zero,
		                                                        new Vector3(0, 200, 0), 
		                                                        moveupTime, 
		                                                        GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR),
		                                                        TweenPosAnim.Space.LOCAL);
		
		NGUITools.AddMissingComponent<TweenScaleAnim>(plate).Play(Vector3.one, 
		                                                         0.8f*Vector3.one,
		                                                         moveupTime, 
		                                                         GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR) 
			                                                 );
		yield return new WaitForSeconds(moveupTime);	

		// Stars appear only for stage ids above 1000 with at least one elite star; with eliteStar
		// 2, children "1" and "2" get the lit sprite 0.3s apart, and "3" keeps its prefab sprite.
		if(mStageId > 1000 && Battle.Instance.eliteStar > 0)
		{
			// show stars
			GameObject stars = transform.Find("Star").gameObject;
			NGUITools.AddMissingComponent<TweenColorAnim>(stars).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.2f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.2f);
			
			for(int i = 1; i <= 3; i ++){
				if(i <= Battle.Instance.eliteStar){
					UISprite star = stars.transform.Find(i.ToString()).GetComponent<UISprite>();
					star.spriteName = "star";
					NGUITools.AddMissingComponent<TweenScaleAnim>(star.gameObject).Play(Vector3.one,
					                                                                    Vector3.one*3,
					                                                                    0.3f, 
					                                                                    GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN_FALL));
					yield return new WaitForSeconds(0.3f);	
				}
			}
		}

		GameObject title = transform.FindChild("Reward/Title").gameObject;
		GameObject coin = transform.FindChild("Reward/Coin").gameObject;
		GameObject exp = transform.FindChild("Reward/Exp").gameObject;
		GameObject rewardButton = transform.FindChild("ButtonGetReward").gameObject;
		
		NGUITools.AddMissingComponent<TweenColorAnim>(title).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(0.5f);	

		// Coin and exp slots are placed explicitly at fixed local positions before fading in.
		coin.transform.localPosition = new Vector3(120f, 45f, 0f);
		coin.GetComponentInChildren<UILabel>().text = mRewardData.Coin.ToString();
		NGUITools.AddMissingComponent<TweenColorAnim>(coin).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(0.5f);	

		exp.transform.localPosition = new Vector3(120f, -20f, 0f);
		exp.GetComponentInChildren<UILabel>().text = mRewardData.Exp.ToString();
		NGUITools.AddMissingComponent<TweenColorAnim>(exp).Play(new Color(1,1,1,0), new Color(1,1,1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(0.5f);	

		// A skill point reward takes priority; the fragment line is shown only when there is no
		// skill point.
		if(mRewardData.SkillPoint > 0){
			GameObject skillPoint = transform.FindChild("Reward/Skillpoint").gameObject;
			skillPoint.GetComponentInChildren<UILabel>().text = mRewardData.SkillPoint.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(skillPoint).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1,1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);	
		}else if (mRewardData.Fragment > 0){
			GameObject fragment = transform.FindChild("Reward/Fragment").gameObject;
			fragment.GetComponentInChildren<UILabel>().text = mRewardData.Fragment.ToString();
			NGUITools.AddMissingComponent<TweenColorAnim>(fragment).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 0.5f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
			yield return new WaitForSeconds(0.5f);	
		}
		
        
		// The button fades in without a wait, so it can be pressed while the portrait hint below
		// is showing.
		NGUITools.AddMissingComponent<TweenColorAnim>(rewardButton).Play(new Color(1,1,1,0), new Color(1,1,1,1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));


        // Stage ids above 1000 with a portrait reward show a hint built from text entry 14014 with
        // the stage name and portrait name.
        if (mStageId > 1000 && mRewardData.Photo > 0)
        {
            GameConfig.StageData stageData = GameConfig.Prop.propStage.Get(mStageId);
            GameConfig.PortraitData portraitData = GameConfig.Prop.propPortrait.Get(mRewardData.Photo);

            HintContainer.Create(GameConfig.Prop.GetText(14014, stageData.Name, portraitData.Name));
        }
        
	}
	
	void initLevelData()
	{
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		// Starting the title from pre-battle values lets it animate up to the current level and
		// exp later.
		levelTitle.initialLevel = PlayerData.BeforeBattleLevel;
		levelTitle.initialExp = PlayerData.BeforeBattleExp;
	}
	
	void addClickBackgroundFunc()
	{
		if(onClickBackground != null){
			EventDelegate evenFun = new EventDelegate(onClickBackground);
			evenFun.oneShot = true;
			gameObject.GetComponent<UIBluredBackground>().click.Add(evenFun);
		}
		
		GameObject clickBackToContinue = transform.FindChild("ClickToContinue").gameObject;

		TweenColorAnim tweenColorAnim = clickBackToContinue.AddComponent<TweenColorAnim>();
		tweenColorAnim.PlayAlphaOnly(0, 1, 0.5f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR), null);
		
		TweenScale scale = clickBackToContinue.GetComponent<TweenScale>();
		scale.PlayForward();
	}
	
	private void executeClickBackgroundFuncDelay()
	{
		Invoke("executeClickBackgroundFunc", 0.5f);
	}
	
	private void executeClickBackgroundFunc()
	{
		if(onClickBackground != null)
		{
			onClickBackground();
		}
	}
	
	private void onButtonGetRewardClick(GameObject button)
	{
		NGUIHelper.EnableButtonClick(button, false);
		NGUITools.AddMissingComponent<TweenColorAnim>(button).PlayAlphaOnly(1, 0, 0.3f, GCurve.GetCurve(GCurve.CurveType.DEFAULT_LINEAR));
		
		StartCoroutine(playGetRewardAnim());
	}	
	
	IEnumerator playGetRewardAnim()
	{
		// The 0.8s wait lets the coin flight land before the exp step begins.
		if(mRewardData.Coin > 0)
		{
			playFlyCoinAnim();
			yield return new WaitForSeconds(0.8f);
		}
		if(mRewardData.Exp > 0)
		{
			// With exp, the prompt is reached later through the title's onAnimFinished chain; with
			// no exp it is armed at once.
			StartCoroutine(playIncreaseExpAnim());
		}
        else
        {
            addClickBackgroundFunc();
        }
		yield return null;
	}
	
	void playFlyCoinAnim()
	{
		GameObject ownCoin = transform.FindChild("Own_Coin").gameObject;
		// Shows the pre-reward balance, for example 500 - 120 = 380, which increaseCoinNum later
		// counts back up to 500.
		ownCoin.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - mRewardData.Coin).ToString();
		NGUITools.AddMissingComponent<TweenColorAnim>(ownCoin).Play(new Color(1,1,1,0), new Color(1,1,1,1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		
		UIFlyTo.Begin(transform.FindChild("Reward/Coin/Sprite").gameObject, ownCoin.transform.FindChild("Icon").gameObject, "Prefabs/UI/Battle/BattleResultCoin", mRewardData.Coin, audioCoinExplode, audioCoinGain);
		
		NGUITools.AddMissingComponent<SpriteAnim>(transform.FindChild("Reward/Coin/ExplodeSfx").gameObject).PlayOnce(30);
		
		// Invoke looks the method up by name, so renaming increaseCoinNum would silently stop the
		// count-up.
		Invoke("increaseCoinNum", 0.8f);
	}
	
	void increaseCoinNum()
	{
		GameObject ownCoinNum = transform.FindChild("Own_Coin/Number").gameObject;
		LabelNumValueChange numValueComponent = NGUITools.AddMissingComponent<LabelNumValueChange>(ownCoinNum);
		numValueComponent.ChangeValueFromTo(PlayerData.Coin - mRewardData.Coin, PlayerData.Coin, 1);
		
		GameObject increaseSfx = transform.FindChild("Own_Coin/IncreaseSfx").gameObject;
		increaseSfx.transform.GetComponent<UISprite>().enabled = true;
		NGUITools.AddMissingComponent<SpriteAnim>(increaseSfx).PlayLoop(30, 1f);
	}
	
	IEnumerator playIncreaseExpAnim()
	{		
		LevelTitle levelTitle = transform.GetComponentInChildren<LevelTitle>();
		// A level-up panel appears first only when the level rose and the new level is 20 or
		// below; from 9 to 10 shows it, from 20 to 21 skips straight to achievements.
		bool levelUp = PlayerData.Level > PlayerData.BeforeBattleLevel ? true:false;
		if(levelUp && PlayerData.Level <= 20)
		{
			levelTitle.onAnimFinished = showLevelUpPanel;
		}
		else
		{
            levelTitle.onAnimFinished = ShowAchievementProcess;
		}

		NGUITools.AddMissingComponent<TweenColorAnim>(levelTitle.gameObject).Play(new Color(1,1,1,0), new Color(1,1,1,1), 1f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		yield return new WaitForSeconds(1f);
		
		// fly
		GameObject expSprite = transform.FindChild("Reward/Exp/Sprite").gameObject;
		UIFlyTo.Begin(expSprite, levelTitle.gameObject, "Prefabs/UI/Battle/BattleResultExp", mRewardData.Exp, audioExpExplode, audioExpGain);
		yield return new WaitForSeconds(0.8f);
		// SetDirty is called once the exp flight has had 0.8s; the onAnimFinished assigned above
		// is what continues the chain after the title finishes.
		transform.GetComponentInChildren<LevelTitle>().SetDirty();
	}
	
	private void showLevelUpPanel()
	{
		LevelUpPanel upPanel = LevelUpPanel.Create();
		upPanel.Show();
		// The level-up panel's destroy callback resumes the chain with the achievement notices.
		upPanel.onDestory = ShowAchievementProcess;
	}
	
    private void ShowAchievementProcess()
    {
        StartCoroutine(OnShowAchievementProcess());
    }

    private IEnumerator OnShowAchievementProcess()
    {
        int i = 0;
        var list = Battle.Instance.FinishAchievementList;
        // Notices appear 0.5s apart, and ids with no achievement are skipped without delay; the
        // list is cleared afterwards so a later call does not repeat them, and the prompt is armed
        // last.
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
            i ++;
        }
        list.Clear();
        addClickBackgroundFunc();
    }
	
	#endregion
}

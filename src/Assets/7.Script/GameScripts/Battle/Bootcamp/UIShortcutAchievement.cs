/*
 * Shows one achievement as a list row, with a title, a description, reward icons and a progress
 * bar, all read from the achievement manager by the id given to Init. IsValid drops the row once
 * its achievement is missing or fails CheckCondition. ProcUpdateView restyles the row and tags it
 * when a reward can be claimed. GetReward runs a coroutine that flies each shown reward type in
 * turn to its counter or button on screen. During each flight the target is reparented under the
 * list container; its old parent is kept in transTmp and restored before the next reward starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShortcutAchievement : UIShortcut {
	
	UISprite spriteBg;
	UILabel labelTitle;
	UILabel labelContent;
	UISprite spriteHighlight;
	UISprite spriteFinished;
	UIGrid rewardGrid;
	UISprite rewardPhoto;
	MoneyReward rewardMoney;
	RewardProp rewardProp;
	MoneyReward rewardSkillPoint;
	MoneyReward BlackDiamondReward;
	
	ProgressRoll progress;
	UISlider progressBg;

	/// <summary>
	/// Holds the original parent of whichever on-screen target is currently reparented. It holds
	/// only one at a time, so the reward steps must run one after another.
	/// </summary>
	Transform transTmp;
	
	private int mId;
	
	/// <summary>
	/// Seconds a press must be held before ShowTips runs.
	/// </summary>
	public float tipsHold = 0.5f;
	/// <summary>
	/// Seconds an item tooltip stays before Hide is invoked on it.
	/// </summary>
	public float tipsStay = 3;
	/// <summary>
	/// Pause after each reward flight; card, bag and skill point flights wait twice this long.
	/// </summary>
	public float rewardInterval = 0.8f;
	
	/// <summary>
	/// Searches every registered container of the achievement kind and returns the first row with
	/// this id, or null if none matches.
	/// </summary>
	public static UIShortcutAchievement GetItemById(int id)
	{
		foreach(UIShortcutContainer container in containerList)
		{
			if(container is UIShortcutContainerAchievement)
			{
				UIShortcutAchievement item = ((UIShortcutContainerAchievement)container).GetShortcutById(id);
				if(item != null)
				{
					return item;
				}
			}
		}
		return null;
	}
	
	void Start()
	{
		// The bag icon and the small card under the prop reward both open the same tips.
		UIEventListener.Get(rewardProp.ExtendBag.gameObject).onClick = OnClickRewardProp;
		UIEventListener.Get(rewardProp.CardSmall.gameObject).onClick = OnClickRewardProp;
	}
	
	void Update()
	{
		
	}
	
	public int Id
	{
		get
		{
			return mId;
		}
	}
	
	void ShowTips()
	{
		// Tips exist only for item or card rewards, which are shown through rewardProp.
		if(!NGUITools.GetActive(rewardProp))
		{
			return;
		}

		var achievement = AchievementMgr.Instance.GetItemById(mId);
		if(achievement == null)
		{
			return;
		}
		var config = achievement.Config.Reward;
		// An item reward takes precedence over a card reward. An item shows a tooltip anchored on
		// the bag icon, and a card opens the shared card popup.
		if(config.ItemID > 0)
		{
			var propConfig = GameConfig.Prop.propItem.Get(config.ItemID);
			var tipsWidget = rewardProp.ExtendBag;
			var tips = Tips.Create(tipsWidget, propConfig.Comments, propConfig.Name);
			tips.Invoke("Hide",tipsStay);
		}
		else if(config.CardID > 0)
		{
			var cardDisplay = CardDisplay.Instance;
			cardDisplay.InitData(config.CardID);
			cardDisplay.SetPopupScale(true);
			cardDisplay.EnableBackgroundClose(true);
		}
	}
	
	void OnPressRewardProp(GameObject go, bool isPress)
	{
		if(isPress)
		{
			// Holding the press shows the tips after tipsHold seconds; releasing before then
			// cancels them.
			Invoke("ShowTips",tipsHold);
		}
		else
		{
			CancelInvoke("ShowTips");
		}
	}

	void OnClickRewardProp(GameObject go)
	{
		ShowTips();
	}
	
	void Awake()
	{
		// These child paths must match the prefab's hierarchy.
		spriteBg = transform.Find("Background").GetComponent<UISprite>();
		labelTitle = transform.Find("Title").GetComponent<UILabel>();
		labelContent = transform.Find("Content").GetComponent<UILabel>();
		spriteHighlight = transform.Find("Highlight").GetComponent<UISprite>();
		spriteFinished = transform.Find("Finished").GetComponent<UISprite>();
		rewardGrid = transform.Find("Grid").GetComponent<UIGrid>();
		rewardPhoto = rewardGrid.transform.Find("Photo").GetComponent<UISprite>();
		rewardMoney = rewardGrid.transform.Find("Reward/Money_Reward").GetComponent<MoneyReward>();
		rewardProp = rewardGrid.transform.Find("Reward/Reward_Prop").GetComponent<RewardProp>();
		rewardSkillPoint = rewardGrid.transform.Find("Reward/Skill_Point_Reward").GetComponent<MoneyReward>();
		BlackDiamondReward = rewardGrid.transform.Find("Reward/BlackDiamond_Reward").GetComponent<MoneyReward>();
		progress = transform.Find("Progress").GetComponent<ProgressRoll>();
		progress.SetTween(ProgressRoll.TweenDirection.Forward);
        progressBg = transform.Find("ProgressBg").GetComponent<UISlider>();
		
		// Clicking the highlight starts a claim; ProcUpdateView keeps the highlight active only
		// while CheckFinish passes.
		UIEventListener.Get(spriteHighlight.gameObject).onClick = OnClickButtonReward;
	}
	
	public void Init(int id)
	{
		mId = id;
	}
	
	public override bool IsValid()
	{
		Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
		if(achievement==null)
		{
			return false;
		}
		// A row stays valid only while its achievement exists and meets CheckCondition; otherwise
		// ProcInvalid destroys it through its container.
		if(!achievement.CheckCondition())
		{
			return false;
		}
		
		return true;
	}
	
	public override void ProcInvalid()
	{
		mContainer.DestroyShortcut(this);
	}
	
	public override void ProcUpdateView()
	{
        Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
		if(achievement==null)
		{
			return ;
		}
		
		GameConfig.AchievementData config = achievement.Config;
		
		labelTitle.text = config.Title;
		// The description's {0} is filled with the target count.
		labelContent.text = string.Format(config.Description,config.Finish.Num);

		GameConfig.StageDataReward reward = config.Reward;
		// A portrait reward switches the row to a different frame sprite. The button's normal
		// sprite is set to match, so the frame is kept when the button returns to its normal
		// state.
		if(reward.Photo > 0)
		{
			spriteBg.spriteName = "item_frame6";
			rewardPhoto.spriteName = GameConfig.Prop.propPortrait.Get(reward.Photo).Photo;
            rewardPhoto.GetComponent<UIButton>().normalSprite = rewardPhoto.spriteName;
		}
        else
        {
            spriteBg.spriteName = "item_frame5";
        }
        GetComponent<UIButton>().normalSprite = spriteBg.spriteName;

        rewardPhoto.gameObject.SetActive(reward.Photo > 0);

		// One money widget serves both coin and ingot; if both are configured, the coin is shown.
		rewardMoney.gameObject.SetActive(reward.Coin > 0 || reward.Ingot > 0);
        if (reward.Coin > 0)
        {
            rewardMoney.UpdateView((int)MoneyReward.MoneyType.Coin, reward.Coin);
        }
        else if (reward.Ingot > 0)
        {
            rewardMoney.UpdateView((int)MoneyReward.MoneyType.Ingot, reward.Ingot);
        }

		// Likewise, an item takes precedence over a card in the shared prop widget.
		rewardProp.gameObject.SetActive(reward.ItemID > 0 || reward.CardID >0);
		if(reward.ItemID > 0)
		{
			rewardProp.UpdateItemInfo(reward.ItemID, reward.ItemCount);
		}
		else if(reward.CardID > 0)
		{
			rewardProp.UpdateCardInfo(reward.CardID, reward.CardCount);
		}

        rewardSkillPoint.gameObject.SetActive(reward.SkillPoint > 0);
        if (reward.SkillPoint > 0)
        {
            rewardSkillPoint.UpdateView((int)MoneyReward.MoneyType.SkillPoint, reward.SkillPoint);
        }

        BlackDiamondReward.gameObject.SetActive(reward.BlackDiamond > 0);
        if (reward.BlackDiamond > 0)
        {
            BlackDiamondReward.UpdateView((int)MoneyReward.MoneyType.BlackDiamond, reward.BlackDiamond);
        }

		rewardGrid.repositionNow = true;
		
		// Progress is clamped to the target, so 15 done of 10 shows 10/10 and a full bar.
		int finishNum = Mathf.Min(achievement.Num,config.Finish.Num);
		int totalNum = config.Finish.Num;
        progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}",config.Finish.Num);
		progress.SetPoint(finishNum,totalNum);
        progressBg.value = (float)finishNum/totalNum;

		spriteFinished.enabled = achievement.IsFinished;
		// A finished achievement shows its finished mark and has its button disabled.
		GetComponent<UIButton>().isEnabled = !spriteFinished.enabled;
		
		bool hasFinish = achievement.CheckFinish();
		spriteHighlight.gameObject.SetActive(hasFinish);
		// The tag marks rows whose reward can be claimed now.
		if(hasFinish)
		{
			tag = "AchievementNodeReward";
		}
		else
		{
			tag = "Untagged";
		}
	}
	
	/// <summary>
	/// Each GetReward* step returns false when its widget is inactive, which lets OnGetReward skip
	/// that reward type.
	/// </summary>
	bool GetRewardPhoto()
	{
		if(!NGUITools.GetActive(rewardPhoto))
		{
			return false;
		}
		GameConfig.AchievementData config = GameConfig.Prop.propAchievement.Get(mId);
		string photoName = GameConfig.Prop.propPortrait.Get(config.Reward.Photo).Name;
		// Announces the portrait with a configured text built from the achievement title and the
		// portrait name.
		HintContainer.Create(GameConfig.Prop.GetText(14015,config.Title,photoName));
		return true;
	}
	
	bool GetRewardCoin(AchievementListContainer container)
	{
		if(!NGUITools.GetActive(rewardMoney))
		{
			return false;
		}
		// Coin and ingot share rewardMoney, so at most one of these two steps runs.
		if(rewardMoney.GetMoneyType() != (int)MoneyReward.MoneyType.Coin)
		{
			return false;
		}
		
		AudioClip explodeSound = container.audioCoinExplode;
		AudioClip gainSound = container.audioCoinGain;
		OwnCoin ownCoin = FindObjectOfType<OwnCoin>();
		transTmp = ownCoin.transform.parent;
		// The counter is moved under the container during the flight; OnGetReward restores it from
		// transTmp after rewardInterval.
		ownCoin.transform.parent = container.transform;
		ownCoin.gameObject.MarkParentAsChanged();
		
		UISprite target = ownCoin.GetIcon();
		int coinNum = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject,target.gameObject,"Prefabs/UI/Battle/BattleResultCoin",coinNum,explodeSound,gainSound);
		// The coin counter refreshes after the same interval that the flight waits.
		ownCoin.UpdateAfterSeconds(rewardInterval);
		return true;
	}

	bool GetRewardIngot(AchievementListContainer container)
	{
		if(!NGUITools.GetActive(rewardMoney))
		{
			return false;
		}
		if(rewardMoney.GetMoneyType() != (int)MoneyReward.MoneyType.Ingot)
		{
			return false;
		}
		
		AudioClip explodeSound = container.audioIngotExplode;
		AudioClip gainSound = container.audioIngotGain;
		OwnIngot ownIngot = FindObjectOfType<OwnIngot>();
		transTmp = ownIngot.transform.parent;
		ownIngot.transform.parent = container.transform;
		ownIngot.gameObject.MarkParentAsChanged();
		
		UISprite target = ownIngot.GetIcon();
		int ingotNum = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject,target.gameObject,"Prefabs/UI/Battle/BattleResultIngot",ingotNum,explodeSound,gainSound);
		ownIngot.UpdateAfterSeconds(rewardInterval);
		return true;
	}
	
	bool GetRewardCard(AchievementListContainer container)
	{
		if(!NGUITools.GetActive(rewardProp.CardSmall))
		{
			return false;
		}
		// The card button is looked up by its scene name; this step and the bag and skill point
		// steps assume that such an object exists.
		Transform cardTransform = GameObject.Find("ButtonCardSet").transform;
		transTmp =cardTransform.parent;
		cardTransform.parent = container.transform;
		cardTransform.gameObject.MarkParentAsChanged();
		
		CardSmall target = rewardProp.CardSmall;
		int cardNum = rewardProp.GetNum();
		UIFlyTo flyTo = target.gameObject.AddMissingComponent<UIFlyTo>();
		flyTo.FlyTo(target.gameObject,cardTransform.gameObject,cardNum,1f);
		
		return true;
	}
	
	bool GetRewardExtendBag(AchievementListContainer container)
	{
		if(!NGUITools.GetActive(rewardProp.ExtendBag))
		{
			return false;
		}
		Transform cardTransform = GameObject.Find("ButtonBag").transform;
		transTmp =cardTransform.parent;
		cardTransform.parent = container.transform;
		cardTransform.gameObject.MarkParentAsChanged();
		
		UISprite target = rewardProp.ExtendBag;
		int cardNum = rewardProp.GetNum();
		// The flying copy takes the bag icon's sprite.
		GameObject copy = UIFlyTo.Begin(target.gameObject,cardTransform.gameObject,"Prefabs/UI/Battle/BattleResultBag",cardNum);
		copy.GetComponent<UISprite>().spriteName = target.spriteName;
		return true;
	}
	
	bool GetRewardSkillPoint(AchievementListContainer container)
	{
		if(!NGUITools.GetActive(rewardSkillPoint))
		{
			return false;
		}
		Transform cardTransform = GameObject.Find("ButtonLeaderCard").transform;
		transTmp =cardTransform.parent;
		cardTransform.parent = container.transform;
		cardTransform.gameObject.MarkParentAsChanged();
		
		int cardNum = rewardSkillPoint.GetNum();
		UIFlyTo.Begin(rewardSkillPoint.gameObject,cardTransform.gameObject,"Prefabs/UI/Battle/BattleResultSkillPoint",cardNum);
		return true;
	}
	
	IEnumerator OnGetReward()
	{
		AchievementListContainer container = GetComponentInParent<AchievementListContainer>();
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager>();
		// The mask stays up for the whole sequence and is hidden before the list refreshes.
		mgr.ShowMask();
		if(GetRewardPhoto())
		{
			yield return new WaitForSeconds(rewardInterval);
		}
		if(GetRewardCoin(container))
		{
			yield return new WaitForSeconds(rewardInterval);
			// The counter is found under the container because GetRewardCoin moved it there.
			OwnCoin ownCoin = container.GetComponentInChildren<OwnCoin>();
			ownCoin.transform.parent = transTmp;
			ownCoin.gameObject.MarkParentAsChanged();
			transTmp = null;
		}
		if(GetRewardIngot(container))
		{
			yield return new WaitForSeconds(rewardInterval);
			OwnIngot ownIngot = container.GetComponentInChildren<OwnIngot>();
			ownIngot.transform.parent = transTmp;
			ownIngot.gameObject.MarkParentAsChanged();
			transTmp = null;
		}
		if(GetRewardCard(container))
		{
			// Card, bag and skill point flights get double the interval before their button is put
			// back.
			yield return new WaitForSeconds(rewardInterval * 2f);
			Transform transBtn = container.transform.Find("ButtonCardSet");
			transBtn.parent = transTmp;
			transBtn.gameObject.MarkParentAsChanged();
			transTmp = null;
		}
		if(GetRewardExtendBag(container))
		{
			yield return new WaitForSeconds(rewardInterval * 2f);
			Transform transBtn = container.transform.Find("ButtonBag");
			transBtn.parent = transTmp;
			transBtn.gameObject.MarkParentAsChanged();
			transTmp = null;
		}
		if(GetRewardSkillPoint(container))
		{
			yield return new WaitForSeconds(rewardInterval * 2f);
			Transform transBtn = container.transform.Find("ButtonLeaderCard");
			transBtn.parent = transTmp;
			transBtn.gameObject.MarkParentAsChanged();
			transTmp = null;
		}
        // Black diamond has no reparenting: its counter fades in over one second while the amount
        // flies to it, refreshes after one second, then fades out over the next.
        if (NGUITools.GetActive(BlackDiamondReward))
        {
            OwnBlackDiamond obd = container.transform.Find("MainContainer/Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
            obd.gameObject.AddMissingComponent<TweenColorAnim>().Play(
                new Color(1f, 1f, 1f, 0f),
                new Color(1f, 1f, 1f, 1f),
                1f,
                GCurve.GetCurve(GCurve.CurveType.SPEED_UP),
                null);

            int blackDiamondNum = BlackDiamondReward.GetNum();
            UIFlyTo.Begin(BlackDiamondReward.gameObject, obd.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", blackDiamondNum);
            yield return new WaitForSeconds(1f);
            obd.SetDirty();
            yield return new WaitForSeconds(1f);
            obd.gameObject.AddMissingComponent<TweenColorAnim>().Play(
                new Color(1f, 1f, 1f, 1f),
                new Color(1f, 1f, 1f, 0f),
                1f,
                GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN),
                null);
        }
		mgr.HideMask();
		
		// After all flights, the list is rebuilt and the achievement's parent id is passed on so
		// the category and recruit views refresh.
		container.UpdateView();
		Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
		int itemId = achievement.Parent;
		AchievementMain.UpdateAchieve(achievement.Config.Type,itemId);
		RecruitMain.UpdateRecruitReward(itemId);
	}
	
	void OnClickButtonReward(GameObject go)
	{
		Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
		// Claims only when CheckFinish passes; the animation itself starts from GetReward on this
		// row.
		if(achievement.CheckFinish())
		{
			achievement.GetReward();
		}
	}

    public void GetReward()
    {
        // Ends the loading indicator before the reward animation starts.
        Loading.End();
        StartCoroutine(OnGetReward());
    }

	public void CheckProgressThumb(UISlider slider)
	{
 		Transform thumb = slider.thumb;
        UISprite sprite = thumb.Find("Thumb").GetComponent<UISprite>();
		// Uses the same thumb rule as the category bar: hidden at or below 0.05 and at or above
		// 0.95.
		sprite.enabled = slider.value > 0.05 && slider.value < 0.95; 
	}
}

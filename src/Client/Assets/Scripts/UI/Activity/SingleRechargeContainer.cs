/*
 * Shows a single-recharge activity popup: it fills the title, rule text and recharge button from
 * the activity config, passes the reward list to a shortcut-container coroutine, and plays reward
 * animations when GetReward is called. Callers reach it through Instance, which reuses a live copy
 * in the scene or instantiates the prefab, and then call Init to set the activity id and draw the
 * view. OnGetReward masks the UI, flies each granted reward type to its counter in a fixed order
 * with rewardInterval pauses, then redraws this view and the activity list. Closing is deferred:
 * Hide sets invalid and the next Update plays the shrink animation and destroys the object once.
 */
using UnityEngine;
using System;
using System.Collections;
using GCommon;
using GCommon.Struct;

public class SingleRechargeContainer : MonoBehaviour {
	public AudioClip openSound;
	public AudioClip closeSound;
	
	/// <summary>
	/// True once the bag button's click handler has disabled it; OnEnable re-enables it, so this
	/// stays true only until the next enable.
	/// </summary>
	public bool BtnBagClick { get { return !btnEnterBag.isEnabled; } }
	public bool BtnCardSetClicked { get { return !btnCardSet.isEnabled; } }
	
	/// <summary>
	/// Pause in seconds after each granted reward in OnGetReward; the counter roll-ups are started
	/// by separate fixed 0.8 s Invoke calls, not by this field.
	/// </summary>
	public float rewardInterval = 0.8f;
	
	/// <summary>
	/// Set by Hide and reset by Instance; Update acts on it only while destroyed is still false.
	/// </summary>
	protected bool invalid = false;
	/// <summary>
	/// Once true, Instance treats this object as gone and creates a fresh copy, even if the shrink
	/// animation is still running.
	/// </summary>
	protected bool destroyed = false;
	/// <summary>
	/// Set by OnClickEnterRecharge so the next OnEnable redraws the view and refreshes the activity
	/// list; UpdateView clears it.
	/// </summary>
	private bool isNeedUpdate = false;
	
	private int mActivityId = 0;
	
	private UIButton btnEnterBag = null;
	private UIButton btnCardSet = null;
	private UILabel labelTips = null;
	private UILabel labelTitle = null;

	/// <summary>
	/// Currency counters; the reward methods look up an Icon child and a Number label under each by
	/// name, and the coin counter also needs an IncreaseSfx child.
	/// </summary>
	private GameObject ownCoin = null;
	private GameObject ownSoul = null;
	private GameObject ownIngot = null;
	private GameObject ownblackDiamond = null;
	private GameObject ownskillPoint = null;
	
	private UIShortcutContainerSingleRecharge mShortcutContainer;
	
	/// <summary>
	/// Searches the scene on every read. Reading it on a live copy also cancels a pending Hide,
	/// because invalid is reset before Update can start the close.
	/// </summary>
	public static SingleRechargeContainer Instance {
		get {
			SingleRechargeContainer instance = FindObjectOfType(typeof(SingleRechargeContainer)) as SingleRechargeContainer;
			if (instance == null || instance.destroyed) {
				instance = Create();
			} else {
				instance.invalid = false;
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Parents the prefab under MainContainer when one exists, otherwise under the top NGUI root;
	/// the prefab must carry this component, or GetComponent returns null.
	/// </summary>
	private static SingleRechargeContainer Create() {
		GameObject parentObject = null;
		MainContainer mainContainer = FindObjectOfType(typeof(MainContainer)) as MainContainer;
		if (mainContainer != null) {
			parentObject = mainContainer.gameObject;
		} else {
			parentObject = NGUIHelper.GetTopRoot().gameObject;
		}
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Single_Recharge_Container");
		GameObject go = NGUITools.AddChild(parentObject, prefab);
		return go.GetComponent<SingleRechargeContainer>();
	}
	
	/// <summary>
	/// Only flags the popup; the close animation, sound and destruction happen in the next Update.
	/// </summary>
	public void Hide() {
		invalid = true;
		ScaleAnim ownScale = transform.GetComponentInChildren<ScaleAnim>();
		if (ownScale != null) {
			ownScale.enabled = true;
		}
		ownScale = null;
	}
	
	/// <summary>
	/// UpdateView reads the activity for this id straight away, so an activity must exist for it.
	/// </summary>
	public void Init(int id) {
		mActivityId = id;
		UpdateView();
	}
	
	/// <summary>
	/// Caches widgets by fixed hierarchy paths; if any path is missing from the prefab, Find
	/// returns null and Awake throws. Both shortcut buttons start hidden and are shown only by
	/// GetRewardBag and GetRewardCard.
	/// </summary>
	void Awake() {
		mShortcutContainer = GetComponent<UIShortcutContainerSingleRecharge>();
		labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
		labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
		
		btnEnterBag = transform.Find("ButtonBag").GetComponent<UIButton>();
		btnEnterBag.gameObject.SetActive(false);
		btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
		btnCardSet.gameObject.SetActive(false);
		ownCoin = transform.Find("Own_Coin").gameObject;
		ownSoul = transform.Find("Own_Soul").gameObject;
		ownIngot = transform.Find("Own_Ingot").gameObject;
		ownblackDiamond = transform.Find("Own_Black_Diamond").gameObject;
		ownskillPoint = transform.Find("Own_Skill_Point").gameObject;
		
		UIEventListener.Get(btnEnterBag.gameObject).onClick = OnClickButtonEnterBag;
		UIEventListener.Get(btnCardSet.gameObject).onClick = OnButtonCardSetClick;
		UIEventListener.Get(transform.Find("MainContainer/BtnRecharge").gameObject).onClick = OnClickEnterRecharge;
	}
	
	void Start() {
		NGUITools.PlaySound(openSound);
	}
	
	/// <summary>
	/// Re-enables both shortcut buttons each time the object becomes active, so a click's disabled
	/// state lasts only until then. On the first enable isNeedUpdate is false, so nothing is drawn
	/// before Init.
	/// </summary>
	void OnEnable () {
		btnEnterBag.isEnabled = true;
		btnCardSet.isEnabled = true;
		
		if (isNeedUpdate) {
			UpdateView();
			ActivityContainer activityContainer = FindObjectOfType(typeof(ActivityContainer)) as ActivityContainer;
			if (activityContainer != null) {
				activityContainer.UpdateNewByActivityId(mActivityId);
			}
		}
	}
	
	/// <summary>
	/// The destroyed flag makes the close run only once, even if Hide is called again before the
	/// object is gone.
	/// </summary>
	void Update() {
		if (invalid && !destroyed) {
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}
	
	/// <summary>
	/// The time range is start~stop, each formatted by PropCron from the config, and it is passed
	/// into RuleDesc as format argument {0} before the colour passes run.
	/// </summary>
	public void UpdateView() {
		Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
		string timeStr = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
		labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, timeStr));
		labelTitle.text = activity.Config.Title;
		
		// The recharge button is enabled and its scale tween runs only while CheckTime reports IN
		// at the current server time.
		transform.Find("MainContainer/BtnRecharge").GetComponent<UIButton>().isEnabled = (activity.CheckTime(GApplication.ServerTime) == (int)Activity.TimeState.IN);
		transform.Find("MainContainer/BtnRecharge").GetComponent<TweenScale>().enabled = (activity.CheckTime(GApplication.ServerTime) == (int)Activity.TimeState.IN);
		// The reward list redraws in a coroutine, so it may finish after this method returns,
		// while isNeedUpdate is cleared at once.
		StartCoroutine(mShortcutContainer.UpdateView(mActivityId));
		
		isNeedUpdate = false;
	}
	
	/// <summary>
	/// The second pass, with '&lt;' and [3399FF], runs on the output of the '$' pass with [CC66FF].
	/// </summary>
	private static string ColorSkillComment(string comment) {
		string strComment = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
		return GalaxyUtility.StrUtility.ColorString(strComment, '<', "[3399FF]");
	}
	
	/// <summary>
	/// The tutorial block check runs first. Disabling the button makes BtnBagClick true until
	/// OnEnable. If bag data is already loaded the Bag level loads directly; otherwise only a
	/// getItem request is sent from here.
	/// </summary>
	private void OnClickButtonEnterBag(GameObject go) {
		if(BootcampMgr.Instance.CheckBlockById(10006, true)){ return; }
		
		btnEnterBag.isEnabled = false;
		
		Loading.Begin(0.4f);
		
		if (ExtendBagMgr.Instance.IsLoaded) {
			StartCoroutine(GApplication.LoadLevel("Bag"));
		} else {
			Server.Send(NetProtocol.Server.getItem());
		}
	}
	
	/// <summary>
	/// Same pattern for the card set: when card data is loaded it stops the ScaleAnim on
	/// ActivityContainer and on this popup and sets UIButtonReturn.special before loading CardSet;
	/// otherwise it only sends a getAllOpenedCards request.
	/// </summary>
	private void OnButtonCardSetClick(GameObject button) {
		if(BootcampMgr.Instance.CheckBlockById(10002, true)){ return; }
		
		btnCardSet.isEnabled = false;
		
		if (OpenedCardMgr.Instance.IsLoaded) {
			ActivityContainer activityContainer = FindObjectOfType(typeof(ActivityContainer)) as ActivityContainer;
			if (activityContainer != null) {
				ScaleAnim ownScale2 = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
				if (ownScale2 != null) {
					ownScale2.enabled = false;
				}
			}
			ScaleAnim ownScale = transform.GetComponentInChildren<ScaleAnim>();
			if (ownScale != null) {
				ownScale.enabled = false;
			}
			ownScale = null;
			
			UIButtonReturn.special = true;
			UIWindowManager.LoadScene("CardSet");
		} else {
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
	}
	
	/// <summary>
	/// Returns false when the reward prop or its extend-bag sprite is inactive. Otherwise it
	/// reveals the bag button and flies an effect from the reward sprite to it, giving the effect
	/// the same sprite name; a true result makes OnGetReward wait rewardInterval.
	/// </summary>
	private bool GetRewardBag(RewardProp rewardProp) {
		if (!NGUITools.GetActive(rewardProp)) {
			return false;
		}
		
		if (!NGUITools.GetActive(rewardProp.ExtendBag)) {
			return false;
		}
		
		int num = rewardProp.GetNum();
		
		UISprite beginObj = rewardProp.ExtendBag;
		
		btnEnterBag.gameObject.SetActive(true);
		UISprite endObj  = btnEnterBag.GetComponent<UISprite>();
		GameObject effectObj = UIFlyTo.Begin(beginObj.gameObject, endObj.gameObject, "Prefabs/UI/Battle/BattleResultBag", num);
		UISprite effectCardSmall = effectObj.GetComponent<UISprite>();
		effectCardSmall.spriteName = beginObj.spriteName;
		return true;
	}
	
	/// <summary>
	/// Card version: it reveals the card-set button and moves the card itself toward it with a
	/// UIFlyTo added on the card, using the reward count and a 1 s duration.
	/// </summary>
	private bool GetRewardCard(RewardProp rewardProp) {
		if (!NGUITools.GetActive(rewardProp)) {
			return false;
		}
		
		if (!NGUITools.GetActive(rewardProp.CardSmall)) {
			return false;
		}
		
		btnCardSet.gameObject.SetActive(true);
		CardSmall beginObj = rewardProp.CardSmall;
		int num = rewardProp.GetNum();
		UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(beginObj.gameObject);
		flyTo.FlyTo(beginObj.gameObject, btnCardSet.gameObject, num, 1.0f);
		
		return true;
	}
	
	/// <summary>
	/// Acts only when RewardMoney holds coin; GetRewardIngot reads the same MoneyReward and checks
	/// for ingot, so at most one of the two plays. The label is first set to the pre-reward amount,
	/// PlayerData.Coin minus the configured coin reward: with 1500 coins and a 500 reward it shows
	/// 1000, and 0.8 s later increaseCoinNum counts it up to 1500.
	/// </summary>
	private bool GetRewardCoin(MoneyReward rewardMoney, int rechaId) {
		if (!NGUITools.GetActive(rewardMoney)) {
			return false;
		}
		
		if (rewardMoney.GetMoneyType() != PropCost.COST_MONEY) {
			return false;
		}

		GameConfig.SingleRechargeData transf = GameConfig.Prop.propSingleRecharge.Get(rechaId);		
		
		
		ownCoin.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - transf.Reward.Coin).ToString();
		TweenColorAnim tweenColor = ownCoin.GetComponent<TweenColorAnim>();
		// The fade-in from transparent is added only when no TweenColorAnim exists yet, so later
		// rewards skip it.
		if (tweenColor == null) {
			ownCoin.AddComponent<TweenColorAnim>().Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}
		UISprite beginObj = ownCoin.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardMoney.GetNum();

		UIFlyTo.Begin(rewardMoney.gameObject, beginObj.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num);
		Invoke("increaseCoinNum", 0.8f);
		return true;
	}
	
	/// <summary>
	/// Counts up from the label's current text, so that text must be a plain integer, as
	/// GetRewardCoin sets it, or int.Parse throws. It then loops the increase sprite animation and
	/// marks every OwnCoin in the scene dirty.
	/// </summary>
	void increaseCoinNum()
	{
		GameObject number = ownCoin.transform.FindChild("Number").gameObject;
		UILabel numLabel = number.GetComponent<UILabel>();
		LabelNumValueChange labelInc = NGUITools.AddMissingComponent<LabelNumValueChange>(number);
		labelInc.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Coin, 1.0f);
		
		//播放金币增加时候的帧动画
		GameObject animateObj = ownCoin.transform.FindChild("IncreaseSfx").gameObject;
		UISprite mbackSprite = animateObj.transform.GetComponent<UISprite>();		
		mbackSprite.enabled = true;
		SpriteAnim animateSprite = NGUITools.AddMissingComponent<SpriteAnim>(animateObj);
		animateSprite.PlayLoop(30, 1f);
		// 通知面板金币数量改变
		OwnCoin[] coins = FindObjectsOfType(typeof(OwnCoin)) as OwnCoin[];
		if (coins != null && coins.Length > 0)
		{
			foreach (OwnCoin coin in coins)
			{
				coin.SetDirty();
			}
		}
	}
	
	/// <summary>
	/// Ingot version of the coin flow, with the same label pre-set, fade-in, fly effect and 0.8 s
	/// delayed roll-up.
	/// </summary>
	private bool GetRewardIngot(MoneyReward rewardMoney, int rechaId) {
		if (!NGUITools.GetActive(rewardMoney)) {
			return false;
		}
		
		if (rewardMoney.GetMoneyType() != PropCost.COST_INGOT) {
			return false;
		}

		GameConfig.SingleRechargeData transf = GameConfig.Prop.propSingleRecharge.Get(rechaId);
		
		ownIngot.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Ingot - transf.Reward.Ingot).ToString();
		TweenColorAnim tweenColor = ownIngot.GetComponent<TweenColorAnim>();
		if (tweenColor == null) {
			ownIngot.AddComponent<TweenColorAnim>().Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}
		UISprite beginObj = ownIngot.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject, beginObj.gameObject, "Prefabs/UI/Battle/BattleResultIngot", num);
		Invoke("increaseIngotNum", 0.8f);
		return true;
	}
	
	/// <summary>
	/// Like increaseCoinNum but with no sprite animation; it marks every OwnIngot dirty after
	/// starting the roll-up.
	/// </summary>
	void increaseIngotNum()
	{
		GameObject number = ownIngot.transform.FindChild("Number").gameObject;
		UILabel numLabel = number.GetComponent<UILabel>();
		LabelNumValueChange labelInc = NGUITools.AddMissingComponent<LabelNumValueChange>(number);
		labelInc.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Ingot, 1.0f);
		
		// 通知面板元宝数量改变
		OwnIngot[] ingots = FindObjectsOfType(typeof(OwnIngot)) as OwnIngot[];
		if (ingots != null && ingots.Length > 0)
		{
			foreach (OwnIngot ingot in ingots)
			{
				ingot.SetDirty();
			}
		}
	}
	
	/// <summary>
	/// Soul version of the coin flow, reading the separate RewardSoul MoneyReward from the
	/// shortcut.
	/// </summary>
	private bool GetRewardSoul(MoneyReward rewardSoul, int rechaId) {
		if (!NGUITools.GetActive(rewardSoul)) {
			return false;
		}
		
		if (rewardSoul.GetMoneyType() != PropCost.COST_SOUL) {
			return false;
		}

		GameConfig.SingleRechargeData transf = GameConfig.Prop.propSingleRecharge.Get(rechaId);

		ownSoul.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Soul - transf.Reward.Soul).ToString();
		TweenColorAnim tweenColor = ownSoul.GetComponent<TweenColorAnim>();
		if (tweenColor == null) {
			NGUITools.AddMissingComponent<TweenColorAnim>(ownSoul).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}
		UISprite beginObj = ownSoul.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardSoul.GetNum();
		UIFlyTo.Begin(rewardSoul.gameObject, beginObj.gameObject, "Prefabs/UI/Battle/BattleResultSoul", num);
		Invoke("increaseSoulNum", 0.8f);
		return true;
	}
	
	/// <summary>
	/// Only rolls the label up to PlayerData.Soul; no other panels are notified.
	/// </summary>
	void increaseSoulNum()
	{
		GameObject number = ownSoul.transform.FindChild("Number").gameObject;
		UILabel numLabel = number.GetComponent<UILabel>();
		LabelNumValueChange labelInc = NGUITools.AddMissingComponent<LabelNumValueChange>(number);
		labelInc.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Soul, 1.0f);
	}

	/// <summary>
	/// Black diamond version of the coin flow; its roll-up comes from increaseBlackDiamondNum after
	/// 0.8 s.
	/// </summary>
	private bool GetRewardBlackDiamond(MoneyReward rewardBlackDiamond, int rechaId) {
		if (!NGUITools.GetActive(rewardBlackDiamond)) {
			return false;
		}
		
		if (rewardBlackDiamond.GetMoneyType() != PropCost.COST_BLACK_DIAMOND) {
			return false;
		}

		GameConfig.SingleRechargeData transf = GameConfig.Prop.propSingleRecharge.Get(rechaId);
		
		ownblackDiamond.transform.GetComponentInChildren<UILabel>().text = (PlayerData.BlackDiamond - transf.Reward.BlackDiamond).ToString();
		TweenColorAnim tweenColor = ownblackDiamond.GetComponent<TweenColorAnim>();
		if (tweenColor == null) {
			NGUITools.AddMissingComponent<TweenColorAnim>(ownblackDiamond).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}
		UISprite beginObj = ownblackDiamond.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardBlackDiamond.GetNum();
		UIFlyTo.Begin(rewardBlackDiamond.gameObject, beginObj.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", num);
		Invoke("increaseBlackDiamondNum", 0.8f);
		return true;
	}
	
	void increaseBlackDiamondNum()
	{
		GameObject number = ownblackDiamond.transform.FindChild("Number").gameObject;
		UILabel numLabel = number.GetComponent<UILabel>();
		LabelNumValueChange labelInc = NGUITools.AddMissingComponent<LabelNumValueChange>(number);
		labelInc.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.BlackDiamond, 1.0f);
	}

	/// <summary>
	/// Skill point version of the coin flow; its roll-up comes from increaseSkillPointNum after 0.8
	/// s.
	/// </summary>
	private bool GetRewardSkillPoint(MoneyReward rewardSkillPoint, int rechaId) {
		if (!NGUITools.GetActive(rewardSkillPoint)) {
			return false;
		}
		
		if (rewardSkillPoint.GetMoneyType() != PropCost.COST_SKILL_POINT) {
			return false;
		}

		GameConfig.SingleRechargeData transf = GameConfig.Prop.propSingleRecharge.Get(rechaId);
		
		ownskillPoint.transform.GetComponentInChildren<UILabel>().text = (PlayerData.SkillPoint - transf.Reward.SkillPoint).ToString();
		TweenColorAnim tweenColor = ownskillPoint.GetComponent<TweenColorAnim>();
		if (tweenColor == null) {
			NGUITools.AddMissingComponent<TweenColorAnim>(ownskillPoint).Play(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}
		UISprite beginObj = ownskillPoint.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardSkillPoint.GetNum();
		UIFlyTo.Begin(rewardSkillPoint.gameObject, beginObj.gameObject, "Prefabs/UI/Battle/BattleResultSkillPoint", num);
		Invoke("increaseSkillPointNum", 0.8f);
		return true;
	}
	
	void increaseSkillPointNum()
	{
		GameObject number = ownskillPoint.transform.FindChild("Number").gameObject;
		UILabel numLabel = number.GetComponent<UILabel>();
		LabelNumValueChange labelInc = NGUITools.AddMissingComponent<LabelNumValueChange>(number);
		labelInc.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.SkillPoint, 1.0f);
	}

	/// <summary>
	/// Ends the loading overlay and starts the reward sequence; because it starts a coroutine, this
	/// object must be active.
	/// </summary>
	public void GetReward(int rechargeId) {
		Loading.End();
		StartCoroutine(OnGetReward(rechargeId));
	}
	
	/// <summary>
	/// Reward types run in a fixed order: bag, card, coin, ingot, soul, black diamond, skill point.
	/// Only those that return true add a rewardInterval wait, so a bag plus coin reward takes 2 ×
	/// 0.8 = 1.6 s before the mask is hidden and the view redrawn.
	/// </summary>
	IEnumerator OnGetReward(int rechargeId) {
		UIWindowManager mgr = FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;
		mgr.ShowMask();
		
		UIShortcutActivitySingleRechargeReward shortcut = mShortcutContainer.GetShortcutById(rechargeId);
		
		if (GetRewardBag(shortcut.RewardProp)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
			
			MainContainer mainContainer = FindObjectOfType(typeof(MainContainer)) as MainContainer;
			if (mainContainer != null) {
				mainContainer.UpdateNewCountExtendBag();
			}
		}
		
		if (GetRewardCard(shortcut.RewardProp)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
			
			MainContainer mainContainer = FindObjectOfType(typeof(MainContainer)) as MainContainer;
			if (mainContainer != null) {
				mainContainer.UpdateNewCountExtendBag();
			}
		}
		
		if (GetRewardCoin(shortcut.RewardMoney , rechargeId)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
		}
		
		if (GetRewardIngot(shortcut.RewardMoney , rechargeId)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
		}
		
		if (GetRewardSoul(shortcut.RewardSoul, rechargeId)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
		}

		if (GetRewardBlackDiamond(shortcut.RewardBlackDiamond , rechargeId)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
		}

		if (GetRewardSkillPoint(shortcut.RewardSkillPoint, rechargeId)) {
			// 这个延时必须等于Fly To的时间
			yield return new WaitForSeconds(rewardInterval);
		}
		
		mgr.HideMask();
		UpdateView();
		ActivityContainer activityContainer = FindObjectOfType(typeof(ActivityContainer)) as ActivityContainer;
		if (activityContainer != null) {
			activityContainer.UpdateNewByActivityId(mActivityId);
		}
	}
	
	/// <summary>
	/// Ignores clicks when the activity is missing or outside its time window. A reward request is
	/// sent only for ids already in PlayerData.SingleRechargeList.
	/// </summary>
	public void OnClickShortcut(UIShortcutActivitySingleRechargeReward shortcut) {
		Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
		if (activity == null) {
			return;
		}	
		// 时间是否过了
		int activityState = activity.CheckTime(GApplication.ServerTime);
		if (activityState != (int)Activity.TimeState.IN) {
			return;
		}
		
		int actionId = shortcut.Id;
		System.Collections.Generic.List<int> rechargeFinList = PlayerData.SingleRechargeList;
		if (rechargeFinList.Contains(actionId)) {
			Server.Send(NetProtocol.Server.getChargeReward(actionId));
		}
	}
	
	/// <summary>
	/// Blocked with a hint while a match-wait popup is showing. Otherwise it stops the scale
	/// animations of both popups, switches to the Recharge scene and sets isNeedUpdate so the view
	/// refreshes when enabled again.
	/// </summary>
	private void OnClickEnterRecharge(GameObject go) {
		MatchWaitContainer matchWaitContainer = FindObjectOfType(typeof(MatchWaitContainer)) as MatchWaitContainer;
		if (matchWaitContainer != null && matchWaitContainer.isShowing) {
			HintContainer.Create(GameConfig.Prop.GetText(22004));
			return;
		}
		
		ActivityContainer activityContainer = FindObjectOfType(typeof(ActivityContainer)) as ActivityContainer;
		if (activityContainer != null) {
			ScaleAnim ownScale2 = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
			if (ownScale2 != null) {
				ownScale2.enabled = false;
			}
			ownScale2 = null;
		}

		ScaleAnim ownScale = transform.GetComponentInChildren<ScaleAnim>();
		if (ownScale != null) {
			ownScale.enabled = false;
		}
		ownScale = null;
		
		UIButtonReturn.special = true;
		UIWindowManager.LoadScene("Recharge");
		
		isNeedUpdate = true;
	}
}

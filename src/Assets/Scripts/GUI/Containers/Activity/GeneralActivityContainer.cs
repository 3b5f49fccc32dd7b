/*
 * Runs the pop-up panel for one activity. It shows the activity's title, its rule text with the
 * start and stop times, a progress bar toward the last linked achievement, and a commit button
 * whose action depends on the substring found in the activity's config class name. Callers get the
 * panel through Instance, which reuses an open one or creates one from a prefab, and must call
 * Init before Start runs, because Start reads the activity id. Claiming a reward goes from
 * OnClickShortcut to the achievement, and comes back through MyGetReward to a coroutine that plays
 * each reward animation in turn and then refreshes. Hide only sets a flag; Update does the close
 * animation once. isNeedUpdate makes OnEnable refresh the panel on return from another scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalaxyUtility;

public class GeneralActivityContainer : MonoBehaviour
{
	/// <summary>
	/// Played in Start when the panel opens; closeSound is played once by Update when the close
	/// animation starts.
	/// </summary>
	public AudioClip openSound;
	public AudioClip closeSound;
	/// <summary>
	/// Base delay in seconds between reward animations in OnGetReward. Bag and card rewards wait
	/// one interval and currency rewards wait two, so with 0.8 a coin reward pauses 1.6 s.
	/// </summary>
	public float rewardInterval = 0.8f;
	/// <summary>
	/// Set by Hide and cleared again by Instance when a panel is reused before Update has consumed
	/// the flag.
	/// </summary>
	protected bool invalid = false;
	/// <summary>
	/// Set once the close animation has started, so Update does not repeat it and Instance creates
	/// a fresh panel instead of returning this one.
	/// </summary>
	protected bool destroyed = false;
	/// <summary>
	/// Set when a commit handler leaves for another scene or panel. OnEnable then refreshes the
	/// view, and UpdateView clears the flag.
	/// </summary>
	private bool isNeedUpdate = false;
	/// <summary>
	/// Every ActivityMgr lookup in this class uses this id, so it must be set through Init before
	/// Start, UpdateView or UpdateProgress run.
	/// </summary>
	private int mActivityId;
	private UIButton btnEnterBag;
	private UIButton btnCardSet;
	private UILabel labelTips;
	private UILabel labelTitle;
	private ProgressRoll progress;
	private UISlider progressBg;
	private GameObject ownCoin;
	private GameObject ownSoul;
	private GameObject ownIngot;
	private GameObject ownblackDiamond;
	private GameObject ownskillPoint;
	private GameObject ownFragment;
	private GameObject ownIron;
	private UIButton btnCommit;
	private UIShortcutContainerGeneralActivity mShortcutContainer;

	/// <summary>
	/// True from a bag click until OnEnable re-enables the button, because the click handler
	/// disables it.
	/// </summary>
	public bool BtnBagClick { get { return !this.btnEnterBag.isEnabled; } }
	public bool BtnCardSetClicked { get { return !this.btnCardSet.isEnabled; } }

	public static GeneralActivityContainer Instance
	{
		get
		{
			// An existing panel that is already closing counts as absent, because its object is
			// about to be destroyed.
			GeneralActivityContainer cont = GameObject.FindObjectOfType<GeneralActivityContainer>();
			if (cont == null || cont.destroyed)
				cont = Create();
			else
				cont.invalid = false;

			return cont;
		}
	}

	/// <summary>
	/// Parents the new panel under MainContainer when one exists, otherwise under the top NGUI
	/// root, so the panel sits in the current UI tree.
	/// </summary>
	private static GeneralActivityContainer Create()
	{
		GameObject parent;
		MainContainer mainContainer = GameObject.FindObjectOfType<MainContainer>();
		if (mainContainer != null)
		{
			parent = mainContainer.gameObject;
		}
		else
		{
			parent = NGUIHelper.GetTopRoot().gameObject;
		}

		GameObject go = Resources.Load<GameObject>("Prefabs/UI/Activity/General_Activity_Container");
		GameObject child = NGUITools.AddChild(parent, go);
		return child.GetComponent<GeneralActivityContainer>();
	}

	/// <summary>
	/// Only marks the panel; the next Update scales it down and destroys it. The ScaleAnim is
	/// re-enabled because the scene-leaving handlers disable it.
	/// </summary>
	public void Hide() 
	{
		invalid = true;
		ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
		if (scaleAnim != null) scaleAnim.enabled = true;
		scaleAnim = null;
	}

	/// <summary>
	/// Setting the id before UpdateView matters, since UpdateView and the Start that follows both
	/// look the activity up by it.
	/// </summary>
	public void Init(int id)
	{
		this.mActivityId = id;
		this.UpdateView();
	}

	private void Awake()
	{
		this.mShortcutContainer = GetComponent<UIShortcutContainerGeneralActivity>();

		// Child references are found by fixed hierarchy paths; a renamed child makes Find return
		// null and the GetComponent call then throws.
		labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
		labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
		progress = transform.Find("MainContainer/Progress").GetComponent<ProgressRoll>();
		progressBg = transform.Find("MainContainer/ProgressBg").GetComponent<UISlider>();
		progress.SetTween(ProgressRoll.TweenDirection.Forward);

		btnEnterBag = transform.Find("ButtonBag").GetComponent<UIButton>();
		UIEventListener.Get(btnEnterBag.gameObject).onClick = OnClickButtonEnterBag;
		// The bag and card-set buttons start hidden and appear only when GetRewardBag or
		// GetRewardCard animates a reward into them.
		btnEnterBag.gameObject.SetActive(false);

		btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
		UIEventListener.Get(btnCardSet.gameObject).onClick = OnButtonCardSetClick;
		btnCardSet.gameObject.SetActive(false);

		ownCoin = transform.Find("Own_Coin").gameObject;
		ownSoul = transform.Find("Own_Soul").gameObject;
		ownIngot = transform.Find("Own_Ingot").gameObject;
		ownblackDiamond = transform.Find("Own_Black_Diamond").gameObject;
		ownskillPoint = transform.Find("Own_Skill_Point").gameObject;
		ownFragment = transform.Find("Own_Fragment").gameObject;
		ownIron = transform.Find("Own_Iron").gameObject;

		btnCommit = transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>();
	}

	// Use this for initialization
	private void Start ()
	{
		NGUITools.PlaySound(openSound);

		// Picks the commit action by substring of the config class name. Sign-in keeps the
		// prefab's label text. If no substring matches, labelStr stays empty, so the label is
		// cleared and no click handler is attached.
		Activity a = ActivityMgr.Instance.GetItemById(this.mActivityId);
		UILabel labelBtnCommit = btnCommit.transform.GetComponentInChildren<UILabel>();
		string labelStr = string.Empty;
		if (a.Config.ClassName.Contains("ActivitySignIn"))
		{
			labelStr = labelBtnCommit.text;
			UIEventListener.Get(btnCommit.gameObject).onClick = OnClickSignIn;
		}
		else if (a.Config.ClassName.Contains("ActivitySumRecharge"))
		{
			labelStr = Localization.Get("Label_325");
			UIEventListener.Get(btnCommit.gameObject).onClick = OnClickRecharge;
		}
		else if (a.Config.ClassName.Contains("ActivitySumCost"))
		{
			labelStr = Localization.Get("Label_344");
			UIEventListener.Get(btnCommit.gameObject).onClick = OnClickShop;
		}

		labelBtnCommit.text = labelStr;
	}

	/// <summary>
	/// Runs after Awake on first activation as well, when isNeedUpdate is still false, so no lookup
	/// happens before Init. On later enables it undoes the button disabling done by the bag and
	/// card-set click handlers.
	/// </summary>
	private void OnEnable()
	{
		btnEnterBag.isEnabled = true;
		btnCardSet.isEnabled = true;
		if (this.isNeedUpdate)
		{
			this.UpdateView();
			ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
			if (activityContainer != null)
			{
				activityContainer.UpdateNewByActivityId(this.mActivityId);
			}
		}
	}

	private void Update()
	{
		// Requires both flags so that the scale-down, the close sound and the destroy request
		// happen only once per panel.
		if (invalid && !destroyed)
		{
			GameObject mainContainer = transform.FindChild("MainContainer").gameObject;
			PopupScale.ScaleDownAndDestory(mainContainer, this.gameObject);
			NGUITools.PlaySound(closeSound);
			destroyed = true;
		}
	}

	public void UpdateView()
	{
		Activity a = ActivityMgr.Instance.GetItemById(this.mActivityId);
		// Joins the start and stop times with "~"; the result fills {0} in RuleDesc on the next
		// line.
		string timeStr = GameConfig.PropCron.GetChineseString(a.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(a.Config.StopTm);
		this.labelTips.text = ColorSkillComment(string.Format(a.Config.RuleDesc, timeStr));
		this.labelTitle.text = a.Config.Title;
		this.UpdateProgress();

		// A CheckTime result of 0 is treated as inside the activity's time window; any other value
		// disables the commit button.
		bool isActive = a.CheckTime(GApplication.ServerTime) == 0;
		bool isEnable = true;
		// For sign-in the button is enabled only if the player has not signed today. The bootcamp
		// block changes only the label, not whether the button is enabled. Example: active, not
		// blocked and already signed gives Label_454 and a disabled button.
		if (a.Config.ClassName.Contains("ActivitySignIn"))
		{
			bool isSigned = PlayerData.IsTodaySigned();
			bool isBootcamp = BootcampMgr.Instance.CheckBlockById((int)BootcampData.StepType.Signin, false);
			isEnable = !isSigned;

			UILabel labelBtnCommit = btnCommit.transform.GetComponentInChildren<UILabel>();
			if (!isActive)
			{
				labelBtnCommit.text = Localization.Get("Label_341");
			}
			else
			{
				if (isBootcamp)
				{
					labelBtnCommit.text = Localization.Get("Label_341");
				}
				else
				{
					if (isSigned)
					{
						labelBtnCommit.text = Localization.Get("Label_454");
					}
					else
					{
						labelBtnCommit.text = Localization.Get("Label_341");
					}
				}
			}
		}

		// For activities other than sign-in, isEnable stays true, so the button and its scale
		// tween follow isActive alone.
		this.btnCommit.isEnabled = isActive && isEnable;
		this.btnCommit.transform.GetComponent<TweenScale>().enabled = isActive && isEnable;

		// The shortcut list refreshes in a coroutine, so its rows may update after this method has
		// returned.
		StartCoroutine(mShortcutContainer.UpdateView(this.mActivityId));
		this.isNeedUpdate = false;
	}

	/// <summary>
	/// Sorts a copy of DelAche ascending. The achievement with the largest id supplies the target
	/// Finish.Num, and the one with the smallest id supplies the current count, clamped to the
	/// target. Example: ids [12,10,11] sort to [10,11,12]; if achievement 10 has Num 7 and
	/// achievement 12 finishes at 5, the bar shows 5/5 and progressBg is 1.0. At least one id is
	/// required.
	/// </summary>
	public void UpdateProgress()
	{
		Activity activity = ActivityMgr.Instance.GetItemById(this.mActivityId);
		List<int> sortDelacheList = new List<int>(activity.Config.DelAche);
		sortDelacheList.Sort((x, y) => { return x - y; });

		Achievement endAchi = AchievementMgr.Instance.GetItemById(sortDelacheList[sortDelacheList.Count - 1]);
		Achievement firstAchi = AchievementMgr.Instance.GetItemById(sortDelacheList[0]);
		int firstNum = (firstAchi.Num > endAchi.Config.Finish.Num) ? endAchi.Config.Finish.Num : firstAchi.Num;

		// The doubled braces survive Format, so with a target of 5 the counter gets "{0}/5" and
		// fills {0} with its rolling value.
		this.progress.GetComponentInChildren<UILabelCounter>().strFormat = string.Format("{{0}}/{0}", endAchi.Config.Finish.Num);
		this.progress.SetPoint(firstNum, endAchi.Config.Finish.Num);
		this.progressBg.value = (float)firstNum / endAchi.Config.Finish.Num;
	}

	public void CheckProgressThumb(UISlider slider)
	{
		Transform progThumb = slider.thumb;
		UISprite shining = progThumb.Find("Thumb").GetComponent<UISprite>();
		// The shine sprite shows only while the value lies strictly between 0.05 and 0.95.
		shining.enabled = (slider.value > 0.05 && slider.value < 0.95) ? true : false;
	}

	// Color the skill comment context
	private static string ColorSkillComment(string comment)
	{
		// The second pass runs on the output of the first, so '$' markers get the first color and
		// '<' markers the second in the same string.
		string strTemp = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
		string strTemp2 = GalaxyUtility.StrUtility.ColorString(strTemp, '<', "[3399FF]");

		return strTemp2;
	}

	private void OnClickButtonEnterBag(GameObject go)
	{
		// A bootcamp step that blocks this button stops the click before anything changes.
		if (BootcampMgr.Instance.CheckBlockById((int)BootcampData.StepType.BagInGeneralActivity1, true))
			return;

		// Disabling the button blocks repeat clicks while loading; OnEnable re-enables it.
		this.btnEnterBag.isEnabled = false;
		Loading.Begin(0.4f);

		// When the bag data is not loaded yet, only the item request is sent here, and this method
		// does not start the Bag scene load.
		if (ExtendBagMgr.Instance.IsLoaded)
		{
			StartCoroutine(GApplication.LoadLevel("Bag"));
		}
		else
		{
			Server.Send(NetProtocol.Server.getItem());
		}
	}

	private void OnButtonCardSetClick(GameObject button)
	{
		if (BootcampMgr.Instance.CheckBlockById((int)BootcampData.StepType.UnionInGeneralActivity, true))
			return;

		// Like the bag button: disabled against repeat clicks, and when card data is missing, only
		// the server request is sent.
		this.btnCardSet.isEnabled = false;
		if (OpenedCardMgr.Instance.IsLoaded)
		{
			ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
			if (activityContainer != null)
			{
				// Both panels' ScaleAnims are disabled before the scene change, and
				// UIButtonReturn.special is set before loading CardSet.
				ScaleAnim scaleAnimActivityCont = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
				if (scaleAnimActivityCont != null) scaleAnimActivityCont.enabled = false;
			}

			ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
			if (scaleAnim != null) scaleAnim.enabled = false;
			scaleAnim = null;

			UIButtonReturn.special = true;
			UIWindowManager.LoadScene("CardSet");
		}
		else
		{
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
	}

	/// <summary>
	/// Returns false unless the reward prop and its bag sprite are active, so OnGetReward skips the
	/// wait. Otherwise it reveals the bag button and flies a copy of the thumbnail sprite onto it.
	/// </summary>
	private bool GetRewardBag(RewardProp rewardProp)
	{
		if (!NGUITools.GetActive(rewardProp)) return false;
		if (!NGUITools.GetActive(rewardProp.ExtendBag)) return false;

		int num = rewardProp.GetNum();

		UISprite thumbNail = rewardProp.ExtendBag;
		this.btnEnterBag.gameObject.SetActive(true);
		UISprite buttonBagSprite = this.btnEnterBag.GetComponent<UISprite>();
		GameObject flyIcon;
		flyIcon = UIFlyTo.Begin(thumbNail.gameObject, buttonBagSprite.gameObject, "Prefabs/UI/Battle/BattleResultBag", num);
		flyIcon.GetComponent<UISprite>().spriteName = thumbNail.spriteName;

		return true;
	}

	/// <summary>
	/// Returns false unless a card thumbnail is active; otherwise it reveals the card-set button
	/// and flies the card onto it for one second.
	/// </summary>
	private bool GetRewardCard(RewardProp rewardProp)
	{
		if (!NGUITools.GetActive(rewardProp)) return false;
		if (!NGUITools.GetActive(rewardProp.CardSmall)) return false;

		this.btnCardSet.gameObject.SetActive(true);

		CardSmall cardSmall = rewardProp.CardSmall;
		int num = rewardProp.GetNum();
		UIFlyTo flyIcon = NGUITools.AddMissingComponent<UIFlyTo>(cardSmall.gameObject);
		flyIcon.FlyTo(cardSmall.gameObject, this.btnCardSet.gameObject, num, 1.0f);

		return true;
	}

	/// <summary>
	/// Applies only when the money reward is a coin type. The label first shows PlayerData.Coin
	/// minus the achievement's configured coin reward, and after 0.8 s increaseCoinNum counts up to
	/// PlayerData.Coin. Example: 1500 coins with a 300 reward shows 1200, then counts to 1500.
	/// </summary>
	private bool GetRewardCoin(MoneyReward rewardMoney, int achiId)
	{
		if (!NGUITools.GetActive(rewardMoney)) return false;
		if (rewardMoney.GetMoneyType() != (int)MoneyData.Type.Coin) return false;

		Achievement achi = AchievementMgr.Instance.GetItemById(achiId);
		this.ownCoin.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Coin - achi.Config.Reward.Coin).ToString();

		TweenColorAnim tweenColor = this.ownCoin.GetComponent<TweenColorAnim>();
		// The fade-in tween is added and played only the first time; a later coin reward finds the
		// component and skips the fade.
		if (tweenColor == null)
		{
			TweenColorAnim tweenColorAnim = this.ownCoin.AddComponent<TweenColorAnim>();
			tweenColorAnim.Play(new Color(1.0f, 1.0f, 1.0f, 0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}

		UISprite thumbNail = this.ownCoin.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num);

		// Invoke calls the method by its name string, so renaming increaseCoinNum needs this
		// string changed too.
		Invoke("increaseCoinNum", 0.8f);

		return true;
	}

	/// <summary>
	/// Starts the count from the label's current text, which must parse as an integer, so it
	/// depends on GetRewardCoin having written a plain number there. It then marks every OwnCoin
	/// display dirty.
	/// </summary>
	private void increaseCoinNum()
	{
		GameObject moneyLabel = this.ownCoin.transform.FindChild("Number").gameObject;
		UILabel numLabel = moneyLabel.GetComponent<UILabel>();
		LabelNumValueChange numChanger = NGUITools.AddMissingComponent<LabelNumValueChange>(moneyLabel);
		numChanger.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Coin);

		GameObject sfxIcon = this.ownCoin.transform.FindChild("IncreaseSfx").gameObject;
		sfxIcon.transform.GetComponent<UISprite>().enabled = true;
		SpriteAnim spriteAnim = sfxIcon.AddMissingComponent<SpriteAnim>();
		spriteAnim.PlayLoop(30, 1.0f);

		OwnCoin[] cArr = GameObject.FindObjectsOfType<OwnCoin>();
		if (cArr != null && cArr.Length > 0)
		{
			foreach (OwnCoin c in cArr)
			{
				c.SetDirty();
			}
		}
	}

	/// <summary>
	/// Same sequence as GetRewardCoin, for ingot rewards and the ingot display.
	/// </summary>
	private bool GetRewardIngot(MoneyReward rewardMoney, int achiId)
	{
		if (!NGUITools.GetActive(rewardMoney)) return false;
		if (rewardMoney.GetMoneyType() != (int)MoneyData.Type.Ingot) return false;

		Achievement achi = AchievementMgr.Instance.GetItemById(achiId);
		this.ownIngot.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Ingot - achi.Config.Reward.Ingot).ToString();

		TweenColorAnim tweenColor = this.ownIngot.GetComponent<TweenColorAnim>();
		if (tweenColor == null)
		{
			TweenColorAnim tweenColorAnim = this.ownIngot.AddComponent<TweenColorAnim>();
			tweenColorAnim.Play(new Color(1.0f, 1.0f, 1.0f, 0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}

		UISprite thumbNail = this.ownIngot.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardMoney.GetNum();
		UIFlyTo.Begin(rewardMoney.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultIngot", num);

		Invoke("increaseIngotNum", 0.8f);

		return true;
	}

	private void increaseIngotNum()
	{
		GameObject soulLabel = this.ownIngot.transform.FindChild("Number").gameObject;
		UILabel numLabel = soulLabel.GetComponent<UILabel>();
		LabelNumValueChange numChanger = NGUITools.AddMissingComponent<LabelNumValueChange>(soulLabel);
		numChanger.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Ingot);

		// Marks every OwnIngot display dirty; the soul, black diamond and skill point counters
		// update only this panel's own label.
		OwnIngot[] iArr = GameObject.FindObjectsOfType<OwnIngot>();
		if (iArr != null && iArr.Length > 0)
		{
			foreach (OwnIngot i in iArr)
			{
				i.SetDirty();
			}
		}
	}

	/// <summary>
	/// Same sequence as GetRewardCoin, for soul rewards, which come from the shortcut's RewardSoul
	/// rather than RewardMoney.
	/// </summary>
	private bool GetRewardSoul(MoneyReward rewardSoul, int achiId)
	{
		if (!NGUITools.GetActive(rewardSoul)) return false;
		if (rewardSoul.GetMoneyType() != (int)MoneyData.Type.Soul) return false;

		Achievement achi = AchievementMgr.Instance.GetItemById(achiId);
		this.ownSoul.transform.GetComponentInChildren<UILabel>().text = (PlayerData.Soul - achi.Config.Reward.Soul).ToString();

		TweenColorAnim tweenColor = this.ownSoul.GetComponent<TweenColorAnim>();
		if (tweenColor == null)
		{
			TweenColorAnim tweenColorAnim = this.ownSoul.AddComponent<TweenColorAnim>();
			tweenColorAnim.Play(new Color(1.0f, 1.0f, 1.0f, 0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}

		UISprite thumbNail = this.ownSoul.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardSoul.GetNum();
		UIFlyTo.Begin(rewardSoul.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultSoul", num);

		Invoke("increaseSoulNum", 0.8f);

		return true;
	}

	private void increaseSoulNum()
	{
		GameObject soulLabel = this.ownSoul.transform.FindChild("Number").gameObject;
		UILabel numLabel = soulLabel.GetComponent<UILabel>();
		LabelNumValueChange numChanger = NGUITools.AddMissingComponent<LabelNumValueChange>(soulLabel);
		numChanger.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.Soul);
	}

	/// <summary>
	/// Same sequence for black diamond; here the tween is added with AddMissingComponent rather
	/// than AddComponent.
	/// </summary>
	private bool GetRewardBlackDiamond(MoneyReward rewardBlackDiamond, int achiId)
	{
		if (!NGUITools.GetActive(rewardBlackDiamond)) return false;
		if (rewardBlackDiamond.GetMoneyType() != (int)MoneyData.Type.BlackDiamond) return false;

		Achievement achi = AchievementMgr.Instance.GetItemById(achiId);
		this.ownblackDiamond.transform.GetComponentInChildren<UILabel>().text = (PlayerData.BlackDiamond - achi.Config.Reward.BlackDiamond).ToString();

		TweenColorAnim tweenColor = this.ownblackDiamond.GetComponent<TweenColorAnim>();
		if (tweenColor == null)
		{
			TweenColorAnim tweenColorAnim = this.ownblackDiamond.AddMissingComponent<TweenColorAnim>();
			tweenColorAnim.Play(new Color(1.0f, 1.0f, 1.0f, 0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}

		UISprite thumbNail = this.ownblackDiamond.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardBlackDiamond.GetNum();
		UIFlyTo.Begin(rewardBlackDiamond.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", num);

		Invoke("increaseBlackDiamondNum", 0.8f);

		return true;
	}

	private void increaseBlackDiamondNum()
	{
		GameObject soulLabel = this.ownblackDiamond.transform.FindChild("Number").gameObject;
		UILabel numLabel = soulLabel.GetComponent<UILabel>();
		LabelNumValueChange numChanger = NGUITools.AddMissingComponent<LabelNumValueChange>(soulLabel);
		numChanger.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.BlackDiamond);
	}

	/// <summary>
	/// Same sequence for skill points, read from the shortcut's RewardSkillPoint.
	/// </summary>
	private bool GetRewardSkillPoint(MoneyReward rewardSkillPoint, int achiId)
	{
		if (!NGUITools.GetActive(rewardSkillPoint)) return false;
		if (rewardSkillPoint.GetMoneyType() != (int)MoneyData.Type.SkillPoint) return false;

		Achievement achi = AchievementMgr.Instance.GetItemById(achiId);
		this.ownskillPoint.transform.GetComponentInChildren<UILabel>().text = (PlayerData.SkillPoint - achi.Config.Reward.SkillPoint).ToString();

		TweenColorAnim tweenColor = this.ownskillPoint.GetComponent<TweenColorAnim>();
		if (tweenColor == null)
		{
			TweenColorAnim tweenColorAnim = this.ownskillPoint.AddMissingComponent<TweenColorAnim>();
			tweenColorAnim.Play(new Color(1.0f, 1.0f, 1.0f, 0f), new Color(1.0f, 1.0f, 1.0f, 1.0f), 1.0f, GCurve.GetCurve(GCurve.CurveType.SPEED_DOWN));
		}

		UISprite thumbNail = this.ownskillPoint.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardSkillPoint.GetNum();
		UIFlyTo.Begin(rewardSkillPoint.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultSkillPoint", num);

		Invoke("increaseSkillPointNum", 0.8f);

		return true;
	}

	private void increaseSkillPointNum()
	{
		GameObject soulLabel = this.ownskillPoint.transform.FindChild("Number").gameObject;
		UILabel numLabel = soulLabel.GetComponent<UILabel>();
		LabelNumValueChange numChanger = NGUITools.AddMissingComponent<LabelNumValueChange>(soulLabel);
		numChanger.ChangeValueFromTo(int.Parse(numLabel.text), PlayerData.SkillPoint);
	}

	/// <summary>
	/// Fragment rewards have no pre-reward label. The display fades in through its TweenAlpha, and
	/// OwnFragment refreshes itself after 0.8 s, so both components must be on ownFragment.
	/// </summary>
	private bool GetRewardFragment(MoneyReward rewardFragment)
	{
		if (!NGUITools.GetActive(rewardFragment)) return false;
		if (rewardFragment.GetMoneyType() != (int)MoneyData.Type.Fragment) return false;

		TweenAlpha tweenAlpha = this.ownFragment.GetComponent<TweenAlpha>();
		tweenAlpha.PlayForward();
		UISprite thumbNail = this.ownFragment.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardFragment.GetNum();
		UIFlyTo.Begin(rewardFragment.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultFragment", num);
		this.ownFragment.GetComponent<OwnFragment>().UpdateAfterSeconds(0.8f);

		return true;
	}

	/// <summary>
	/// Same as GetRewardFragment, using the iron display and its OwnIron component.
	/// </summary>
	private bool GetRewardIron(MoneyReward rewardIron)
	{
		if (!NGUITools.GetActive(rewardIron)) return false;
		if (rewardIron.GetMoneyType() != (int)MoneyData.Type.Iron) return false;

		TweenAlpha tweenAlpha = this.ownIron.GetComponent<TweenAlpha>();
		tweenAlpha.PlayForward();
		UISprite thumbNail = this.ownIron.transform.FindChild("Icon").GetComponent<UISprite>();
		int num = rewardIron.GetNum();
		UIFlyTo.Begin(rewardIron.gameObject, thumbNail.gameObject, "Prefabs/UI/Battle/BattleResultIron", num);
		this.ownIron.GetComponent<OwnIron>().UpdateAfterSeconds(0.8f);

		return true;
	}

	/// <summary>
	/// Lets callers without a reference trigger the reward sequence; it does nothing when no panel
	/// is open.
	/// </summary>
	public static void MyGetReward(int achiId)
	{
		GeneralActivityContainer generalActivityContainer = GameObject.FindObjectOfType<GeneralActivityContainer>();
		if (generalActivityContainer != null)
		{
			generalActivityContainer.GetReward(achiId);
		}
	}

	/// <summary>
	/// Refreshes only the progress bar, not the labels, the commit button or the shortcuts.
	/// </summary>
	public static void MyUpdateView()
	{
		GeneralActivityContainer generalActivityContainer = GameObject.FindObjectOfType<GeneralActivityContainer>();
		if (generalActivityContainer != null)
		{
			generalActivityContainer.UpdateProgress();
		}
	}

	public void GetReward(int achiId)
	{
		// Ends the Loading indicator before the reward animations begin.
		Loading.End();
		StartCoroutine(OnGetReward(achiId));
	}

	/// <summary>
	/// Shows the mask for the whole sequence and hides it at the end. Coin, ingot, fragment and
	/// iron all read RewardMoney, and each checks a different money type, so only one of those four
	/// can fire for a single RewardMoney. Example: bag plus coin waits 0.8 + 1.6 = 2.4 s before the
	/// mask hides.
	/// </summary>
	private IEnumerator OnGetReward(int achiId)
	{
		UIWindowManager mgr = GameObject.FindObjectOfType<UIWindowManager>();
		mgr.ShowMask(); 

		UIShortcutActivityGeneralReward shortcut = this.mShortcutContainer.GetShortcutById(achiId);
		if (GetRewardBag(shortcut.RewardProp))
		{
			yield return new WaitForSeconds(rewardInterval);
			MainContainer mainContainer = GameObject.FindObjectOfType<MainContainer>();
			if (mainContainer != null)
			{
				mainContainer.UpdateNewCountExtendBag();
			}
		}

		if (GetRewardCard(shortcut.RewardProp))
		{
			// The card branch also calls UpdateNewCountExtendBag, the same refresh as the bag
			// branch.
			yield return new WaitForSeconds(rewardInterval);
			MainContainer mainContainer = GameObject.FindObjectOfType<MainContainer>();
			if (mainContainer != null)
			{
				mainContainer.UpdateNewCountExtendBag();
			}
		}

		if (GetRewardCoin(shortcut.RewardMoney, achiId))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		if (GetRewardIngot(shortcut.RewardMoney, achiId))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		if (GetRewardSoul(shortcut.RewardSoul, achiId))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		if (GetRewardBlackDiamond(shortcut.RewardBlackDiamond, achiId))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}
		
		if (GetRewardSkillPoint(shortcut.RewardSkillPoint, achiId))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		if (GetRewardFragment(shortcut.RewardMoney))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		if (GetRewardIron(shortcut.RewardMoney))
		{
			yield return new WaitForSeconds(rewardInterval * 2.0f);
		}

		// The full view and the activity list's new-marker are refreshed only after every
		// animation's wait has passed.
		mgr.HideMask();

		this.UpdateView();
		ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
		if (activityContainer != null)
		{
			activityContainer.UpdateNewByActivityId(this.mActivityId);
		}
	}

	/// <summary>
	/// Ignores the click unless the activity exists and is inside its time window. It requests the
	/// reward only when the achievement is not marked finished and its count has reached the
	/// target.
	/// </summary>
	public void OnClickShortcut(UIShortcutActivityGeneralReward shortcut)
	{
		Activity activity = ActivityMgr.Instance.GetItemById(this.mActivityId);
		if(activity == null)
		{
			return;
		}

		int activeState = activity.CheckTime(GApplication.ServerTime);
		if (activeState != 0)
		{
			return;
		}
		
		int id = shortcut.Id;
		Achievement achievement = AchievementMgr.Instance.GetItemById(id);

		if (!achievement.IsFinished && achievement.Num >= achievement.Config.Finish.Num)
		{
			achievement.GetReward();
		}
	}

	/// <summary>
	/// While a MatchWaitContainer is showing, a hint appears instead. Otherwise both ScaleAnims are
	/// disabled, the Recharge scene loads, and the flag makes OnEnable refresh on return.
	/// </summary>
	private void OnClickRecharge(GameObject go)
	{
		MatchWaitContainer matchWaitContainer = GameObject.FindObjectOfType<MatchWaitContainer>();
		if(matchWaitContainer!=null && matchWaitContainer.isShowing)
		{
			HintContainer.Create(GameConfig.Prop.GetText(22004));
			return;
		}

		ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
		if (activityContainer != null)
		{
			ScaleAnim scaleAnimActivityCont = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
			if (scaleAnimActivityCont != null) scaleAnimActivityCont.enabled = false;
		}

		ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
		if (scaleAnim != null) scaleAnim.enabled = false;
		scaleAnim = null;

		UIButtonReturn.special = true;
		UIWindowManager.LoadScene("Recharge");
		this.isNeedUpdate = true;
	}

	private void OnClickSignIn(GameObject go)
	{
		// A blocking bootcamp step stops the click before the mask check or any hiding.
		if (BootcampMgr.Instance.CheckBlockById((int)BootcampData.StepType.Signin, true))
			return;

		MatchWaitContainer matchWaitContainer = GameObject.FindObjectOfType<MatchWaitContainer>();
		if(matchWaitContainer!=null && matchWaitContainer.isShowing)
		{
			HintContainer.Create(GameConfig.Prop.GetText(22004));
			return;
		}

		ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
		if (activityContainer != null)
		{
			activityContainer.Hide();
		}
		// Both panels are hidden before the tagged button is looked up, so they close even if that
		// button is missing and the method returns early.
		this.Hide();

		GameObject btnToReward = GameObject.FindGameObjectWithTag("BtnOpenRewardPanel");
		if (btnToReward == null)
			return;

		// The state is set before OnClick is sent so that the opened reward panel reads the
		// sign-in state.
		RewardInfoContainer.mState = RewardInfoContainer.DefaultValue.Signin;
		btnToReward.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		this.isNeedUpdate = true;
	}

	private void OnClickShop(GameObject go)
	{
		MatchWaitContainer matchWaitContainer = GameObject.FindObjectOfType<MatchWaitContainer>();
		if(matchWaitContainer!=null && matchWaitContainer.isShowing)
		{
			HintContainer.Create(GameConfig.Prop.GetText(22004));
			return;
		}

		ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
		if (activityContainer != null)
		{
			ScaleAnim scaleAnimActivityCont = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
			if (scaleAnimActivityCont != null) scaleAnimActivityCont.enabled = false;
		}

		ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
		if (scaleAnim != null) scaleAnim.enabled = false;
		scaleAnim = null;

		// The ScaleAnims are disabled and special is set before the tagged button lookup, so they
		// stay that way if the button is missing.
		UIButtonReturn.special = true;

		GameObject btnEnterShop = GameObject.FindGameObjectWithTag("BtnEnterShopMystery");
		if (btnEnterShop == null)
			return;

		// shopType is set before the OnClick message so that the shop opens with that type.
		ShopMain.shopType = 0;
		btnEnterShop.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		this.isNeedUpdate = true;
	}

}

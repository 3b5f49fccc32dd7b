/*
 * Shows a gift-pack activity popup and plays the reward animation for it. UpdateView reads the
 * activity config and its first linked achievement, picks a reward kind (currency, card or item)
 * and fills the matching panel. Clicking commit sends a server request. GetReward then hides the
 * button, plays the animation chosen by rewardState and refreshes any ActivityContainer list. The
 * static instance is shared by Instance, GetInstance and Update, and is cleared when Update closes
 * the popup after Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalaxyUtility;

public class GiftPack1ActivityContainer : MonoBehaviour
{
    //浮现背景音乐
    public AudioClip openSound;
    //消除背景音乐
    public AudioClip closeSound;
    //设置背景类别
    protected bool invalid = false;
    /// <summary>
    /// Guards Update so that the scale-down, close sound and instance reset run only once after
    /// Hide sets invalid.
    /// </summary>
    protected bool destroyed = false;
    //获得活动id
    private int mActivityId;
    //获得成就id
    private int mAchievement;
    //奖励延时出现
    public float rewardInterval = 0.8f;

    //奖励活动的描述对象
    private UILabel labelTips;
    //奖励活动的标题对象
    private UILabel labelTitle;
    //奖励活动的按钮
    private UIButton commitButton;

    string PrefabPath;
    string iconName;
    /// <summary>
    /// Holds an amount for currency rewards, but the card or item id when rewardState is 2 or 3.
    /// </summary>
    int reward;
    /// <summary>
    /// Icon code passed to MoneyReward.UpdateView, for example 0 for coin, 1 for ingot or 12 for
    /// elite point.
    /// </summary>
    int icon;
    /// <summary>
    /// The player's balance before the reward, read in UpdateView and later handed to
    /// OwnElitePoint.SetMoeny along with reward.
    /// </summary>
    int money;

    //1有货币奖励,2有卡片奖励,3有道具奖励
    private int rewardState;
    private UIButton btnCardSet;
    private UIButton btnBag;
    /// <summary>
    /// Prefab path from itemPath, loaded by GetRewardItem for item rewards.
    /// </summary>
    private string itemPaths;
    /// <summary>
    /// The item prefab spawned by GetRewardItem, held until DestoryCardBox removes it.
    /// </summary>
    private GameObject newGo;

    private OwnElitePoint ownElitePoint;

    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;
    public AudioClip audioSoleExplode;
    public AudioClip audioSoleGain;

    /// <summary>
    /// Awake sets these to the soul clips, and only the coin and ingot branches of UpdateView
    /// replace them; they are passed to UIFlyTo.Begin.
    /// </summary>
    private AudioClip audioExplode;
    private AudioClip audioGain;

    private static GiftPack1ActivityContainer instance = null;

    public bool BtnCardSetClicked
    {
        get
        {
            // True once onButtonCardSetClick has disabled the card-set button.
            return !btnCardSet.isEnabled;
        }
    }

    //奖励
    public static GiftPack1ActivityContainer GetInstance
    {
        get
        {
            // Returns null for an existing but inactive popup, and never searches or creates,
            // unlike Instance.
            if (null != instance && false == instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }

    public static GiftPack1ActivityContainer Instance
    {
        get
        {
            // Searches the scene on every access and overwrites the cached field, creating the
            // popup only when none exists.
            instance = GameObject.FindObjectOfType(typeof(GiftPack1ActivityContainer)) as GiftPack1ActivityContainer;
            if (null == instance)
            {
                instance = Create();
            }

            return instance;
        }
    }

    //创建
    static GiftPack1ActivityContainer Create()
    {
        GameObject go;

        // Parents the popup under the MainContainer object when one exists, else under the NGUI
        // top root.
        MainContainer mc = GameObject.FindObjectOfType(typeof(MainContainer)) as MainContainer;
        if (mc != null)
        {
            go = mc.gameObject;
        }
        else
        {
            go = NGUIHelper.GetTopRoot().gameObject;
        }

        GameObject preafb = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Give_IngotPoint_Container");
        GameObject container = NGUITools.AddChild(go, preafb);

        return container.GetComponent<GiftPack1ActivityContainer>();
    }

    //隐藏
    public void Hide()
    {
        // Update sees this flag on the next frame and runs the close animation there.
        invalid = true;

        ScaleAnim scaleAnim = transform.GetComponentInChildren<ScaleAnim>();
        if (scaleAnim != null)
        {
            scaleAnim.enabled = true;
        }

        scaleAnim = null;
    }

    //初始化
    public void Init(int id)
    {
        // Must run after Awake, because UpdateView writes to the labels that Awake looks up.
        mActivityId = id;

        UpdateView();
    }

    //加载第一次
    void Awake()
    {
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitButton = transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>();

        audioExplode = audioSoleExplode;
        audioGain = audioSoleGain;

        ownElitePoint = transform.Find("Own_ElitePoint").GetComponent<OwnElitePoint>();

        btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
        btnBag = transform.FindChild("ButtonBag").GetComponent<UIButton>();
        // Stays hidden until GetRewardCard shows it for a card reward.
        btnCardSet.gameObject.SetActive(false); //这个按钮默认设置成false

        // Defaults to a currency reward, an empty item path and the ingot flight prefab until
        // UpdateView overrides them.
        rewardState = 1;
        itemPaths = "";
        PrefabPath = "Prefabs/UI/Battle/BattleResultIngot";

        UIEventListener.Get(commitButton.gameObject).onClick = OnClickCommit;
        UIEventListener.Get(btnCardSet.gameObject).onClick = onButtonCardSetClick;
        UIEventListener.Get(btnBag.gameObject).onClick = onButtonBagClick;
        // Tapping the small reward card opens its detail view through onCardClick.
        UIEventListener.Get(transform.FindChild("MainContainer/Rewardka/Reward_Prop/Item/Card_Small").gameObject).onClick = onCardClick;
    }
    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            // Clearing the static makes GetInstance return null and lets Instance find or create a
            // fresh popup.
            instance = null;
            destroyed = true;
        }
    }

    //更新View对象,每次点活动缩略图时
    public void UpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);

        // Only the first achievement id in DelAche is used; an empty collection throws here.
        mAchievement = activity.Config.DelAche[0];

        // Both branches fill RuleDesc's format placeholder, with the fixed TimeDesc text or with a
        // start~stop range built from the cron times.
        if (activity.Config.Static > 0)
        {
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, activity.Config.TimeDesc));
        }
        else
        {
            string times = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~"
                         + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, times));
        }

        labelTitle.text = activity.Config.Title;

		GameConfig.AchievementData achievementData = GameConfig.Prop.propAchievement.Get(mAchievement);

		// The reward checks have no else, so the last positive field wins. For example, Coin 100
		// and Ingot 5 end with reward 5, icon 1 and the ingot prefab and sounds. The Soul through
		// ElitePoint branches leave the audio clips as they were.
		if (achievementData.Reward.Coin>0)
		{
			reward = achievementData.Reward.Coin;
			icon = 0;
			money = PlayerData.Coin;
			iconName = "icon_coin";
			PrefabPath = "Prefabs/UI/Battle/BattleResultCoin";
            audioExplode = audioCoinExplode;
            audioGain = audioCoinGain;
		}

		if (achievementData.Reward.Ingot>0)
		{
			reward = achievementData.Reward.Ingot;
			icon = 1;
			money = PlayerData.Ingot;
            iconName = "icon_ingot";
			PrefabPath = "Prefabs/UI/Battle/BattleResultIngot";
            audioExplode = audioIngotExplode;
            audioGain = audioIngotGain;
		}
		
		if (achievementData.Reward.Soul>0)
		{
			reward = achievementData.Reward.Soul;
			icon = 2;
			money = PlayerData.Soul;
            iconName = "icon_soul";
			PrefabPath = "Prefabs/UI/Battle/BattleResultSoul";
		}

		if (achievementData.Reward.Iron>0)
		{
			reward = achievementData.Reward.Iron;
			icon = 10;
			money = PlayerData.Iron;
            iconName = "icon_Iron";
			PrefabPath = "Prefabs/UI/Battle/BattleResultIron";
		}
		
		if (achievementData.Reward.Fragment>0)
		{
			reward = achievementData.Reward.Fragment;
			icon = 11;
			money = PlayerData.Fragment;
            iconName = "icon_fragment";
			PrefabPath = "Prefabs/UI/Battle/BattleResultFragment";
		}
		
		if (achievementData.Reward.BlackDiamond>0)
		{
			reward = achievementData.Reward.BlackDiamond;
			icon = 8;
			money = PlayerData.BlackDiamond;
            iconName = "icon_black_diamond";
			PrefabPath = "Prefabs/UI/Battle/BattleResultBlackDiamond";
		}
		
		if (achievementData.Reward.ElitePoint>0)
		{
			reward = achievementData.Reward.ElitePoint;
			icon = 12;
			money = PlayerData.ElitePoint;
            iconName = "icon_ElitePoint";
			PrefabPath = "Prefabs/UI/Battle/BattleResultElitePoint";
		}
		
		// The card and item checks come last and switch rewardState, so their id overrides any
		// currency amount set above.
		if (achievementData.Reward.CardID>0)
		{
			reward = achievementData.Reward.CardID;
			rewardState = 2;
		}

		if (achievementData.Reward.ItemID>0)
		{
			itemPaths = itemPath(achievementData.Reward.ItemID);
			reward = achievementData.Reward.ItemID;
			rewardState = 3;
		}

		// Currency rewards show the Money_Reward panel with the chosen icon code and amount.
		if (rewardState==1)
		{
			MoneyReward reward_money = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();
			transform.FindChild("MainContainer/Reward").gameObject.SetActive (true);
			NGUITools.SetActive(reward_money.gameObject, true);
			reward_money.UpdateView(icon, reward);
		}

		// Cards and items share the Reward_Prop panel: cards go through UpdateCardInfo with 0,
		// item boxes through UpdateCardBoxInfo with 1.
		if (rewardState==2 || rewardState==3)
		{
			RewardProp rewardka = transform.FindChild("MainContainer/Rewardka/Reward_Prop").GetComponent<RewardProp>();
			transform.FindChild("MainContainer/Rewardka").gameObject.SetActive (true);
			NGUITools.SetActive(rewardka.gameObject, true);

			if (rewardState==2)
			{
				rewardka.UpdateCardInfo(reward,0);
			}

			if (rewardState==3)
			{
				rewardka.UpdateCardBoxInfo(reward,1);
			}
		}

		// These decoration nodes are optional in the prefab, so each is null-checked.
		Transform titleRewardTransform = transform.FindChild("MainContainer/TitleReward");
		if (titleRewardTransform != null)
		{
			titleRewardTransform.gameObject.SetActive (true);
		}
		
		Transform lineTransform = transform.FindChild("MainContainer/Line");
		if (lineTransform != null)
		{
			lineTransform.gameObject.SetActive (true);
		}

        UpdateButton();
    }

	string itemPath(int itemID)
	{

		// Ids 1 to 6 pick a colored card prefab; any other id, such as 0 or 7, falls back to the
		// normal card prefab, the same as id 1.
		string PathName = "Prefabs/UI/Battle/BattleResultNormalCard";

		if (itemID==1)
			PathName = "Prefabs/UI/Battle/BattleResultNormalCard";

		if (itemID==2)
			PathName = "Prefabs/UI/Battle/BattleResultBlueCard";

		if (itemID==3)
			PathName = "Prefabs/UI/Battle/BattleResultPurpleCard";

		if (itemID==4)
			PathName = "Prefabs/UI/Battle/BattleResultOrangeCard";

		if (itemID==5)
			PathName = "Prefabs/UI/Battle/BattleResultRedCard";

		if (itemID==6)
			PathName = "Prefabs/UI/Battle/BattleResultGreenCard";

		return PathName;
	}

    //更新按钮
    public void UpdateButton()
    {
        // Only ever disables the button. A finished achievement also gets the Label_435 text, and
        // an activity whose StartTm is later than server time is disabled too. Both cases can
        // apply at once.
        Achievement achievement = AchievementMgr.Instance.GetItemById(mAchievement);
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        GameConfig.ActivityData config = activity.Config;
        if (achievement.IsFinished == true)
        {
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
            commitButton.transform.Find("Label").GetComponent<UILocalize>().key = "Label_435";
        }

        if (activity.Config.StartTm > GApplication.ServerTime)
        {
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
        }
    }

    //让第二个<和$成为不同的颜色
    static string ColorSkillComment(string comment)
    {
        string newComment = StrUtility.ColorString(comment, '$', "[CC66FF]");
        return StrUtility.ColorString(newComment, '<', "[3399FF]");
    }

    //1.领取按钮(礼包领取对应的协议)
    private void OnClickCommit(GameObject go)
    {
        // Sends the request with no arguments and no local check; the reward is handled once
        // GetReward runs.
        Server.Send(NetProtocol.Server.getGiftPack1());
    }

    //1.领取响应协议1是获得
    public void GetReward(int achId)
    {
        Loading.End();

        // Hides the commit button so this popup cannot claim the reward a second time.
        transform.Find("MainContainer/BtnCommit").gameObject.SetActive(false);

		// The achId argument is not compared here; the branch depends only on rewardState from
		// UpdateView.
		if (rewardState==1)
		{
			StartCoroutine(OnGetReward());
		}

		if (rewardState==2)
		{
			StartCoroutine(OnGetRewardCard());
		}

		if (rewardState==3)
		{
			GetRewardItem();
		}

        // Refreshes the activity list at once; the currency and card coroutines refresh it again
        // after their animation.
        ActivityContainer container = GameObject.FindObjectOfType<ActivityContainer>();
        if (container != null)
        {
            container.UpdateView();
            container.UpdateNewByActivityId(mActivityId);
        }
    }

    //获得对应的奖励
    IEnumerator OnGetReward()
    {
        UIWindowManager mgr = GameObject.FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;

        // Gives the panel the old balance and the reward before the flight starts.
        ownElitePoint.SetMoeny(money, reward);

        mgr.ShowMask();

        // With the default rewardInterval of 0.8 this waits 1.6 s while the mask blocks input.
        if (GetRewardElitePoint())
        {
            yield return new WaitForSeconds(rewardInterval * 2);
        }

        mgr.HideMask();

        UpdateButton();

        ActivityContainer container = GameObject.FindObjectOfType<ActivityContainer>();
        if (container != null)
        {
            container.UpdateView();
            container.UpdateNewByActivityId(mActivityId);
        }
    }

    //获得对应的奖励
    IEnumerator OnGetRewardCard()
    {
        UIWindowManager mgr = GameObject.FindObjectOfType(typeof(UIWindowManager)) as UIWindowManager;

        mgr.ShowMask();
		RewardProp rewardCard = transform.FindChild("MainContainer/Rewardka/Reward_Prop").GetComponent<RewardProp>();
        // Only after a card flight was started does it wait 1.6 s and then update the bag count on
        // MainContainer.
        if (GetRewardCard(rewardCard))
        {
            yield return new WaitForSeconds(rewardInterval * 2);

            MainContainer container = GameObject.FindObjectOfType<MainContainer>();
            if (container != null)
            {
                container.UpdateNewCountExtendBag();
            }
        }

        mgr.HideMask();

        ActivityContainer activityContainer = GameObject.FindObjectOfType<ActivityContainer>();
        if (activityContainer != null)
        {
            activityContainer.UpdateView();
            activityContainer.UpdateNewByActivityId(mActivityId);
        }

        UpdateButton();
    }

    //获得钻石购买成就的奖励
    bool GetRewardElitePoint()
    {
        MoneyReward reward_money = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();
        // Returns false, so no flight and no wait, when the money panel is inactive.
        if (!NGUITools.GetActive(reward_money))
        {
            return false;
        }

        TweenAlpha tween = ownElitePoint.GetComponent<TweenAlpha>();
        tween.PlayForward();

        ownElitePoint.SetIcon(iconName);

        UISprite iconSprite = ownElitePoint.transform.FindChild("Icon").GetComponent<UISprite>();
        int num = reward_money.GetNum();
        UIFlyTo.Begin(reward_money.gameObject, iconSprite.gameObject, PrefabPath, num,audioExplode,audioGain);
        // Invoke calls the method by its string name, so renaming increaseElitePoint breaks this
        // call silently.
        Invoke("increaseElitePoint", 0.8f);
        return true;
    }

    private void increaseElitePoint()
    {
        ownElitePoint.SetDirty();
    }

	//获得奖励卡片动画
	bool GetRewardCard(RewardProp rewardProp)
	{
		// Both the reward panel and its small card must be active, or no flight happens.
		if (!NGUITools.GetActive(rewardProp))
		{
			return false;
		}
		
		if (!NGUITools.GetActive(rewardProp.CardSmall))
		{
			return false;
		}

        btnCardSet.gameObject.SetActive(true);
        CardSmall card1 = rewardProp.CardSmall;
		UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(card1.gameObject);

		// The flight target depends on rewardState: the card-set button for a card, the bag button
		// for an item.
		if (rewardState == 2)
		{
			flyTo.FlyTo(card1.gameObject, btnCardSet.gameObject, 1, 1f);
		}

		if (rewardState == 3)
		{
			flyTo.FlyTo(card1.gameObject, btnBag.gameObject, 1, 1f);
		}

        return true;
	}

	//获得卡片宝箱道具奖励对应的路径
	void GetRewardItem()
	{
        // Shows the bag button, spawns the item prefab without a parent and flies it to the bag.
        btnBag.gameObject.SetActive(true);
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(gameObject);
        GameObject box = Resources.Load<GameObject>(itemPaths);
        newGo = (GameObject)GameObject.Instantiate(box);

        newGo.GetComponent<UISprite>().MakePixelPerfect();
        flyTo.FlyTo(newGo, btnBag.gameObject, 1, 0.8f);

        // Removes the spawned item 0.5 s later by name-based Invoke.
        Invoke("DestoryCardBox", 0.5f);
	}

    void DestoryCardBox()
    {
        if (null != newGo)
        {
            GameObject.Destroy(newGo);
        }
    }

    //查看卡牌
    private void onCardClick(GameObject button)
    {
        RewardProp rewardka = transform.FindChild("MainContainer/Rewardka/Reward_Prop").GetComponent<RewardProp>();
        // Opens the shared card display for the reward card, closable by tapping its background.
        CardDisplay display = CardDisplay.Instance;
        display.EnableBackgroundClose(true);
        display.InitData(rewardka.CardSmall.CardId);
        PopupScale popupScale = display.transform.Find("MainContainer").GetComponent<PopupScale>();
        popupScale.enabled = true;
    }

    //查看卡牌集
    private void onButtonCardSetClick(GameObject button)
    {
        // Does nothing when BootcampMgr blocks id 10002.
        if ((BootcampMgr.Instance.CheckBlockById(10002, true) == true) )
        {
            return;
        }

        // Disabled before branching, so BtnCardSetClicked reports true even while the opened cards
        // are still being requested.
        btnCardSet.isEnabled = false;
        // If opened cards are loaded, stops the activity list's ScaleAnim, destroys this popup,
        // sets UIButtonReturn.special and loads CardSet. Otherwise it only requests the cards and
        // leaves the button disabled.
        if (true == OpenedCardMgr.Instance.IsLoaded)
        {
            ActivityContainer actContainer = GameObject.FindObjectOfType<ActivityContainer>();
            if (actContainer != null)
            {
                ScaleAnim scaleAnim = actContainer.transform.GetComponentInChildren<ScaleAnim>();
                if (scaleAnim != null)
                {
                    scaleAnim.enabled = false;
                }

                scaleAnim = null;
            }

            NGUITools.Destroy(gameObject);

            // 预防OpenedCard在注入卡牌时，检测是否图集满了需要提示进入背包操作
            UIButtonReturn.special = true;
            UIWindowManager.LoadScene("CardSet");
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

    //查看背包按钮
    private void onButtonBagClick(GameObject button)
    {
        // Does nothing when BootcampMgr blocks id 10006.
        if ((BootcampMgr.Instance.CheckBlockById(10006, true) == true))
        {
            return;
        }

        btnBag.isEnabled = false;
        // If bag items are loaded, the Bag level loads at once; otherwise only the item request is
        // sent.
        Loading.Begin(0.4f);

        if (true == ExtendBagMgr.Instance.IsLoaded)
        {
            StartCoroutine(GApplication.LoadLevel("Bag"));
        }
        else
        {
            Server.Send(NetProtocol.Server.getItem());
        }
    }
}

/*
 * Shows a single limited-sale offer popup: a card taken from the activity's first linked
 * achievement, its ingot price and the rule text, with a buy button and a card-set shortcut.
 * Instance returns the popup already in the scene or builds one from a prefab, and the caller then
 * passes the activity id to Init, which fills the view. UpdateCard and UpdateButton later restyle
 * the offer and the button from server data and the clock. Clicking buy sends a purchase request
 * with the shown card id, and GetReward then flies the card toward the card-set button under an
 * input mask and refreshes the activity list. Closing takes two steps: Hide flags the popup, and
 * the next Update scales it down and destroys it.
 */
using UnityEngine;
using System.Collections;
using GalaxyUtility;

public class LimitSellActivityContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// Set by Hide and cleared by Instance; Update acts on it once, guarded by destroyed, so an
    /// Instance call made before the next frame keeps the popup open.
    /// </summary>
    protected bool invalid = false;
    /// <summary>
    /// Set once the close animation has started; Instance treats a destroyed popup as absent and
    /// builds a new one.
    /// </summary>
    protected bool destroyed = false;
    private int mActivityId;
    /// <summary>
    /// Holds the first id of the activity's DelAche list and is set in UpdateView; UpdateCard,
    /// UpdateButton and OnClickCommit all read it, so UpdateView must run before them.
    /// </summary>
    private int mAchievment;
    private UILabel labelTips;
    private UILabel labelTitle;
    private UIButton commitButton;
    private UIButton btnCardSet;

    private static NotifyBox.NotifyBoxFunc ny;

    //领奖间隔
    public float rewardInterval = 0.8f;

    /// <summary>
    /// True once the card-set button has been disabled, which onButtonCardSetClick does after
    /// passing the tutorial block check; the button starts enabled but hidden.
    /// </summary>
    public bool BtnCardSetClicked
    {
        get {
            return !btnCardSet.isEnabled;
        }
    }

    public static LimitSellActivityContainer Instance
    {
        get
        {
            // Reuses any popup already in the scene; clearing invalid cancels a Hide that Update
            // has not yet acted on.
            LimitSellActivityContainer container = FindObjectOfType<LimitSellActivityContainer>();
            if (container == null || container.destroyed)
            {
                container = Create();
            }
            else
            {
                container.invalid = false;
            }
            return container;
        }
    }

    /// <summary>
    /// Parents the prefab to MainContainer when one exists, otherwise to the top NGUI root.
    /// </summary>
    private static LimitSellActivityContainer Create()
    {
        GameObject parent;
        MainContainer mainContainer = FindObjectOfType<MainContainer>();
        if (mainContainer != null)
        {
            parent = mainContainer.gameObject;
        }
        else
        {
            parent = NGUIHelper.GetTopRoot().gameObject;
        }
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Limit_Sell_Container");
        GameObject container = NGUITools.AddChild(parent, prefab);
        return container.GetComponent<LimitSellActivityContainer>();
    }

    /// <summary>
    /// Only flags the popup, and the actual close happens in Update. Re-enabling the child
    /// ScaleAnim undoes the disabling done in OnClickCommit.
    /// </summary>
    public void Hide()
    {
        invalid = true;

        ScaleAnim anim = transform.GetComponentInChildren<ScaleAnim>();
        if (anim != null)
        {
            anim.enabled = true;
        }
        anim = null;
    }

    /// <summary>
    /// Must be called before the other update methods, because every method that reads the activity
    /// looks it up by this id.
    /// </summary>
    public void Init(int id)
    {
        mActivityId = id;
        UpdateView();
    }

    void Awake()
    {
        // The child paths are fixed by the prefab; a missing node makes Find return null and the
        // GetComponent call then throws.
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitButton = transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>();
        btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
        // Kept hidden until GetRewardCard shows it as the target of the reward fly animation.
        btnCardSet.gameObject.SetActive(false);
        UIEventListener.Get(commitButton.gameObject).onClick = OnClickCommit;
        UIEventListener.Get(btnCardSet.gameObject).onClick = onButtonCardSetClick;
        UIEventListener.Get(transform.FindChild("MainContainer/Reward/Reward_Prop/Item/Card_Small").gameObject).onClick = onCardClick;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        // Runs once per close, because destroyed blocks repeats while the scale-down animation is
        // still playing.
        if (invalid && !destroyed)
        {
            //移除动画
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            //动画音效
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    public void UpdateView()
    {
        //当前其实是赠送卡片了
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        // Only the first achievement in DelAche drives this popup.
        mAchievment = activity.Config.DelAche[0];
        GameConfig.AchievementData achi = GameConfig.Prop.propAchievement.Get(mAchievment);

        //静态页面
        if (activity.Config.Static > 0)
        {
            // Static activities format RuleDesc with TimeDesc alone as {0}.
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, activity.Config.TimeDesc));
        }
        else
        {
            GameConfig.CardData card = GameConfig.Prop.propCard.Get(achi.Reward.CardID);
            string TimeStr = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            // Non-static text fills {0} with the time range, {1} with the ingot price, {2} with
            // the colored card name and {3} with the required count.
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, TimeStr, achi.Finish.Ingot, card.ColoredName, achi.Finish.Num));
        }
        labelTitle.text = activity.Config.Title;

        RewardProp reward = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        NGUITools.SetActive(reward.gameObject, true);
        reward.UpdateCardInfo(achi.Reward.CardID, 1);
        // The count badge is hidden, and the price shown is the achievement's ingot cost.
        reward.transform.Find("Number").gameObject.SetActive(false);
        reward.transform.Find("Price").GetComponent<GoodsPrice>().UpdateView(1, achi.Finish.Ingot);
    }
    
    /// <summary>
    /// Server-driven refresh: cid is the offered card (0 or less means none), num is the remaining
    /// count, flag 1 or a zero num switches to the Label_432 state, and cost overrides the price
    /// unless it is 0. It ends with UpdateButton, which can replace the button label set here.
    /// </summary>
    public void UpdateCard(int cid, int num, int flag, int cost)
    {
        if (flag == 1 || num == 0)//变更状态为已购买或者已不可用
        {
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
            commitButton.transform.Find("Label").GetComponent<UILocalize>().key = "Label_432";
            commitButton.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("Label_432");
            // num is zeroed so that the remain label text, which is set below while hidden, reads
            // zero.
            num = 0;
            transform.FindChild("MainContainer/Reward/Remain").gameObject.SetActive(false);
        }
        RewardProp reward = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        if (cid > 0)
        {
            Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
            GameConfig.AchievementData achi = GameConfig.Prop.propAchievement.Get(mAchievment);
            if (cost == 0)//可购买并且有卡
            {
                // Example: with cost 0 and an achievement ingot of 300, the price and the {1}
                // placeholder both show 300.
                cost = achi.Finish.Ingot;
            }
            NGUITools.SetActive(reward.gameObject, true);
            reward.UpdateCardInfo(cid, 1);
            reward.transform.Find("Price").GetComponent<GoodsPrice>().UpdateView(1, cost);
            GameConfig.CardData card = GameConfig.Prop.propCard.Get(cid);
            string TimeStr = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, TimeStr, cost, card.ColoredName, achi.Finish.Num));
            UILabel remainLabel = transform.FindChild("MainContainer/Reward/Remain").GetComponent<UILabel>();
            // The label's own UILocalize key serves as the format string, with num as {0}.
            remainLabel.text = string.Format(Localization.Get(remainLabel.GetComponent<UILocalize>().key), num);
        }
        else
        {
            // With no card, the reward, the remaining count and the buy button are all turned off.
            NGUITools.SetActive(reward.gameObject, false);
            transform.FindChild("MainContainer/Reward/Remain").gameObject.SetActive(false);
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
        }
        UpdateButton();
    }

    /// <summary>
    /// A CheckTime result of 0 counts as inside the activity window. Inside it, only a finished
    /// achievement changes the button, to Label_431; outside it the button is always disabled with
    /// Label_501. An unfinished achievement inside the window leaves the button as it was.
    /// </summary>
    public void UpdateButton()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        if (activity.CheckTime(GApplication.ServerTime) == 0)
        {
            Achievement achi = AchievementMgr.Instance.GetItemById(mAchievment);
            if (achi.IsFinished)
            {
                //已经领取
                commitButton.transform.Find("Label").GetComponent<UILocalize>().key = "Label_431";
                commitButton.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("Label_431");
                commitButton.isEnabled = false;
                commitButton.GetComponent<TweenScale>().enabled = false;

                transform.FindChild("MainContainer/Reward/Remain").gameObject.SetActive(false);
            }
        }
        else
        {
            commitButton.transform.Find("Label").GetComponent<UILocalize>().key = "Label_501";
            commitButton.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("Label_501");
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
        }
    }

    /// <summary>
    /// Runs StrUtility.ColorString twice: first on '$' markers with [CC66FF], then on '&lt;'
    /// markers with [3399FF].
    /// </summary>
    private static string ColorSkillComment(string comment)
    {
        string now = StrUtility.ColorString(comment, '$', "[CC66FF]");
        return StrUtility.ColorString(now, '<', "[3399FF]");
    }

    /// <summary>
    /// Buy flow: when the time check fails, it shows hint 22005 and then continues. Only for an
    /// unfinished achievement does it refuse during matchmaking, prompt a recharge when ingots fall
    /// short, and otherwise send the purchase.
    /// </summary>
    void OnClickCommit(GameObject go)
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        if (activity.CheckTime(GApplication.ServerTime) != 0)
        {
            //超时
            HintContainer.Create(GameConfig.Prop.GetText(22005));
        }

        Achievement achi = AchievementMgr.Instance.GetItemById(mAchievment);
        if (!achi.IsFinished)
        {
            MatchWaitContainer container = FindObjectOfType<MatchWaitContainer>();
            if (container != null && container.isShowing)
            {
                //正在匹配等待
                HintContainer.Create(GameConfig.Prop.GetText(22004));
                return;
            }
            // The price check uses the configured achievement ingot. Example: a price of 300 with
            // 250 ingots opens a ConfirmBox whose action loads the Recharge scene.
            int ingot = GameConfig.Prop.propAchievement.Get(mAchievment).Finish.Ingot;
            if (PlayerData.Ingot < ingot)
            {
                ConfirmBox.Create(GameConfig.Prop.GetText(13301, ingot), () => { UIWindowManager.LoadScene("Recharge"); });
                return;
            }

            // The ScaleAnim on the activity list and on this popup are both disabled before the
            // request is sent; Hide re-enables this popup's one.
            ActivityContainer parent = FindObjectOfType<ActivityContainer>();
            if (parent != null)
            {
                ScaleAnim list = parent.transform.GetComponentInChildren<ScaleAnim>();
                if (list != null)
                {
                    list.enabled = false;
                }
                list = null;
            }
            ScaleAnim me = transform.GetComponentInChildren<ScaleAnim>();
            if (me != null)
            {
                me.enabled = false;
            }
            me = null;

            // The card id comes from the card currently shown, so the card set by UpdateCard is
            // the one requested.
            int cid = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>().CardSmall.CardId;
            Server.Send(NetProtocol.Server.buyLimitSell(cid));

            // Disabled so the request cannot be sent twice; nothing in this class enables it
            // again.
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
        }
    }

    /// <summary>
    /// Static entry that forwards to GetReward on whichever popup is open, and does nothing if none
    /// is.
    /// </summary>
    public static void MyGetReward()
    {
        LimitSellActivityContainer container = FindObjectOfType<LimitSellActivityContainer>();
        if (container != null)
        {
            container.GetReward();
        }
    }

    /// <summary>
    /// Closes the loading indicator, starts the reward animation and refreshes the activity list at
    /// once; OnGetReward refreshes the list again after the animation.
    /// </summary>
    public void GetReward()
    {
        Loading.End();
        StartCoroutine(OnGetReward());
        ActivityContainer activityContainer = FindObjectOfType<ActivityContainer>();
        if (activityContainer != null)
        {
            activityContainer.UpdateView();
            activityContainer.UpdateNewByActivityId(mActivityId);
        }
    }

    /// <summary>
    /// The window-manager mask covers the whole sequence, and the wait happens only when a card
    /// actually flew. Example: with rewardInterval at 0.8 the wait is 1.6 seconds. A
    /// UIWindowManager must exist in the scene.
    /// </summary>
    IEnumerator OnGetReward()
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        mgr.ShowMask();

        RewardProp rewardCard = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        if (GetRewardCard(rewardCard))
        {
            //等飞翔特效
            yield return new WaitForSeconds(rewardInterval * 2);

            MainContainer mainContainer = FindObjectOfType<MainContainer>();
            if (mainContainer != null)
            {
                mainContainer.UpdateNewCountExtendBag();
            }
        }

        mgr.HideMask();

        ActivityContainer activityContainer = FindObjectOfType<ActivityContainer>();
        if (activityContainer != null)
        {
            activityContainer.UpdateView();
            activityContainer.UpdateNewByActivityId(mActivityId);
        }

        // Restyles the button last, for example to Label_431 once the achievement reads as
        // finished.
        UpdateButton();
    }

    /// <summary>
    /// Returns false without animating when the reward panel or its card is inactive, for example
    /// after UpdateCard hid it because there was no card.
    /// </summary>
    private bool GetRewardCard(RewardProp rewardProp)
    {
        if (!NGUITools.GetActive(rewardProp) || !NGUITools.GetActive(rewardProp.CardSmall))
        {
            return false;
        }
        btnCardSet.gameObject.SetActive(true);
        CardSmall card = rewardProp.CardSmall;
        UIFlyTo flyTo = NGUITools.AddMissingComponent<UIFlyTo>(card.gameObject);
        // The card's object flies toward btnCardSet, which was made visible just above as the
        // target.
        flyTo.FlyTo(card.gameObject, btnCardSet.gameObject, 1, 1f);
        return true;
    }

    /// <summary>
    /// Tutorial gate: when BootcampMgr blocks id 10002, it returns without disabling the button. If
    /// opened cards are loaded, it disables the activity list's ScaleAnim, destroys this popup and
    /// loads CardSet with UIButtonReturn.special set. Otherwise it only requests the card list and
    /// leaves the button disabled.
    /// </summary>
    void onButtonCardSetClick(GameObject button)
    {
        if (BootcampMgr.Instance.CheckBlockById(10002, true))
        {
            return;
        }

        btnCardSet.isEnabled = false;

        if (OpenedCardMgr.Instance.IsLoaded)
        {
            ActivityContainer container = FindObjectOfType<ActivityContainer>();
            if (container != null)
            {
                ScaleAnim anim = container.transform.GetComponentInChildren<ScaleAnim>();
                if (anim != null)
                {
                    anim.enabled = false;
                }
                anim = null;
            }
            NGUITools.Destroy(this.gameObject);
            UIButtonReturn.special = true;
            UIWindowManager.LoadScene("CardSet");
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

    /// <summary>
    /// Opens the shared CardDisplay for the card in the reward slot, lets a background tap close
    /// it, and enables its popup animation.
    /// </summary>
    void onCardClick(GameObject button)
    {
        RewardProp rewardProp = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        CardDisplay cd = CardDisplay.Instance;
        cd.EnableBackgroundClose(true);
        cd.InitData(rewardProp.CardSmall.CardId);
        PopupScale scal = cd.transform.Find("MainContainer").GetComponent<PopupScale>();
        scal.enabled = true;
    }
}

/*
 * Shows a first-recharge activity popup whose reward is the card of achievement 1100, and either
 * claims that reward or sends the player to recharge. Instance reuses a live container or
 * instantiates the prefab, and Init then fills the texts from the activity's config. Claiming goes
 * through GetReward (also reachable via the static MyGetReward), which hides the commit button and
 * runs a coroutine that flies the card to the card-set button behind a mask before refreshing this
 * popup and any ActivityContainer. Closing is two-step: Hide sets a flag, and the next Update
 * plays the scale-down, plays the close sound and marks the object destroyed.
 */
using UnityEngine;
using GalaxyUtility;

public class FirstRechargeActivityContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;
    /// <summary>
    /// True once onButtonCardSetClick has run past the bootcamp check, because it disables the
    /// button before either loading the scene or requesting the card list.
    /// </summary>
    public bool BtnCardSetClicked { get { return !btnCardSet.isEnabled; } }
    public float rewardInterval = 0.8f;

    /// <summary>
    /// Set by Hide and cleared when Instance hands this object out again; Update reads it to start
    /// the close.
    /// </summary>
    protected bool invalid = false;
    /// <summary>
    /// Ensures the close animation and sound run only once; Instance also treats a destroyed
    /// container as absent and builds a new one.
    /// </summary>
    protected bool destroyed = false;
    int mActivityId;

    UILabel labelTips;
    UILabel labelTitle;
    UILabel commitText;
    UIButton btnCardSet;

    public static FirstRechargeActivityContainer Instance
    {
        get
        {
            // Looked up on every access, so a container that is still closing gets replaced rather
            // than revived.
            FirstRechargeActivityContainer instance = FindObjectOfType<FirstRechargeActivityContainer>();
            if (instance == null || instance.destroyed)
            {
                instance = Create();
            }
            else
            {
                // Clearing the flag cancels a Hide that Update has not acted on yet.
                instance.invalid = false;
            }
            return instance;
        }
    }

    static FirstRechargeActivityContainer Create()
    {
        GameObject parent;
        // The popup is parented under MainContainer when one exists, otherwise under the top NGUI
        // root.
        MainContainer main = FindObjectOfType<MainContainer>();
        if (main != null)
        {
            parent = main.gameObject;
        }
        else
        {
            parent = NGUIHelper.GetTopRoot().gameObject;
        }

        var prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_First_Recharge_Container");
        GameObject go = NGUITools.AddChild(parent, prefab);
        return go.GetComponent<FirstRechargeActivityContainer>();
    }

    public void Hide()
    {
        invalid = true;
        // Only starts the ScaleAnim here; the actual removal waits for Update.
        ScaleAnim anim = transform.GetComponentInChildren<ScaleAnim>();
        if (anim != null)
        {
            anim.enabled = true;
        }
    }

    public void Init(int id)
    {
        mActivityId = id;
        UpdateView();
    }

    void Awake()
    {
        // Each of these paths must exist in the prefab, or the chained GetComponent call throws.
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitText = transform.Find("MainContainer/BtnCommit/Label").GetComponent<UILabel>();
        btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
        // Stays hidden until GetRewardCard shows it as the fly target.
        btnCardSet.gameObject.SetActive(false);
        UIEventListener.Get(transform.Find("MainContainer/BtnCommit").gameObject).onClick = OnClickCommit;
        UIEventListener.Get(btnCardSet.gameObject).onClick = onButtonCardSetClick;
        var cardSmall = transform.FindChild("MainContainer/Reward/Reward_Prop/Item/Card_Small").gameObject;
        UIEventListener.Get(cardSmall).onClick = onCardClick;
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
            destroyed = true;
        }
    }

    void OnEnable()
    {
        UpdateButton();
    }

    public void UpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        // RuleDesc is a format string for the time text. With Static > 0 it uses the configured
        // TimeDesc; otherwise it builds "start~stop" from StartTm and StopTm.
        if (activity.Config.Static > 0)
        {
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, activity.Config.TimeDesc));
        }
        else
        {
            string timeDesc = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, timeDesc));
        }
        labelTitle.text = activity.Config.Title;

        RewardProp rewardProp = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        NGUITools.SetActive(rewardProp.gameObject, true);
        // The displayed card comes from achievement 1100's reward, with count 1, not from the
        // activity config.
        GameConfig.AchievementData data = GameConfig.Prop.propAchievement.Get(1100);
        rewardProp.UpdateCardInfo(data.Reward.CardID, 1);

        Transform titleNode = this.transform.FindChild("MainContainer/TitleReward");
        if (titleNode != null) titleNode.gameObject.SetActive(true);
        Transform lineNode = this.transform.FindChild("MainContainer/Line");
        if (lineNode != null) lineNode.gameObject.SetActive(true);
    }

    public void UpdateButton()
    {
        Achievement achievement = AchievementMgr.Instance.GetItemById(1100);
        // Claimable only when there is progress and the achievement is not finished. For example,
        // Num 1 with IsFinished false shows text 15001, and any other case shows 10023.
        if (achievement.Num > 0 && !achievement.IsFinished)
        {
            commitText.text = GameConfig.Prop.GetText(15001);
        }
        else
        {
            commitText.text = GameConfig.Prop.GetText(10023);
        }
    }

    private static string ColorSkillComment(string comment)
    {
        // Two passes: the comment is first colored at '$' markers with [CC66FF], then that result
        // is colored at '<' markers with [3399FF].
        return GalaxyUtility.StrUtility.ColorString(
            GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]"), '<', "[3399FF]"
        );
    }

    void OnClickCommit(GameObject go)
    {
        Achievement achievement = AchievementMgr.Instance.GetItemById(1100);
        // This matches the condition in UpdateButton, so the label always reflects what the click
        // will do.
        if (achievement.Num > 0 && !achievement.IsFinished)
        {
            achievement.GetReward();
        }
        else
        {
            MatchWaitContainer matchWait = FindObjectOfType<MatchWaitContainer>();
            // While a match wait is showing, only hint 22004 appears and nothing else happens.
            if (matchWait != null && matchWait.isShowing)
            {
                HintContainer.Create(GameConfig.Prop.GetText(22004));
                return;
            }

            // Both the activity container's ScaleAnim and this popup's ScaleAnim are disabled
            // before the recharge button is triggered.
            ScaleAnim anim = null;
            ActivityContainer activityContainer = FindObjectOfType<ActivityContainer>();
            if (activityContainer != null)
            {
                anim = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
            }
            if (anim != null)
            {
                anim.enabled = false;
            }

            anim = transform.GetComponentInChildren<ScaleAnim>();
            if (anim != null)
            {
                anim.enabled = false;
            }

            UIButtonReturn.special = true;
            GameObject enterRecharge = GameObject.FindGameObjectWithTag("BtnEnterRecharge");
            if (enterRecharge == null)
                return;
            // DontRequireReceiver avoids an error when nothing on the tagged object handles
            // OnClick.
            enterRecharge.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void MyGetReward()
    {
        // Does nothing when no container is open.
        FirstRechargeActivityContainer container = FindObjectOfType<FirstRechargeActivityContainer>();
        if (container != null)
        {
            container.GetReward();
        }
    }

    public static void MyUpdateView()
    {
        FirstRechargeActivityContainer container = FindObjectOfType<FirstRechargeActivityContainer>();
        if (container != null)
        {
            container.UpdateButton();
        }
    }

    public void GetReward()
    {
        Loading.End();
        // Hiding the commit button keeps it from being clicked again while the coroutine runs.
        transform.Find("MainContainer/BtnCommit").gameObject.SetActive(false);
        StartCoroutine(OnGetReward());
    }

    System.Collections.IEnumerator OnGetReward()
    {
        UIWindowManager mgr = FindObjectOfType<UIWindowManager>();
        // The mask stays up until HideMask below, after the optional wait.
        mgr.ShowMask();
        RewardProp rewardCard = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        if (GetRewardCard(rewardCard))
        {
            // Waits only if the fly started; with the default rewardInterval of 0.8 this is 1.6
            // seconds.
            yield return new WaitForSeconds(rewardInterval * 2);
            MainContainer mainContainer = FindObjectOfType<MainContainer>();
            if (mainContainer != null)
            {
                mainContainer.UpdateNewCountExtendBag();
            }
        }
        mgr.HideMask();
        // The button is refreshed after the wait, so the label reflects the claimed state; the
        // activity list is then updated for this activity id.
        UpdateButton();
        ActivityContainer activityContainer = FindObjectOfType<ActivityContainer>();
        if (activityContainer != null)
        {
            activityContainer.UpdateView();
            activityContainer.UpdateNewByActivityId(mActivityId);
        }
    }

    bool GetRewardCard(RewardProp rewardProp)
    {
        // Returns false when the reward prop or its card is inactive, which skips the wait in
        // OnGetReward.
        if (!NGUITools.GetActive(rewardProp) || !NGUITools.GetActive(rewardProp.CardSmall))
        {
            return false;
        }
        btnCardSet.gameObject.SetActive(true);
        CardSmall card = rewardProp.CardSmall;
        int num = rewardProp.GetNum();
        var fly = NGUITools.AddMissingComponent<UIFlyTo>(card.gameObject);
        // The card flies to the now-visible card-set button, carrying its count and the 1f
        // argument.
        fly.FlyTo(card.gameObject, btnCardSet.gameObject, num, 1f);
        return true;
    }

    void onButtonCardSetClick(GameObject button)
    {
        // A bootcamp block with id 10002 returns before the button is disabled.
        if (BootcampMgr.Instance.CheckBlockById(10002, true)) return;
        btnCardSet.isEnabled = false;
        // If opened cards are loaded, this popup is destroyed and the CardSet scene loads.
        // Otherwise the card list is requested and the button stays disabled.
        if (OpenedCardMgr.Instance.IsLoaded)
        {
            ActivityContainer activityContainer = FindObjectOfType<ActivityContainer>();
            if (activityContainer != null)
            {
                ScaleAnim anim = activityContainer.transform.GetComponentInChildren<ScaleAnim>();
                if (anim != null)
                {
                    anim.enabled = false;
                }
            }
            NGUITools.Destroy(gameObject);
            UIButtonReturn.special = true;
            UIWindowManager.LoadScene("CardSet", null);
        }
        else
        {
            Server.Send(NetProtocol.Server.getAllOpenedCards());
        }
    }

    void onCardClick(GameObject button)
    {
        RewardProp rewardProp = transform.FindChild("MainContainer/Reward/Reward_Prop").GetComponent<RewardProp>();
        // Opens CardDisplay for the reward card with background-close enabled, and starts its
        // PopupScale.
        var container = CardDisplay.Instance;
        container.EnableBackgroundClose(true);
        container.InitData(rewardProp.CardSmall.CardId);
        var popup = container.transform.Find("MainContainer").GetComponent<PopupScale>();
        popup.enabled = true;
    }
}

/*
 * Shows an elite-point giveaway activity popup, using the same singleton, Hide and Update close
 * pattern as the gift-pack popup. UpdateView fills the texts and a fixed elite-point money reward,
 * then sets the commit button. Commit checks a 30-point cap on the client before sending the
 * activity id to the server. GetReward ignores answers for other achievements; for its own, it
 * hides the button, plays the fly-to animation and refreshes any ActivityContainer list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalaxyUtility;

public class GiveElitePointActivityContainer : MonoBehaviour
{
    //浮现背景音乐
    public AudioClip openSound;
    //消除背景音乐
    public AudioClip closeSound;
    //设置背景类别
    protected bool invalid = false;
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
    /// <summary>
    /// Only hidden in Awake; BtnCardSetClicked reads its enabled state.
    /// </summary>
    private UIButton btnCardSet;

    private static GiveElitePointActivityContainer instance = null;

    public bool BtnCardSetClicked
    {
        get
        {
            return !btnCardSet.isEnabled;
        }
    }

    //奖励
    public static GiveElitePointActivityContainer GetInstance
    {
        get
        {
            // Gives null for an inactive popup and never creates one.
            if (null != instance && false == instance.gameObject.activeInHierarchy)
            {
                return null;
            }
            return instance;
        }
    }

    public static GiveElitePointActivityContainer Instance
    {
        get
        {
            // Searches the scene on each access and creates the popup from its prefab only when
            // none exists.
            instance = GameObject.FindObjectOfType(typeof(GiveElitePointActivityContainer)) as GiveElitePointActivityContainer;
            if (null == instance)
            {
                instance = Create();
            }

            return instance;
        }
    }

    //创建
    static GiveElitePointActivityContainer Create()
    {
        GameObject go;

        MainContainer mc = GameObject.FindObjectOfType(typeof(MainContainer)) as MainContainer;
        if (mc != null)
        {
            go = mc.gameObject;
        }
        else
        {
            go = NGUIHelper.GetTopRoot().gameObject;
        }

        // Loads this container's own prefab, parented like the gift-pack popup.
        GameObject preafb = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Give_ElitePoint_Container");
        GameObject container = NGUITools.AddChild(go, preafb);

        return container.GetComponent<GiveElitePointActivityContainer>();
    }

    //隐藏
    public void Hide()
    {
        // Update runs the scale-down and close sound on the next frame.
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
        mActivityId = id;

        UpdateView();
    }

    //加载第一次
    void Awake()
    {
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitButton = transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>();

        btnCardSet = transform.FindChild("ButtonCardSet").GetComponent<UIButton>();
        btnCardSet.gameObject.SetActive(false); //这个按钮默认设置成false

        // The commit button is the only control given a click handler here.
        UIEventListener.Get(commitButton.gameObject).onClick = OnClickCommit;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            // Runs once, guarded by destroyed, and then clears the shared instance.
            PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            instance = null;
            destroyed = true;
        }
    }

    //更新View对象,每次点活动缩略图时
    public void UpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);

        // Only the first achievement id in DelAche is used; an empty collection throws.
        mAchievement = activity.Config.DelAche[0];

        if (activity.Config.Static > 0)
        {
            // Either branch fills RuleDesc's placeholder, with TimeDesc or with a start~stop
            // range.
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

        MoneyReward reward_money = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();
        NGUITools.SetActive(reward_money.gameObject, true);
        // Always shows icon code 12 with the ElitePoint reward amount, whatever other reward
        // fields hold.
        reward_money.UpdateView(12, achievementData.Reward.ElitePoint);

        Transform titleRewardTransform = transform.FindChild("MainContainer/TitleReward");
        if (titleRewardTransform != null)
        {
            titleRewardTransform.gameObject.SetActive(true);
        }

        Transform lineTransform = transform.FindChild("MainContainer/Line");
        if (lineTransform != null)
        {
            lineTransform.gameObject.SetActive(true);
        }

        UpdateButton();
    }
    //更新按钮
    public void UpdateButton()
    {
        // Only ever disables the button: a finished achievement also gets the Label_435 text, and
        // otherwise an activity without a reward is disabled.
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        Achievement achievement = AchievementMgr.Instance.GetItemById(mAchievement);
        if (achievement.IsFinished == true)
        {
            commitButton.isEnabled = false;
            commitButton.GetComponent<TweenScale>().enabled = false;
            commitButton.transform.Find("Label").GetComponent<UILocalize>().key = "Label_435";
        }
        else if (!activity.HasReward())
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

    //1.领取按钮(钻石购买对应的协议)
    private void OnClickCommit(GameObject go)
    {
        Achievement achievement = AchievementMgr.Instance.GetItemById(mAchievement);
        if (false == achievement.IsFinished)
        {
            // For example, 25 owned plus a reward of 10 is 35, over 30, so a hint shows and no
            // request goes out; 20 plus 10 is allowed. A finished achievement sends nothing.
            if (PlayerData.ElitePoint + achievement.Config.Reward.ElitePoint > 30)
            {
                HintContainer.Create(GameConfig.Prop.GetText(11114));
                return;
            }
            Server.Send(NetProtocol.Server.giveElitePoint(mActivityId));
        }
    }

    //1.领取响应协议1是获得
    public void GetReward(int achId)
    {
        Loading.End();

        // A response for another achievement only ends the loading indicator.
        if (achId != mAchievement)
        {
            return;
        }

        transform.Find("MainContainer/BtnCommit").gameObject.SetActive(false);

        StartCoroutine(OnGetReward());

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

        mgr.ShowMask();

        // GetRewardElitePoint here always returns true, so the wait of 2 × rewardInterval (1.6 s
        // by default) always happens.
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

    //获得钻石购买成就的奖励
    bool GetRewardElitePoint()
    {
        MoneyReward reward_money = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();
        OwnElitePoint own_ElitePoint = transform.Find("Own_ElitePoint").GetComponent<OwnElitePoint>();

        TweenAlpha tween = own_ElitePoint.GetComponent<TweenAlpha>();
        tween.PlayForward();

        UISprite iconSprite = own_ElitePoint.transform.FindChild("Icon").GetComponent<UISprite>();
        // The flight always spawns 20 fragment prefabs with no sounds, whatever the reward amount.
        int num = 20;
        UIFlyTo.Begin(reward_money.gameObject, iconSprite.gameObject, "Prefabs/UI/Battle/BattleResultFragment", num, null, null);
        // Refreshes the elite-point display 0.8 s later through a name-based Invoke.
        Invoke("increaseElitePoint", 0.8f);
        return true;
    }

    private void increaseElitePoint()
    {
        // Looks the panel up again because this class keeps no field for it.
        OwnElitePoint own_ElitePoint = transform.Find("Own_ElitePoint").GetComponent<OwnElitePoint>();
        own_ElitePoint.SetDirty();
    }
}

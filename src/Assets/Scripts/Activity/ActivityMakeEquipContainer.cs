/*
 * Shows an activity whose reward feeds equipment making: the rule text, the reward of the
 * activity's first achievement, and one button. The button either claims that reward or, when it
 * is claimed or there is nothing to claim, opens the equipment-making panel for the rewarded card.
 * Instance finds or creates the popup, Init stores the activity id and fills the view, and
 * UpdateButton sets the button from the activity's time window and the achievement state. After a
 * claim, GetReward plays a fly-to animation of fragments or iron into the owned-amount display
 * under a mask. It then refreshes this popup and any open activity list.
 */
using UnityEngine;
using System.Collections;
using GalaxyUtility;

public class ActivityMakeEquipContainer : MonoBehaviour
{
    // Money types as MoneyReward shows them.
    enum eCurrency { Iron = 10, Fragment = 11 }

    public AudioClip openSound;
    public AudioClip closeSound;

    UILabel labelTips;
    UILabel labelTitle;
    UILabel commitText;
    GameObject ownFragment;
    GameObject ownIron;
    UIButton btnCommit;
    int mActivityId;
    public float rewardInterval = 0.8f;

    static ActivityMakeEquipContainer instance = null;
    public static ActivityMakeEquipContainer GetInstance
    {
        get
        {
            // Unlike Instance, this never creates the popup. It returns null when no popup was
            // made, after Hide, or while the popup is inactive.
            if (instance != null && !instance.gameObject.activeInHierarchy)
                return null;
            return instance;
        }
    }

    static public ActivityMakeEquipContainer Instance
    {
        get
        {
            // The shared field is reassigned on every read, so a popup found in the scene replaces
            // whatever was stored.
            instance = Object.FindObjectOfType(typeof(ActivityMakeEquipContainer)) as ActivityMakeEquipContainer;
            if (instance == null)
            {
                instance = Create();
            }
            return instance;
        }
    }

    static ActivityMakeEquipContainer Create()
    {
        GameObject parent;
        MainContainer main = Object.FindObjectOfType(typeof(MainContainer)) as MainContainer;
        // The popup is parented to the main container when one exists, otherwise to the top UI
        // root; AddMissingComponent adds this component if the prefab lacks it.
        if (main != null)
            parent = main.gameObject;
        else
            parent = NGUIHelper.GetTopRoot().gameObject;
        GameObject prefab = Resources.Load("Prefabs/UI/Activity/Activity_Make_Equip_Container") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);
        return obj.AddMissingComponent<ActivityMakeEquipContainer>();
    }

    public void Hide()
    {
        Transform mainContainer = transform.FindChild("MainContainer");
        PopupScale.ScaleDownAndDestory(mainContainer.gameObject, gameObject);
        NGUITools.PlaySound(closeSound);
        // Clearing the field at once makes GetInstance return null while the scale-down still
        // runs.
        instance = null;
    }

    void Awake()
    {
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitText = transform.Find("MainContainer/BtnCommit/Label").GetComponent<UILabel>();
        ownFragment = transform.Find("Own_Fragment").gameObject;
        ownIron = transform.Find("Own_Iron").gameObject;
        btnCommit = transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>();

        UIEventListener.Get(btnCommit.gameObject).onClick = OnClickCommit;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    public void Init(int id)
    {
        mActivityId = id;
        UpdateView();
    }

    public void UpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        // The view reads the reward from the config of the first achievement in DelAche, while
        // UpdateButton and OnClickCommit read that achievement's runtime state.
        GameConfig.AchievementData achieve = GameConfig.Prop.propAchievement.Get(activity.Config.DelAche[0]);

        MoneyReward reward = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();

        if (activity.Config.Static > 0)
        {
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, activity.Config.TimeDesc));
        }
        else
        {
            // The rule format gets {0} the time range, {1} the card's colored name and {2} the
            // amount. The amount takes fragments first and iron only when there are no fragments:
            // Fragment 0 and Iron 50 give 50, and neither gives 0.
            GameConfig.CardData card = GameConfig.Prop.propCard.Get(achieve.Reward.CardID);

            int num=0;
            if( achieve.Reward.Fragment > 0)
            {
                num = achieve.Reward.Fragment;
            }
            else if ( achieve.Reward.Iron > 0 )
            {
                num = achieve.Reward.Iron;
            }
            string time = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, time, card.ColoredName, num));
        }
        labelTitle.text = activity.Config.Title;
        
        reward.UpdateView(achieve.Reward);

        UpdateButton();
    }
    public void UpdateButton()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        Achievement achieve = AchievementMgr.Instance.GetItemById(activity.Config.DelAche[0]);

        // The button is enabled only while CheckTime on the server time returns 0; the claimed
        // branch below may still disable it.
        bool flag = activity.CheckTime(GApplication.ServerTime) == 0;

        btnCommit.isEnabled = flag;
        btnCommit.transform.GetComponent<TweenScale>().enabled = flag;

        if (achieve.Num > 0 && !achieve.IsFinished)
        {
            commitText.text = GameConfig.Prop.GetText(15001); //一键领取

        }
        else if (achieve.Num > 0 && achieve.IsFinished)
        {

            commitText.text = Localization.Get("Label_435"); //已领取
            btnCommit.isEnabled = false;
            btnCommit.GetComponent<TweenScale>().enabled = false;
        }
        else
        {
            // With Num zero or less, the time-based enabled state is kept and a click goes to the
            // equipment panel.
            commitText.text = Localization.Get("Label_434");
        }
    }

    /// <summary>
    /// 技能描述着色
    /// </summary>
    private static string ColorSkillComment(string comment)
    {
        string temp = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        return GalaxyUtility.StrUtility.ColorString(temp, '<', "[3399FF]");
    }


    // 右下角按钮
    void OnClickCommit(GameObject go)
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        Achievement achieve = AchievementMgr.Instance.GetItemById(activity.Config.DelAche[0]);
        // A pending reward is claimed first; the match-wait and bootcamp checks apply only to
        // opening the equipment panel.
        if (achieve.Num > 0 && !achieve.IsFinished)
        {
            achieve.GetReward();            
        }
        else
        {

            MatchWaitContainer matchWait = Object.FindObjectOfType<MatchWaitContainer>();
            if (matchWait != null && matchWait.isShowing)
            {
                HintContainer.Create(GameConfig.Prop.GetText(22004));
                return;
            }

            // Fragment rewards pass 2 and iron rewards pass 3 to MakeEquipPanel, each after its
            // own bootcamp block check; a reward with neither does nothing.
            if (achieve.Config.Reward.Fragment > 0)
            {
                if (BootcampMgr.Instance.CheckBlockById(10070))
                    return;

                MakeEquipPanel.Instance.Init(2, achieve.Config.Reward.CardID);
            }
            else if (achieve.Config.Reward.Iron > 0)
            {
                if (BootcampMgr.Instance.CheckBlockById(10065))
                    return;

                MakeEquipPanel.Instance.Init(3, achieve.Config.Reward.CardID);
            }
        }
    }

    public void UpdateViewPre()
    {
        // Besides this button, the open activity list, if any, is refreshed and told about this
        // activity id.
        UpdateButton();
        ActivityContainer actc = Object.FindObjectOfType<ActivityContainer>();
        if (actc == null)
            return;
        actc.UpdateView();
        actc.UpdateNewByActivityId(mActivityId);
    }

    public void GetReward()
    {
        // Loading is ended before the animation coroutine starts.
        Loading.End();
        StartCoroutine(OnGetReward());
    }

    IEnumerator OnGetReward()
    {
        UIWindowManager mgr = Object.FindObjectOfType<UIWindowManager>() as UIWindowManager;
        mgr.ShowMask();

        MoneyReward rewardMoney = transform.FindChild("MainContainer/Reward/Money_Reward").GetComponent<MoneyReward>();

        // The mask stays up across both animations, and each one that plays adds a wait of twice
        // rewardInterval (1.6 seconds at the default 0.8). Both check the same MoneyReward's type,
        // so at most one of them plays.
        if (GetRewardFragment(rewardMoney))
            yield return new WaitForSeconds(rewardInterval * 2f);        

        if (GetRewardIron(rewardMoney))
            yield return new WaitForSeconds(rewardInterval * 2f);
        
        mgr.HideMask();

        UpdateViewPre();
    }
    bool GetRewardFragment(MoneyReward rewardMoney)
    {
        // Returns false, so no wait is added, when the reward widget is inactive or its type
        // differs from the matching eCurrency value.
        if (!NGUITools.GetActive(rewardMoney))
            return false;
        if (rewardMoney.GetMoneyType() != (int)eCurrency.Fragment)
            return false;

        TweenAlpha tweenAlpha = ownFragment.GetComponent<TweenAlpha>();
        tweenAlpha.PlayForward();

        UISprite icon = ownFragment.transform.FindChild("Icon").GetComponent<UISprite>();
        int value = rewardMoney.GetNum();

        UIFlyTo.Begin(rewardMoney.gameObject, icon.gameObject,
            "Prefabs/UI/Battle/BattleResultFragment", value, null, null);
        // The owned count refreshes after a fixed 0.8 seconds, whatever rewardInterval is.
        ownFragment.GetComponent<OwnFragment>().UpdateAfterSeconds(0.8f);
        return true;
    }
    bool GetRewardIron(MoneyReward rewardMoney)
    {
        // Mirrors GetRewardFragment for iron, with its own fly prefab and owned-iron display.
        if (!NGUITools.GetActive(rewardMoney))
            return false;
        if (rewardMoney.GetMoneyType() != (int)eCurrency.Iron)
            return false;

        TweenAlpha tweenAlpha = ownIron.GetComponent<TweenAlpha>();
        tweenAlpha.PlayForward();

        UISprite icon = ownIron.transform.FindChild("Icon").GetComponent<UISprite>();
        int value = rewardMoney.GetNum();

        UIFlyTo.Begin(rewardMoney.gameObject, icon.gameObject,
            "Prefabs/UI/Battle/BattleResultIron", value, null, null);
        ownIron.GetComponent<OwnIron>().UpdateAfterSeconds(0.8f);
        return true;
    }
}

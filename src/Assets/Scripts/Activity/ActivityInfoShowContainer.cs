/*
 * Shows a popup that describes one activity: its title, a rule text, and one commit button whose
 * label and callback the caller may replace. Callers get the popup through Instance, which reuses
 * a live popup or instantiates the prefab under the top UI root. They then call Init with an
 * activity id and may call SetCommitFunc. Hide only raises a flag; the next Update plays the close
 * animation and sound, and from then on Instance builds a fresh popup.
 */
using UnityEngine;
using GameConfig;

public class ActivityInfoShowContainer : MonoBehaviour
{

    static public ActivityInfoShowContainer Instance
    {
        get
        {
            // A popup already flagged destroyed is still found while it scales down, so it is
            // skipped and a new one is created. A live popup has any pending Hide cancelled here,
            // so reading Instance in the same frame as Hide keeps the popup open.
            ActivityInfoShowContainer container = Object.FindObjectOfType(typeof(ActivityInfoShowContainer)) as ActivityInfoShowContainer;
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

    static ActivityInfoShowContainer Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load("Prefabs/UI/Activity/Activity_Info_Show_Container") as GameObject;
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        return obj.GetComponent<ActivityInfoShowContainer>();
    }

    public AudioClip openSound;
    public AudioClip closeSound;

    public void Hide()
    {
        invalid = true;
    }

    /// <summary>
    /// invalid asks for closing; destroyed makes the close animation and sound start once only.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;

    UILabel labelTips;
    UILabel labelTitle;
    UILabel commitText;
    private int mActivityId;

    // 按钮事件
    public delegate void CommitFunc();

    protected CommitFunc onCommit = null;
    public float rewardInterval = 0.8f;

    public void Init(int id)
    {
        mActivityId = id;
        UpdateView();
    }

    void Awake()
    {
        labelTips = transform.Find("MainContainer/Tips").GetComponent<UILabel>();
        labelTitle = transform.Find("MainContainer/Title").GetComponent<UILabel>();
        commitText = transform.Find("MainContainer/BtnCommit/Label").GetComponent<UILabel>();

        onCommit = null;

        UIEventListener.Get(transform.Find("MainContainer/BtnCommit").gameObject).onClick = OnClickCommit;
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


    public void UpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        // RuleDesc is a format string whose {0} gets either the fixed TimeDesc (when Static is
        // above zero) or the start and stop cron times joined by a tilde.
        if (activity.Config.Static > 0)
        {
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, activity.Config.TimeDesc));
        }
        else
        {
            string time = GameConfig.PropCron.GetChineseString(activity.Config.StartTm) + "~" + GameConfig.PropCron.GetChineseString(activity.Config.StopTm);
            labelTips.text = ColorSkillComment(string.Format(activity.Config.RuleDesc, time));
        }
        labelTitle.text = activity.Config.Title;
        // The default label is set only when no callback is installed, so a label given to
        // SetCommitFunc before a refresh survives it.
        if (onCommit == null)
        {
            commitText.text = GameConfig.Prop.GetText(10003);
        }
    }
    /// <summary>
    /// 技能描述着色
    /// </summary>
    private static string ColorSkillComment(string comment)
    {
        // Two passes, one keyed on '$' with one NGUI color tag and one keyed on '<' with another;
        // the second pass works on the output of the first.
        string temp = GalaxyUtility.StrUtility.ColorString(comment, '$', "[CC66FF]");
        return GalaxyUtility.StrUtility.ColorString(temp, '<', "[3399FF]");
    }

    // 右下角按钮
    void OnClickCommit(GameObject go)
    {
        // While a match-wait popup is showing, a hint appears and this popup stays open without
        // running the callback.
        MatchWaitContainer matchWait = Object.FindObjectOfType<MatchWaitContainer>();
        if (matchWait != null && matchWait.isShowing)
        {
            HintContainer.Create(GameConfig.Prop.GetText(22004));
            return;
        }

        ActivityContainer actc = Object.FindObjectOfType<ActivityContainer>();
        if (actc != null)
            NGUITools.Destroy(actc.gameObject);
        // The activity list is destroyed and this popup is hidden before the callback runs.
        Hide();
        if (onCommit != null)
            onCommit();
    }

    public void SetCommitFunc(CommitFunc func, string commitText, bool enable = true)
    {
        this.onCommit = func;
        this.commitText.text = commitText;

        transform.Find("MainContainer/BtnCommit").GetComponent<UIButton>().isEnabled = enable;
        transform.Find("MainContainer/BtnCommit").GetComponent<TweenScale>().enabled = enable;
    }
}

/*
 * Activity list entry that shows one activity's title, foreground art, time text and a New marker,
 * all read from ActivityMgr by the id given to Init. ProcUpdateView fills everything, and
 * UpdateNew refreshes only the marker.
 */
using GalaxyUtility;
using System;
using UnityEngine;

public class UIShortcutActivity : UIShortcut
{
    private int mId;
    private UILabel labelTitle;
    private UILabel labelTime;
    private UISprite spriteNew;
    private UITexture activityFG;
    private Texture fgTex;
    public string msgFmt = "[523706]{0}[-]";

    public int Id
    {
        get { return mId; }
    }

    public void Init(int id)
    {
        mId = id;
    }

    void Awake()
    {
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        labelTime = transform.Find("Time").GetComponent<UILabel>();
        spriteNew = transform.Find("New").GetComponent<UISprite>();
        activityFG = transform.Find("Foreground").GetComponent<UITexture>();
    }

    public override void ProcUpdateView()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mId);

        GameConfig.ActivityData config = activity.Config;
        labelTitle.text = config.Title;
        // The art is applied only when the texture loads, with its UV rectangle and flip taken
        // from the config; otherwise the prefab's texture stays.
        if ((fgTex = GApplication.LoadResourceTexture(config.Art)) != null)
        {
            activityFG.mainTexture = fgTex;
            Rect rect = new Rect(config.UVRect.Left, config.UVRect.Top, config.UVRect.Width, config.UVRect.Height);
            activityFG.uvRect = rect;
            activityFG.flip = (UIBasicSprite.Flip)config.UVRect.Flip;
        }
        // Static activities show the fixed TimeDesc text, or hide the label when that text is
        // empty.
        if (config.Static == 1)
        {
            if (!string.IsNullOrEmpty(config.TimeDesc))
            {
                labelTime.text = config.TimeDesc;
            }
            else
            {
                labelTime.gameObject.SetActive(false);
            }
        }
        else
        {
            // State 0 shows the start time with text 22002, and state 1 shows the stop time with
            // 22003; any other value leaves the label text unchanged.
            int timeSate = GameConfig.PropCron.CheckOpenByHours(activity.Config.Show, GApplication.ServerDateTime, activity.Config.StartTm);

            if (timeSate == 0)
            {
                labelTime.text = GameConfig.Prop.GetText(22002, GameConfig.PropCron.GetChineseString(activity.Config.StartTm));
            }
            else if (timeSate == 1)
            {
                labelTime.text = GameConfig.Prop.GetText(22003, GameConfig.PropCron.GetChineseString(activity.Config.StopTm));
            }
            // This is an exact type match, so subclasses of ActivityGiftPack1 are not included. A
            // future start overrides the text above, and a stop more than 365 days (31,536,000
            // seconds) past server time hides the label.
            if (activity.GetType().Equals(typeof(ActivityGiftPack1)))
            {
                if (activity.Config.StartTm > GApplication.ServerTime)
                {
                    labelTime.text = GameConfig.Prop.GetText(22002, GameConfig.PropCron.GetChineseString(activity.Config.StartTm));
                }
                else if(activity.Config.StopTm > GApplication.ServerTime + 3600 * 24 * 365)
                {
                    labelTime.gameObject.SetActive(false);
                }
            }
        }
        // The New marker is visible exactly while HasReward returns true.
        spriteNew.gameObject.SetActive(activity.HasReward());
    }

    public void UpdateNew()
    {
        Activity activity = ActivityMgr.Instance.GetItemById(mId);
        spriteNew.gameObject.SetActive(activity.HasReward());
    }

    private static string ColorSkillComment(string comment)
    {
        string now = StrUtility.ColorString(comment, '$', "[CC66FF]");
        return StrUtility.ColorString(now, '<', "[3399FF]");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

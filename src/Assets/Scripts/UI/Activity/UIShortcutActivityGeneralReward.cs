/*
 * Row for one achievement inside an activity, showing its title, its reward icons through
 * UpdateReward, and a button state chosen from the achievement's progress and the activity's time
 * window. Init must set both ids before ProcUpdateView runs.
 */
using GalaxyUtility;
using UnityEngine;

public class UIShortcutActivityGeneralReward : UIShortcutRewardBill
{
    private int mActivityId;
    private int mId;
    private UILabel labelTitle;
    private UISprite spriteFinish;
    private UISprite spriteHighlight;

    public int Id
    {
        get { return mId; }
    }

    public void Init(int activityId, int id)
    {
        mActivityId = activityId;
        mId = id;
    }

    protected override void Awake()
    {
        labelTitle = transform.Find("Title").GetComponent<UILabel>();
        base.Awake();
        spriteFinish = transform.Find("Finish").GetComponent<UISprite>();
        spriteHighlight = transform.Find("Highlight").GetComponent<UISprite>();
    }

    public override void ProcUpdateView()
    {
        Achievement achievement = AchievementMgr.Instance.GetItemById(mId);
        // The config Description takes the required count as {0}.
        labelTitle.text = string.Format(achievement.Config.Description, achievement.Config.Finish.Num);
        UpdateReward(achievement.Config.Reward);


        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        int ret = activity.CheckTime(GApplication.ServerTime);

        // Three states: claimable (not finished, count reached and inside the window) enables and
        // highlights the row; finished with the count reached disables it and shows the finish
        // mark; anything else stays enabled and unmarked. Example: a Num of 3 against a Finish.Num
        // of 5 falls to the last case.
        if (!achievement.IsFinished && achievement.Num >= achievement.Config.Finish.Num && ret == 0)
        {
            GetComponent<UIButton>().isEnabled = true;
            spriteFinish.gameObject.SetActive(false);
            spriteHighlight.gameObject.SetActive(true);
        }
        else if (achievement.IsFinished && achievement.Num >= achievement.Config.Finish.Num)
        {
            GetComponent<UIButton>().isEnabled = false;
            spriteFinish.gameObject.SetActive(true);
            spriteHighlight.gameObject.SetActive(false);
        }
        else
        {
            GetComponent<UIButton>().isEnabled = true;
            spriteFinish.gameObject.SetActive(false);
            spriteHighlight.gameObject.SetActive(false);
        }
    }
}

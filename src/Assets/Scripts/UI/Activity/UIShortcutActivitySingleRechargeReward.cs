/*
 * Row for one single-recharge tier, with title and reward taken from propSingleRecharge by the id
 * from Init, and its state taken from PlayerData.SingleRechargeList and the activity's time
 * window.
 */
using GalaxyUtility;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutActivitySingleRechargeReward : UIShortcutRewardBill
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
        GameConfig.SingleRechargeData prop = GameConfig.Prop.propSingleRecharge.Get(mId);
        labelTitle.text = prop.Title;
        UpdateReward(prop.Reward);

        Activity activity = ActivityMgr.Instance.GetItemById(mActivityId);
        int ret = activity.CheckTime(GApplication.ServerTime);
        // The sign of the list entry decides the state. Example: for id 7, an entry of 7 inside
        // the window highlights the row; an entry of -7 disables it and shows the finish mark;
        // with neither, the row stays enabled and unmarked.
        List<int> list = PlayerData.SingleRechargeList;

        if (list.Contains(mId) && ret == 0)
        {
            GetComponent<UIButton>().isEnabled = true;
            spriteFinish.gameObject.SetActive(false);
            spriteHighlight.gameObject.SetActive(true);
        }
        else if(list.Contains(-mId))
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

/*
 * Hosts three sign-in tabs as one toggle group, shows a New badge on each tab whose claim is still
 * open, and remembers the last chosen tab. Awake wires the toggles. Start and each later OnEnable
 * refresh the badges, and UpdateView also refreshes the panels found on the toggles' active
 * sprites. The chosen tab lives in a static field, so SetDafaultToggle can reopen it after this
 * object is rebuilt.
 */
using UnityEngine;

public class RewardInfoContainer : MonoBehaviour
{
    public enum DefaultValue
    {
        Signin,
        VipSignin,
        MonthCardSignin,
    };
    /// <summary>
    /// Static, so it is shared by every instance.
    /// </summary>
    public static DefaultValue mState = DefaultValue.Signin;

    UIToggle toggleSignin;
    UIToggle toggleVipSignin;
    UIToggle toggleMonthCardSignin;

    bool mStarted = false;

    void Awake()
    {
        Transform toggles = transform.Find("Toggles");
        // Toggle order under Toggles is fixed: child 0 is sign-in, child 1 VIP, child 2 month
        // card.
        toggleSignin = toggles.transform.GetChild(0).GetComponent<UIToggle>();
        toggleVipSignin = toggles.transform.GetChild(1).GetComponent<UIToggle>();
        toggleMonthCardSignin = toggles.transform.GetChild(2).GetComponent<UIToggle>();
        toggleSignin.onChange.Add(new EventDelegate(ToggleChange));
        toggleVipSignin.onChange.Add(new EventDelegate(ToggleChange));
        toggleMonthCardSignin.onChange.Add(new EventDelegate(ToggleChange));

        // The shared group makes the three toggles exclusive. ToggleChange queries the same number
        // 14, so both places must change together.
        toggleVipSignin.group = 14;
        toggleSignin.group = 14;
        toggleMonthCardSignin.group = 14;
    }

	// Use this for initialization
	void Start ()
    {
        UpdateNew();
        mStarted = true;
	}

    public bool IsShow()
    {
        TweenPosition tweenPosition = GetComponent<TweenPosition>();
        // Counts as shown only once the position tween has reached its target.
        return transform.localPosition == tweenPosition.to;
    }

    void OnEnable()
    {
        // OnEnable runs before Start on first activation and Start does the first refresh, so this
        // skips that duplicate call.
        if (!mStarted)
            return;
        UpdateNew();
    }

    public void UpdateNew()
    {
        UpdateNewSignin();
        UpdateNewVipSignin();
        UpdateNewMonthCardSignin();
    }


    public void UpdateView()
    {
        UpdateNew();
        // A toggle whose active sprite has no matching panel is skipped.
        RewardSigninPanel rsp = toggleSignin.activeSprite.GetComponent<RewardSigninPanel>();
        if(rsp != null)
        {
            rsp.UpdateView();
        }

        RewardVipSigninPanel rvsp = toggleVipSignin.activeSprite.GetComponent<RewardVipSigninPanel>();
        if(rvsp != null)
        {
            rvsp.UpdateView();
        }

        RewardMonthCardPanel rmcp = toggleMonthCardSignin.activeSprite.GetComponent<RewardMonthCardPanel>();
        if(rmcp != null)
        {
            rmcp.UpdateView();
        }
    }

    public void SetDafaultToggle()
    {
        GetToggleByState(mState).value = true;
    }

    UIToggle GetToggleByState(DefaultValue dv)
    {
        if (dv == DefaultValue.Signin)
        {
            return toggleSignin;
        }
        else if (dv == DefaultValue.VipSignin)
        {
            return toggleVipSignin;
        }
        else if (dv == DefaultValue.MonthCardSignin)
        {
            return toggleMonthCardSignin;
        }
        return null;
    }

    public void ToggleChange()
    {
        // A toggle turning off also fires this. A result matching none of the three leaves mState
        // unchanged.
        UIToggle toggle = UIToggle.GetActiveToggle(14);
        if (toggle == toggleSignin)
        {
            mState = DefaultValue.Signin;
        }
        else if (toggle == toggleVipSignin)
        {
            mState = DefaultValue.VipSignin;
        }
        else if (toggle == toggleMonthCardSignin)
        {
            mState = DefaultValue.MonthCardSignin;
        }
    }


    public void UpdateNewSignin()
    {
        UISprite spriteNew = toggleSignin.transform.Find("New").GetComponent<UISprite>();
        // The badge shows only when today's claim is still open and the bootcamp check returns
        // false for this tab's id.
        spriteNew.enabled = !PlayerData.IsTodaySigned() && !BootcampMgr.Instance.CheckBlockById(10053, false);
    }

    public void UpdateNewVipSignin()
    {
        UISprite spriteNew = toggleVipSignin.transform.Find("New").GetComponent<UISprite>();
        spriteNew.enabled = !PlayerData.IsTodayVipSigned() && !BootcampMgr.Instance.CheckBlockById(10054, false);
    }

    public void UpdateNewMonthCardSignin()
    {
        UISprite spriteNew = toggleMonthCardSignin.transform.Find("New").GetComponent<UISprite>();
        // The month card badge also requires an active month card reward.
        spriteNew.enabled = PlayerData.HasMonthCardReward() && !PlayerData.IsTodayMonthCardSigned() && !BootcampMgr.Instance.CheckBlockById(10055, false);
    }
}

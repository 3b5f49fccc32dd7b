/*
 * Shows one defense log entry, looked up by sn in CountryMineManager, and lets the player claim
 * its mine power reward by clicking the row. A click is ignored while DefenseRecordPanel is
 * rewarding or claiming everything, once the entry is claimed, or when mine power is already 30 or
 * more. Otherwise the click records sn in DefenseRecordPanel.RewardSn, shows Loading and sends
 * mineDefReward. GetReward or GetRewardOneByOne then plays a fly-to animation into the power
 * display, marks the entry claimed and refreshes the panel, and the one-by-one form also destroys
 * this row.
 */
using UnityEngine;
using System.Collections;

public class MineDefenseRecord : MonoBehaviour
{
    public int sn;
    private UILabel labelName;
    private UISprite spriteWinMark;
    private UILabel labelDesc;
    private UILabel labelDescReward;
    private UISprite spriteDescIcon;    

    private GameObject rewardObj;
    private OwnMinePower ownPower;

    public int Sn { get { return sn; } }

    /// <summary>
    /// Awake must already have run, because UpdateView writes to the labels and sprites found
    /// there.
    /// </summary>
    public void Init(int sn)
    {
        this.sn = sn;
        UpdateView();
    }

    void Awake()
    {
        labelName = transform.FindChild("Main/Name").GetComponent<UILabel>();
        spriteWinMark = transform.FindChild("Main/WinMark").GetComponent<UISprite>();
        labelDesc = transform.FindChild("Main/Description").GetComponent<UILabel>();
        labelDescReward = transform.FindChild("Main/DescReward").GetComponent<UILabel>();
        spriteDescIcon = transform.FindChild("Main/DescRewardIcon").GetComponent<UISprite>();

        rewardObj = transform.FindChild("Main/Reward/Power_Reward/Background").gameObject;
        // FindObjectOfType returns the first active OwnMinePower in the scene, which is the
        // display that both reward animations fly to.
        ownPower = FindObjectOfType<OwnMinePower>();

        UIEventListener.Get(gameObject).onClick = OnBtnReceiveClick;
    }

    public void UpdateView()
    {
        CountryMineLogData node = CountryMineMgr.Instance.GetLogBySn(sn);
        labelName.text = node.Bname;

        GameConfig.MineralDate data = GameConfig.Prop.propMineral.Get(node.Mode);

        string date = node.GetPassTiemString();
        string country = GameConfig.Prop.GetCountryName(node.Country);
        string award;
        if (data.Mode == 0)
        {
            award = GameConfig.Prop.GetText(11913);
        }
        else
        {
            award = GameConfig.Prop.GetText(11914);
        }
        labelDesc.text = GameConfig.Prop.GetText(11911, date, country, award);

        // Win 0 shows the win mark and hides the reward line. Any other value shows the lose mark,
        // an icon chosen by mode, and node.Count through text 11912.
        if (node.Win == 0)
        {
            spriteWinMark.spriteName = "DrawJudgr_Win";
            labelDescReward.gameObject.SetActive(false);
            spriteDescIcon.gameObject.SetActive(false);
        }
        else
        {
            spriteWinMark.spriteName = "mark_lose";
            if (data.Mode == 0)
            {
                spriteDescIcon.spriteName = "icon_coin";
            }
            else
            {
                spriteDescIcon.spriteName = "icon_Iron";
            }

            labelDescReward.text = GameConfig.Prop.GetText(11912, node.Count);
        }
    }

    public void OnBtnReceiveClick(GameObject go)
    {
        if (DefenseRecordPanel.IsRewarding) return;
        DefenseRecordPanel panel = DefenseRecordPanel.GetInstance;
        if (panel != null && panel.IsGetAllRewarding) return;
        CountryMineLogData node = CountryMineMgr.Instance.GetLogBySn(sn);
        if (node.IsGetReward) return;

        // The cap of 30 is checked here before anything is sent. At 30 or more, a hint naming the
        // cap is shown instead.
        if (PlayerData.MinePower >= 30)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11946, 30));
            return;
        }

        DefenseRecordPanel.RewardSn = sn;
        Loading.Begin();
        Server.Send(NetProtocol.Server.mineDefReward(sn));
    }

    public void GetReward()
    {
        StartCoroutine("OnGetReward");
    }

    /// <summary>
    /// Waits 0.8 s twice. The power display refreshes halfway through, and the entry is marked
    /// claimed only after the animation, just before IsRewarding is cleared.
    /// </summary>
    IEnumerator OnGetReward()
    {        
        UISprite icon = ownPower.transform.FindChild("Icon").GetComponent<UISprite>();
        UIFlyTo.Begin(rewardObj.gameObject, icon.gameObject, "Prefabs/UI/Battle/BattleResultMinePower", 1, null, null);

        yield return new WaitForSeconds(0.8f);

        ownPower.SetDirty();

        yield return new WaitForSeconds(0.8f);

        CountryMineLogData node = CountryMineMgr.Instance.GetLogBySn(sn);
        node.IsGetReward = true;

        DefenseRecordPanel panel = DefenseRecordPanel.GetInstance;
        if (panel) panel.UpdateView();

        DefenseRecordPanel.IsRewarding = false;
    }

    public void GetRewardOneByOne()
    {
        StartCoroutine("OnGetRewardOneByOne");
    }

    IEnumerator OnGetRewardOneByOne()
    {
        UISprite icon = ownPower.transform.FindChild("Icon").GetComponent<UISprite>();
        UIFlyTo.Begin(rewardObj.gameObject, icon.gameObject, "Prefabs/UI/Battle/BattleResultMinePower", 1, null, null);

        yield return new WaitForSeconds(0.8f);

        ownPower.SetDirty();

        yield return new WaitForSeconds(0.8f);

        CountryMineLogData node = CountryMineMgr.Instance.GetLogBySn(sn);
        node.IsGetReward = true;

        DefenseRecordPanel panel = DefenseRecordPanel.GetInstance;
        if (panel)
        {
            // If willFinishAllGetReward is set, this row closes the claim-all run. Both panel
            // flags are cleared and the cap hint is shown.
            if (panel.willFinishAllGetReward)
            {
                panel.willFinishAllGetReward = false;
                panel.IsGetAllRewarding = false;

                HintContainer.Create(GameConfig.Prop.GetText(11946, 30));
            }

            // Destroy takes effect at the end of the frame, so this row still exists when
            // UpdateGrid runs right after.
            Destroy(gameObject);
            panel.UpdateGrid();
        }
    }
}

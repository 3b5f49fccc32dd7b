/*
 * Pops up a panel with the player's contest rank and matching reward, using RankContestMgr's New
 * lookups and GetRankGiftNew for reward data. Instance returns the live panel or instantiates a
 * prefab under the top UI root. Hide sets a flag that Update turns into a close sound and a
 * scale-down that destroys the panel. UpdateView chooses between no-rank, ranked and top-rank
 * layouts, and UpdateRankReward fills the grid with only the currencies that have a positive
 * amount.
 */
using UnityEngine;


public class RankContestMoreRewardContainerNew : MonoBehaviour {

	#region Instance
    public static RankContestMoreRewardContainerNew Instance
    {
        get
        {
            // Treats a panel that is already scaling out as absent and builds a fresh one; a live
            // panel has invalid cleared, undoing a Hide not yet handled by Update.
            RankContestMoreRewardContainerNew container = FindObjectOfType<RankContestMoreRewardContainerNew>();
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
    #endregion

    #region Static
    public static RankContestMoreRewardContainerNew Create()
    {
        var root = NGUIHelper.GetTopRoot();
        var prefab = Resources.Load<GameObject>("Prefabs/UI/Rank/Rank_Contest_More_Reward_Container_New");
        var go = NGUITools.AddChild(root.gameObject, prefab);

        return go.GetComponent<RankContestMoreRewardContainerNew>();
    }
    #endregion

    #region Attr
    public AudioClip openSound;
    public AudioClip closeSound;

    private Transform transMain;

    //有排名提示 领取奖励
    private UILabel labelReward;
    //grid
    private UIGrid grid;
    private MoneyReward rewardCoin;
    private MoneyReward rewardIngot;
    private MoneyReward rewardBlackDiamond;

    //没有排名提示 领取奖励
    private UILabel labelNoRank;
    private UILabel labelContestLevel;
    private UILabel labelContestPoint;

    //有排名提示 更多排名
    private UILabel labelRank;
    private UILabel labelMoreRank;

    //预排名
    private UILabel labelTopRank;

    /// <summary>
    /// Raised by Hide and consumed in Update; destroyed keeps the scale-down and close sound from
    /// running twice.
    /// </summary>
    protected bool invalid = false;
    protected bool destroyed = false;

    #endregion

    #region Method - Callback
    public virtual void Hide()
    {
        invalid = true;
    }
    #endregion

    #region Method - MonoBehaviour
    private void Awake()
    {
        transMain = transform.Find("MainContainer");

        labelReward = transMain.Find("Reward").GetComponent<UILabel>();
        grid = transMain.Find("Reward/Grid").GetComponent<UIGrid>();
        rewardCoin = grid.transform.Find("Reward_Coin").GetComponent<MoneyReward>();
        rewardIngot = grid.transform.Find("Reward_Ingot").GetComponent<MoneyReward>();
        rewardBlackDiamond = grid.transform.Find("Reward_Diamond").GetComponent<MoneyReward>();

        labelNoRank = transMain.Find("NoRank").GetComponent<UILabel>();
        labelContestLevel = transMain.Find("NoRank/ContestLevel").GetComponent<UILabel>();
        labelContestPoint = transMain.Find("NoRank/ContestPoint").GetComponent<UILabel>();

        labelRank = transMain.Find("Rank").GetComponent<UILabel>();
        labelMoreRank = transMain.Find("Rank/Label").GetComponent<UILabel>();

        labelTopRank = transMain.Find("TopRank").GetComponent<UILabel>();
    }

    private void Update()
    {
        // The close happens on the next frame, leaving a window in which Instance can revive the
        // panel.
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transMain.gameObject, gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }
    #endregion

    #region Method
    public void UpdateView()
    {
        int selfPid = PlayerData.Pid;
        var rankMgr = RankContestMgr.Instance;
        var data = rankMgr.GetItemByPidNew(selfPid);

        //没有排名
        if (data == null)
        {
            // Player not in the ranking: the last item of SelfAroundListNew supplies the title,
            // points and reward, so that list must not be empty here.
            labelReward.gameObject.SetActive(true);
            labelTopRank.gameObject.SetActive(false);
            labelNoRank.gameObject.SetActive(true);
            labelRank.gameObject.SetActive(false);

            var list = RankContestMgr.Instance.SelfAroundListNew;
            data = list[list.Count - 1];

            labelContestLevel.text = data.ContestTitle;
            labelContestPoint.text = data.ContestPoint.ToString();

            UpdateRankReward(data);
        }
        else if (data.Rank > 1)
        {
            // Ranked above 1: the own rank is shown, and GetTendRankNew supplies the rank to aim
            // for, whose value fills the second label and whose reward is displayed.
            labelReward.gameObject.SetActive(true);
            labelNoRank.gameObject.SetActive(false);
            labelRank.gameObject.SetActive(true);
            labelTopRank.gameObject.SetActive(false);

            labelRank.text = GameConfig.Prop.GetText(11126, data.Rank);

            int level = data.ContestLevel;
            int point = data.ContestPoint;
            int rank = data.Rank;

            data = rankMgr.GetTendRankNew(rank, level, point);
            labelMoreRank.text = GameConfig.Prop.GetText(11127, data.Rank);

            UpdateRankReward(data);
        }
        else
        {
            // Rank 1 or below: the top rank label alone is shown and the reward is hidden.
            labelReward.gameObject.SetActive(false);
            labelNoRank.gameObject.SetActive(false);
            labelRank.gameObject.SetActive(false);
            labelTopRank.gameObject.SetActive(true);

            labelTopRank.text = GameConfig.Prop.GetText(11126, data.Rank);
        }
    }

    private void UpdateRankReward(RankInfo rank)
    {
        var data = GameConfig.Prop.GetRankGiftNew(rank.Rank);
        var reward = data.Reward;

        // Each currency slot appears only for an amount above zero, e.g. ingots only gives a
        // single slot.
        rewardCoin.gameObject.SetActive(reward.Coin > 0);
        if (reward.Coin > 0)
        {
            rewardCoin.UpdateView(0, reward.Coin);
        }

        rewardIngot.gameObject.SetActive(reward.Ingot > 0);
        if (reward.Ingot > 0)
        {
            rewardIngot.UpdateView(1, reward.Ingot);
        }

        rewardBlackDiamond.gameObject.SetActive(reward.BlackDiamond > 0);
        if (reward.BlackDiamond > 0)
        {
            rewardBlackDiamond.UpdateView(8, reward.BlackDiamond);
        }

        // Requests a fresh layout from the UIGrid after slots were toggled.
        grid.repositionNow = true;
    }
    #endregion
}

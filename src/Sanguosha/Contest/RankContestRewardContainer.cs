/*
 * Shows the rank-contest reward popup for one pid and runs the claim flow. Instance reuses a live
 * popup or instantiates the prefab under the top UI root. Init stores the pid, and UpdateView
 * fills the title, the labels and the three currency items from RankContestMgr and the rank gift
 * config. The claim button only sends server requests; GetReward then plays the fly-to animations
 * for coin, ingot and black diamond in that order and refreshes other open contest views. Closing
 * is deferred: Hide sets a flag and the next Update scales the popup down and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankContestRewardContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    /// <summary>
    /// Set by Hide and read by Update. Instance clears it again, which cancels a close that Update
    /// has not yet acted on.
    /// </summary>
    protected bool invalid = false;
    /// <summary>
    /// Becomes true once Update has started the close animation, so the close runs only once and
    /// Instance creates a fresh popup instead of reusing this one.
    /// </summary>
    protected bool destroyed = false;

    /// <summary>
    /// UI
    /// </summary>
    public AudioClip audioIngotExplode;
    public AudioClip audioIngotGain;
    public AudioClip audioCoinExplode;
    public AudioClip audioCoinGain;

    private Transform transMain;
    private UILabel labelTitle;
    private UILabel labelDelay;
    private UIGrid grid;
    private MoneyReward rewardCoin;
    private MoneyReward rewardIngot;
    private MoneyReward rewardBlackDiamond;
    private UILabel labelReward;
    private UIButton btnReward;

    /// <summary>
    /// Seconds between the currency steps in OnGetReward. It is also the delay handed to each
    /// own-currency display before that display updates.
    /// </summary>
    public float rewardInterval = 0.8f;

    /// <summary>
    /// Data
    /// </summary>
    int mPid;
    /// <summary>
    /// Tells Init whether Start has already drawn the view. Before Start, Init only records the pid
    /// and Start draws it.
    /// </summary>
    bool mStarted = false;

    OwnCoin mOwnCoin;
    OwnIngot mOwnIngot;
    OwnBlackDiamond mOwnBlackDiamond;
    static public RankContestRewardContainer Instance
    {
        get
        {
            // A popup still in the scene is reused; one whose close has already begun is replaced
            // by a new instance.
            RankContestRewardContainer prefab = FindObjectOfType(typeof(RankContestRewardContainer)) as RankContestRewardContainer;
            if (prefab == null || prefab.destroyed)
            {
                prefab = Create();
            }
            else
            {
                // Cancels a pending Hide, so a popup reopened before the next Update stays open.
                prefab.invalid = false;
            }
            return prefab;
        }
    }

    static RankContestRewardContainer Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject res = Resources.Load("Prefabs/UI/Rank/Rank_Contest_Reward_Container") as GameObject;
        GameObject o = NGUITools.AddChild(topRoot.gameObject, res);
        return o.GetComponent<RankContestRewardContainer>();
    }

    public virtual void Hide()
    {
        invalid = true;
    }

    void Awake()
    {
        /// Container
        transMain = transform.Find("MainContainer");
        labelTitle = transMain.Find("Title").GetComponent<UILabel>();
        labelDelay = transMain.Find("Delay").GetComponent<UILabel>();
        grid = transMain.Find("Grid").GetComponent<UIGrid>();
        rewardCoin = grid.transform.Find("Reward_Coin").GetComponent<MoneyReward>();
        rewardIngot = grid.transform.Find("Reward_Ingot").GetComponent<MoneyReward>();
        rewardBlackDiamond = grid.transform.Find("Reward_Diamond").GetComponent<MoneyReward>();
        labelReward = transMain.Find("Reward").GetComponent<UILabel>();
        // The button is a child of the Reward label, so showing or hiding labelReward in
        // UpdateView also shows or hides the button.
        btnReward = transMain.Find("Reward/BtnTakeReward").GetComponent<UIButton>();
        UIEventListener.Get(btnReward.gameObject).onClick = OnClickButtonReward;

        /// Own manager
        mOwnCoin = transMain.Find("Own_Coin").GetComponent<OwnCoin>();
        mOwnIngot = transMain.Find("Own_Ingot").GetComponent<OwnIngot>();
        mOwnBlackDiamond = transMain.Find("Own_Black_Diamond").GetComponent<OwnBlackDiamond>();
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
        UpdateView();
        mStarted = true;
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            // Runs only on the first Update after Hide, because destroyed stops later frames from
            // starting the close again.
            PopupScale.ScaleDownAndDestory(transMain.gameObject, base.gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    void OnClickButtonReward(GameObject go)
    {
        /// Load date of rank contest first 
        RankContestMgr mgr = RankContestMgr.Instance;
        // If the manager has no contest data yet, the click does not claim: it shows a hint, asks
        // the server to load the data and closes this popup.
        if (!mgr.IsLoaded)
        {
            HintContainer.Create(GameConfig.Prop.GetText(11129));
            // Send the message to load data that need to reward  
            Server.Send(NetProtocol.Server.loadRankContest());

            Hide();
            return;

        }

        // No request is sent for a pid without a rank entry or for a rank already marked rewarded,
        // so clicking again after a claim does nothing.
        RankInfo rank = mgr.GetItemByPid(mPid);
        if (rank == null)
        {
            return;
        }

        if (rank.IsRewarded)
        {
            return;
        }

        // Only the request goes out here; the popup itself does not change until GetReward runs.
        Server.Send(NetProtocol.Server.getRankGift());
    }

    public void Init(int pid)
    {
        // Before Start this only records the pid and Start does the drawing; once started, the
        // view is redrawn at once.
        mPid = pid;
        if (mStarted)
        {
            UpdateView();
        }
    }

    void UpdateView()
    {
        // With no rank entry for mPid the method returns and leaves every widget as it was,
        // including anything a previous pid displayed.
        RankInfo rank = RankContestMgr.Instance.GetItemByPid(mPid);
        if (rank == null)
        {
            return;
        }

        bool isSelf = mPid == PlayerData.Pid;
        int sn = rank.Rank;
        GameConfig.RankGiftData config = GameConfig.Prop.GetRankGift(sn);
        // For the player's own rank, the claim label and button show only while the reward is
        // unclaimed, and the title and delay only after it is claimed. Other players' ranks always
        // show the title and delay and never the button.
        if (isSelf) // Initial state
        {
            labelTitle.gameObject.SetActive(rank.IsRewarded);
            labelDelay.gameObject.SetActive(rank.IsRewarded);
            labelReward.gameObject.SetActive(!rank.IsRewarded);
            labelReward.text = GameConfig.Prop.GetText(11121, sn);
        }
        else
        {
            labelDelay.gameObject.SetActive(true);
            labelTitle.gameObject.SetActive(true);
            labelReward.gameObject.SetActive(false);
        }

        if (config != null)
        {
            GameConfig.RankGiftDataReward rd = config.Reward;
            // Each currency item is shown only when its amount is above zero. The GetReward steps
            // later skip hidden items.
            rewardCoin.gameObject.SetActive(rd.Coin > 0);
            if (rd.Coin > 0)
            {
                rewardCoin.UpdateView(0, rd.Coin);
            }
            rewardIngot.gameObject.SetActive(rd.Ingot > 0);
            if (rd.Ingot > 0)
            {
                rewardIngot.UpdateView(1, rd.Ingot);
            }
            rewardBlackDiamond.gameObject.SetActive(rd.BlackDiamond > 0);
            if (rd.BlackDiamond > 0)
            {
                rewardBlackDiamond.UpdateView(8, rd.BlackDiamond);
            }
            int rankMin = config.Rank[0];
            int rankMax = config.Rank[1];
            // Rank holds a range. With [4, 10] the title uses text 11122 with both ends; with [1,
            // 1] the two ends are equal and text 11123 gets the single rank.
            if (rankMin < rankMax)
            {
                labelTitle.text = GameConfig.Prop.GetText(11122, rankMin, rankMax);

            }
            else
            {
                labelTitle.text = GameConfig.Prop.GetText(11123, rankMin);
            }
        }
        else
        {
            // Without a gift config, all three items are hidden and the title falls back to the
            // player's rank number itself.
            rewardCoin.gameObject.SetActive(false);
            rewardIngot.gameObject.SetActive(false);
            rewardBlackDiamond.gameObject.SetActive(false);
            labelTitle.text = GameConfig.Prop.GetText(11123, sn);
        }
        // Repositioning lets the grid close the gaps left by hidden items.
        grid.repositionNow = true;
    }

    public void GetReward()
    {
        // Public entry point for the claim animation; it runs OnGetReward as a coroutine on this
        // object.
        StartCoroutine(OnGetReward());
    }

    bool GetRewardCoin()
    {
        // When UpdateView hid the coin item, this returns false and does nothing, so OnGetReward
        // skips the wait for that currency.
        if (!NGUITools.GetActive(rewardCoin))
        {
            return false;
        }

        // Fades the own-coin display in over 0.5 s, flies the shown amount from the reward item to
        // the own-coin icon, and asks the own-coin display to update after rewardInterval.
        TweenAlpha.Begin(mOwnCoin.gameObject, 0.5f, 1);
        UISprite iconEnd = mOwnCoin.GetIcon();
        int num = rewardCoin.GetNum();
        UIFlyTo.Begin(rewardCoin.gameObject, iconEnd.gameObject, "Prefabs/UI/Battle/BattleResultCoin", num, audioCoinExplode, audioCoinGain);
        mOwnCoin.UpdateAfterSeconds(rewardInterval);
        return true;
    }

    bool GetRewardIngot()
    {
        if (!NGUITools.GetActive(rewardIngot))
        {
            return false;
        }

        TweenAlpha.Begin(mOwnIngot.gameObject, 0.5f, 1);
        UISprite iconEnd = mOwnIngot.GetIcon();
        int num = rewardIngot.GetNum();
        UIFlyTo.Begin(rewardIngot.gameObject, iconEnd.gameObject, "Prefabs/UI/Battle/BattleResultIngot", num, audioIngotExplode, audioIngotGain);
        mOwnIngot.UpdateAfterSeconds(rewardInterval);
        return true;
    }

    bool GetRewardBlackDiamond()
    {
        if (!NGUITools.GetActive(rewardBlackDiamond))
        {
            return false;
        }

        TweenAlpha.Begin(mOwnBlackDiamond.gameObject, 0.5f, 1);
        UISprite iconEnd = mOwnBlackDiamond.GetIcon();
        int num = rewardBlackDiamond.GetNum();
        // Black diamonds use the ingot explode and gain clips.
        UIFlyTo.Begin(rewardBlackDiamond.gameObject, iconEnd.gameObject, "Prefabs/UI/Battle/BattleResultBlackDiamond", num, audioIngotExplode, audioIngotGain);
        mOwnBlackDiamond.UpdateAfterSeconds(rewardInterval);
        return true;
    }

    IEnumerator OnGetReward()
    {
        UIBluredBackground bbg = transform.GetComponent<UIBluredBackground>();
        if (bbg)
        {
            // Removes every click handler on the blurred background, so tapping outside cannot
            // close the popup during the animation. Only Hide is added back at the end.
            bbg.click.Clear();
        }
        /// coin
        if (GetRewardCoin())
        {
            // Each shown currency adds one rewardInterval wait: with all three shown and 0.8, the
            // steps take 2.4 s; with only coin shown, 0.8 s. After the wait, every OwnCoin in the
            // scene is marked dirty, not only this popup's.
            yield return new WaitForSeconds(rewardInterval);
            foreach (OwnCoin oc in FindObjectsOfType<OwnCoin>())
            {
                oc.SetDirty();
            }
        }

        /// ingot
        if (GetRewardIngot())
        {
            yield return new WaitForSeconds(rewardInterval);
            foreach (OwnIngot oi in FindObjectsOfType<OwnIngot>())
            {
                oi.SetDirty();
            }
        }

        /// blackdiamond
        if (GetRewardBlackDiamond())
        {
            yield return new WaitForSeconds(rewardInterval);
            foreach (OwnBlackDiamond ob in FindObjectsOfType<OwnBlackDiamond>())
            {
                ob.SetDirty();
            }
        }

        // Redraws from RankContestMgr, so the labels follow whatever IsRewarded reports at this
        // point.
        UpdateView();
        yield return new WaitForSeconds(0.5f);

        /// In order to click the blank to close the window, so add a listener
        if (bbg)
        {
            bbg.click.Add(new EventDelegate(Hide));
        }

        // Update the rank showing in the ranklist
        RankListContainer container = FindObjectOfType<RankListContainer>();
        if (container != null)
        {
            container.UpdateSelfRank();
        }

        // Update the reward //
        ContestMain main = FindObjectOfType<ContestMain>();
        if (main != null)
        {
            main.UpdateNewReward();
        }

        FameMain fm = FindObjectOfType<FameMain>();
        if (fm != null)
        {
            fm.UpdateNewReward();
        }

        yield break;
    }
}

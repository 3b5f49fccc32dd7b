/*
 * Hosts the rank list popup and uses mState to switch between the RankContestMgr List data (state
 * 0) and its ListNew data (state 1). Each state has its own list component, self-rank row and
 * refresh method. A single reward sprite is shared by both states and shows whether the player's
 * own rank in the current data still has an unclaimed reward. Clicking the own row opens the
 * matching reward popup when the reward is unclaimed, or the more-reward popup otherwise. Hide
 * sets a flag that the next Update turns into the close animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankListContainer : MonoBehaviour
{
    public AudioClip openSound;
    public AudioClip closeSound;

    protected bool invalid = false;
    protected bool destroyed = false;

    /// <summary>
    /// 0 selects the List side and 1 the ListNew side. Awake starts at 0, and OnToggelState
    /// switches it.
    /// </summary>
    int mState;

    private Transform transMain;
    UIShortcutContainerRankList mShortcutContainer;
    UIShortcutContainerRankNewList mNewhortcutContainer;
    UIShortcutRankListInfo mSelfRankInfo;
    UIShortcutRankListNewInfo mSelfRankInfoNew;
    UISprite spriteReward;
    static public RankListContainer Instance
    {
        get
        {
            // Reuses any RankListContainer in the scene and clears invalid, cancelling a Hide that
            // Update has not acted on yet.
            RankListContainer prefab = FindObjectOfType(typeof(RankListContainer)) as RankListContainer;
            if (prefab == null)
            {
                prefab = Create();
            }
            else
            {
                prefab.invalid = false;
            }
            return prefab;
        }
    }

    static RankListContainer Create()
    {
        UIRoot topRoot = NGUIHelper.GetTopRoot();
        GameObject res = Resources.Load("Prefabs/UI/Rank/Rank_List_Container") as GameObject;
        GameObject o = NGUITools.AddChild(topRoot.gameObject, res);
        return o.GetComponent<RankListContainer>();
    }

    public void Hide()
    {
        invalid = true;
    }

    public void Init()
    {

    }

    void OnClickSelfRank(GameObject go)
    {
        // Nothing happens while the list is empty. An unclaimed own rank opens the reward popup
        // for the player's pid; a missing or already rewarded rank opens the more-reward popup.
        if (RankContestMgr.Instance.List.Count == 0)
        {
            return;
        }
        RankInfo rank = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
        if (rank != null && !rank.IsRewarded)
        {
            /// Click your own rank to get the reward
            RankContestRewardContainer container = RankContestRewardContainer.Instance;
            container.Init(PlayerData.Pid);
        }
        else
        {
            /// click your own to turn to the container of more reward
            RankContestMoreRewardContainer container = RankContestMoreRewardContainer.Instance;
            container.UpdateView();
        }
    }

    void OnClickSelfRankNew(GameObject go)
    {
        // When CheckNovice returns false, a hint is shown and nothing opens; this runs before the
        // list is checked.
        if (!PlayerData.CheckNovice())
        {
            HintContainer.Create(GameConfig.Prop.GetText(11130));
            return;
        }
        if (RankContestMgr.Instance.ListNew.Count == 0)
        {
            return;
        }
        RankInfo rank = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
        if (rank != null && !rank.IsRewarded)
        {
            /// Click your own rank to get the reward
            RankContestRewardContainerNew container = RankContestRewardContainerNew.Instance;
            container.Init(PlayerData.Pid);
        }
        else
        {
            /// click your own to turn to the container of more reward
            RankContestMoreRewardContainerNew container = RankContestMoreRewardContainerNew.Instance;
            container.UpdateView();
        }
    }

    void Awake()
    {
        mState = 0;
        /// Main container
        transMain = transform.Find("MainContainer");
        // Both list components are read from the same ScrollView object.
        mShortcutContainer = transform.FindChild("MainContainer/ScrollView").GetComponent<UIShortcutContainerRankList>();
        mNewhortcutContainer = transform.FindChild("MainContainer/ScrollView").GetComponent<UIShortcutContainerRankNewList>();
        mSelfRankInfo = transMain.Find("Rank_Self").GetComponent<UIShortcutRankListInfo>();
        mSelfRankInfoNew = transMain.Find("Rank_Self_New").GetComponent<UIShortcutRankListNewInfo>();
        spriteReward = transMain.Find("Reward").GetComponent<UISprite>();
        UIEventListener.Get(mSelfRankInfo.gameObject).onClick = OnClickSelfRank;
        UIEventListener.Get(mSelfRankInfoNew.gameObject).onClick = OnClickSelfRankNew;
    }

    void Start()
    {
        NGUITools.PlaySound(openSound);
    }

    void Update()
    {
        if (invalid && !destroyed)
        {
            PopupScale.ScaleDownAndDestory(transMain.gameObject, base.gameObject);
            NGUITools.PlaySound(closeSound);
            destroyed = true;
        }
    }

    public void UpdateView()
    {
        // Refreshes the self row first, then starts the row animation coroutine on this object
        // rather than on the list component.
        if (mState == 0)
        {
            UpdateSelfRank();
            StartCoroutine(mShortcutContainer.UpdateView(mSelfRankInfo));
        }
        else
        {
            UpdateSelfRankNew();
            StartCoroutine(mNewhortcutContainer.UpdateView(mSelfRankInfoNew));
        }

    }

    /// <summary>
    /// Switches mState between 0 and 1. In both branches UpdateView is called before the switch, so
    /// it runs with the value held on entry.
    /// </summary>
    public void OnToggelState()
    {
        if (mState == 0)
        {
            UpdateView();
            mState = 1;
        }
        else
        {
            UpdateView();
            mState = 0;
        }

    }

    public void UpdateSelfRank()
    {
        mSelfRankInfo.Init(PlayerData.Pid);
        mSelfRankInfo.UpdateView();

        RankInfo rank = RankContestMgr.Instance.GetItemByPid(PlayerData.Pid);
        // The shared reward sprite shows only when the player has a rank entry that is not yet
        // rewarded. UpdateSelfRankNew sets the same sprite from the New data.
        spriteReward.gameObject.SetActive(rank != null && !rank.IsRewarded);
    }

    public void UpdateSelfRankNew()
    {
        mSelfRankInfoNew.Init(PlayerData.Pid);
        mSelfRankInfoNew.UpdateView();

        RankInfo rank = RankContestMgr.Instance.GetItemByPidNew(PlayerData.Pid);
        spriteReward.gameObject.SetActive(rank != null && !rank.IsRewarded);
    }

    /// <summary>
    /// Refreshes one row of the current state's list, found by pid. A pid with no row is ignored;
    /// otherwise the table is told to reposition.
    /// </summary>
    public void UpdateViewBySn(int pid)
    {
        if (mState == 0)
        {
            UIShortcutRankListInfo shortcut = mShortcutContainer.GetShortcutByPid(pid);
            if (shortcut == null)
            {
                return;
            }
            shortcut.UpdateView();
            mShortcutContainer.Table.repositionNow = true;
        }
        else
        {
            UIShortcutRankListNewInfo shortcut = mNewhortcutContainer.GetShortcutByPid(pid);
            if (shortcut == null)
            {
                return;
            }
            shortcut.UpdateView();
            mNewhortcutContainer.Table.repositionNow = true;
        }

    }
}

/*
 * Builds a short contest ranking list from RankContestMgr's ListNew and scrolls it toward the
 * local player's row. UpdateView makes one row per entry and discards the first entry. It keeps
 * the next four rows as shortcuts and tweens the container to the player's row. It then compares
 * that row's slot with the index the manager reports and, when the slot is not smaller, passes a
 * move height to the self row's SetUIType and waits on HandleUIMove. Clicking a row opens the
 * reward container for its pid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShortcutContainerRankNewList : UIShortcutContainerTable
{
    GameObject prefab;

    public UIShortcutContainerRankNewList()
    {
    }

    /// <summary>
    /// Linear scan that returns the first shortcut with a matching pid, or null. The direct cast
    /// throws InvalidCastException if the list holds any other shortcut type.
    /// </summary>
    public UIShortcutRankListNewInfo GetShortcutByPid(int pid)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutRankListNewInfo UIShortcutRankListNewInfo = (UIShortcutRankListNewInfo)shortcut;
            if (UIShortcutRankListNewInfo.Pid == pid)
            {
                return UIShortcutRankListNewInfo;
            }
        }
        return null;
    }

    protected override void Init()
    {
        // The default row prefab is loaded once here, while the local player's row prefab is
        // loaded each time it is needed inside UpdateView.
        prefab = Resources.Load<GameObject>("Prefabs/UI/Rank/Rank_List_Node0"
        );
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public IEnumerator UpdateView(UIShortcutRankListNewInfo selfRankInfo)
    {
        DestroyAllShortcut();
        RankContestMgr contestMgr = RankContestMgr.Instance;
        List<RankInfo> rankList = contestMgr.ListNew;
        UIShortcutRankListNewInfo UIShortcutRankListNewInfo;
        bool isFirst = true;
        int index = 0;
        int lastIndex = 0;
        UIShortcutRankListNewInfo targetUIShortcutRankListNewInfo = null;
        foreach (RankInfo rankInfo in rankList)
        {
            GameObject nodeOld = null;
            if (rankInfo.Pid == PlayerData.Pid)
            {
                nodeOld = Resources.Load<GameObject>("Prefabs/UI/Rank/Rank_List_Node1"
            );
            }
            else
                nodeOld = prefab;
            GameObject node = Instantiate(nodeOld) as GameObject;
            node.GetComponent<UIShortcutRankListNewInfo>().Init(rankInfo.Pid);
            
            // The first list entry is instantiated and destroyed without advancing index, so index
            // 0 refers to the second entry of ListNew.
            if (isFirst)
            {
                isFirst = false;
                Destroy(node);
                continue;
            }
            if (index < 4)
            {
                AddShortcut(node);
            }
           
            if (rankInfo.Pid == PlayerData.Pid )
            {
                // The player's slot is taken as two less than the shortcut count at this point.
                lastIndex = mShortcutList.Count - 2;
                targetUIShortcutRankListNewInfo = node.GetComponent<UIShortcutRankListNewInfo>();
                UIShortcutRankListNewInfo = node.GetComponent<UIShortcutRankListNewInfo>();

                Vector3 targetPos = this.transform.localPosition;
                // Example: with the player at index 2, the container's target y is 2 * ITEM_HEIGHT
                // - 90.
                targetPos.y = index * ITEM_HEIGHT - 90;
                TweenPosition TP = TweenPosition.Begin(this.gameObject, 1f, targetPos);
                TP.method = UITweener.Method.EaseIn;
                TweenScale.Begin(node, 0.5f, new Vector3(1f, 1f, 1f));
            }
            // Rows at index 4 and beyond are destroyed after the player check above, so at most
            // four rows are added to the list.
            if (index >= 4)
                Destroy(node);
            ++index;
        }
        EventSender.Send(null, EventName.NewRankContestListReady);
        int finalIndex = (int)RankContestMgr.Instance.GetItemIndexByPidNew(PlayerData.Pid);
        SetUIType UISetScript = mSelfButton.GetComponent<SetUIType>();
        Debug.Log("lastIndex" + lastIndex);
        Debug.Log("finalIndex" + finalIndex);
        if (UISetScript && lastIndex >= finalIndex)
        {
            Debug.Log("最后的排名变化");
            // Example: lastIndex 3 and finalIndex 1 give (3 - 1) * 110 + 65 = 285.
            selfRankInfo.GetComponent<SetUIType>().playerChangeHeight = (lastIndex - finalIndex) * 110 + 65;
            yield return StartCoroutine(HandleUIMove());
        }
       
        yield break;
    }



    /// <summary>
    /// Adds the shortcut only when it is not already listed, then binds it and refreshes its view.
    /// A duplicate returns false and changes nothing.
    /// </summary>
    public bool AddShortcutX(UIShortcut shortcut)
    {
        if (!mShortcutList.Contains(shortcut))
        {
            mShortcutList.Add(shortcut);
            shortcut.BindContainer(this);
            shortcut.UpdateView();
            return true;
        }
        return false;
    }


    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutRankListNewInfo UIShortcutRankListNewInfo = (UIShortcutRankListNewInfo)shortcut;
        // A row whose pid is no longer in the manager's new list does nothing when clicked.
        RankInfo rankInfo = RankContestMgr.Instance.GetItemByPidNew(UIShortcutRankListNewInfo.Pid);
        if (rankInfo == null)
        {
            return;
        }

        RankContestRewardContainerNew container = RankContestRewardContainerNew.Instance;
        container.Init(UIShortcutRankListNewInfo.Pid);
    }
}

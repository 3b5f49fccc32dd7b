/*
 * Fills and animates the rank list rows for RankContestMgr.List, building on the node handling of
 * UIShortcutContainerTable. UpdateView first adds or removes rows so that their count matches the
 * list. It then walks the list in order, moving each row to a stacked position and binding it to
 * that entry's pid and rank. Clicking a row opens the reward popup for that row's pid.
 */
using UnityEngine;
using System.Collections;

public class UIShortcutContainerRankList : UIShortcutContainerTable
{
    private GameObject prefab;

    public UIShortcutRankListInfo GetShortcutByPid(int pid)
    {
        foreach (UIShortcut s in mShortcutList)
        {
            // The cast throws InvalidCastException if the list holds another UIShortcut type. The
            // first row with a matching Pid is returned, or null if there is none.
            UIShortcutRankListInfo scr = (UIShortcutRankListInfo)s;
            if (scr.Pid == pid)
            {
                return scr;
            }
        }
        return null;
    }

    protected override void Init()
    {
        // Row prefab that AddNodes instantiates when UpdateView needs more rows.
        prefab = Resources.Load("Prefabs/UI/Rank/Rank_List_Node0") as GameObject;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public IEnumerator UpdateView(UIShortcutRankListInfo selfRankInfo)
    {
        RankContestMgr mgr = RankContestMgr.Instance;
        UIShortcutRankListInfo shortcut;
        int i = 1;
        int newPidCount = RankContestMgr.Instance.List.Count;
        int oldPidCount = mShortcutList.Count;
        int pidCount = mShortcutList.Count;
        if (pidCount > newPidCount)
        {
            pidCount = newPidCount;
            RemoveNodes(pidCount);
        }
        else if (pidCount < newPidCount)
        {
            AddNodes(newPidCount - pidCount, prefab);
        }
        GameObject go;
        UIWidget widget;
        Vector3 dst;
        int height = Height;
        Transform trans = transform;
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);

        foreach (RankInfo info in mgr.List)
        {
            shortcut = GetShortcutByMark(info.Rank);
            go = shortcut.gameObject;
            widget = go.GetComponent<UIWidget>();
            // Rows stack downward, with each row's centre half its height below the running
            // height. With a start height of 0 and rows of 60, the first row goes 30 below the
            // container's position and the second 90 below.
            dst = trans.localPosition - (height + widget.height) * 0.5f * Vector3.up;
            if (dst != go.transform.localPosition)
            {
                // Entries within the old row count tween over AnimationMove, while rows added in
                // this call are placed directly. Every row that moves adds an AnimationMove wait.
                if (i <= oldPidCount)
                {
                    iTween.MoveTo(go, dst, AnimationMove);
                }
                else
                {
                    go.transform.localPosition = dst;
                }
                if (scrollView)
                {
                    scrollView.UpdatePosition();
                }
                yield return new WaitForSeconds(AnimationMove);
            }

            shortcut.Init(info.Pid);
            shortcut.Mark = info.Rank;
            shortcut.UpdateView();
            height += widget.height;

            i++;
        }
        Height = height;
    }

    public bool AddShortcutX(UIShortcut shortcut)
    {
        // Returns false without changing anything when the shortcut is already in the list.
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
        UIShortcutRankListInfo rankInfo = (UIShortcutRankListInfo)shortcut;
        // Opens the reward popup for any row, not only the player's own; for other players, the
        // popup's UpdateView shows the rank without the claim button.
        RankInfo info = RankContestMgr.Instance.GetItemByPid(rankInfo.Pid);
        if (info == null)
        {
            return;
        }
        /// The window for get the reward
        RankContestRewardContainer container = RankContestRewardContainer.Instance;
        container.Init(rankInfo.Pid);
    }
}

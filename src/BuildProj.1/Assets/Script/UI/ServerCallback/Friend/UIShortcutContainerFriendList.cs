/*
 * Lays out the friend panel as an NGUI table of rows for pending requests and friends, built from
 * two prefabs loaded in Init. UpdateView rebuilds every row from FriendInfoMgr.
 * FriendListContainer adds or removes single rows using the prefabs exposed here and the pid
 * lookups. The table's sort callback orders rows by a weighted comparison. The pre-reposition hook
 * hides delete buttons during layout, and the post-reposition hook shows them again and attaches
 * swipe dragging to each row. Row clicks are routed by row type to the FriendListContainer on the
 * same object.
 */
using UnityEngine;

public class UIShortcutContainerFriendList : UIShortcutContainerTable
{
    private GameObject prefabRequest;
    private GameObject prefabInfo;

    public GameObject PrefabRequest
    {
        get { return prefabRequest; }
    }

    public GameObject PrefabInfo
    {
        get { return prefabInfo; }
    }

    /// <summary>
    /// Hides delete buttons before the table lays out; OnReposition shows them again. Every
    /// shortcut in the list is cast to UIShortcutFriendListItem here.
    /// </summary>
    private void OnPreReposition()
    {
        foreach (UIShortcutFriendListItem shortcut in mShortcutList)
        {
            shortcut.SetButtonDeleteVisible(false);
        }
    }

    private void OnReposition()
    {
        // Turns smooth animation back on after the snap layout that UpdateView requested.
        mTable.animateSmoothly = true;
        foreach (UIShortcutFriendListItem shortcut in mShortcutList)
        {
            shortcut.SetButtonDeleteVisible(true);
            UISlideDrag uiSlideDrag = shortcut.GetComponent<UISlideDrag>();
            // UISlideDrag is added only once per row, so rows kept across repositions keep their
            // existing drag setup.
            if (uiSlideDrag == null)
            {
                uiSlideDrag = shortcut.gameObject.AddComponent<UISlideDrag>();
                uiSlideDrag.restriction = UIDragDropItem.Restriction.Horizontal;
                uiSlideDrag.grid = shortcut.GetComponentInChildren<UIGrid>();
                uiSlideDrag.maxSlideCount = 1;
                uiSlideDrag.direction = UIWidget.Pivot.Left;
                uiSlideDrag.needClickFlex = false;
            }
        }
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        FriendListContainer friendListContainer = GetComponent<FriendListContainer>();
        if (shortcut is UIShortcutFriendListRequest)
        {
            UIShortcutFriendListRequest s = (UIShortcutFriendListRequest)shortcut;
            friendListContainer.OnClickShortcut(s);
        }
        else if (shortcut is UIShortcutFriendListInfo)
        {
            UIShortcutFriendListInfo s = (UIShortcutFriendListInfo)shortcut;
            friendListContainer.OnClickShortcut(s);
        }
    }

    protected override void Init()
    {
        mTable.onCustomSorting = OnSortingTransform;
        mTable.onPreReposition = OnPreReposition;
        mTable.onReposition = OnReposition;

        prefabRequest = Resources.Load<GameObject>("Prefabs/UI/Friend/Friend_List_Request");
        prefabInfo = Resources.Load<GameObject>("Prefabs/UI/Friend/Friend_List_Info");
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutFriendListItem shortcut0 = (UIShortcutFriendListItem)GetShortcutByTransform(trans0);
        UIShortcutFriendListItem shortcut1 = (UIShortcutFriendListItem)GetShortcutByTransform(trans1);

        return OnSortingShortcut(shortcut0, shortcut1);
    }

    /// <summary>
    /// Builds a score for each side from bits of rising weight and returns wa - wb, so a negative
    /// result ranks a first. Pid is the lowest bit, putting the smaller pid first. Among two
    /// friends, in-battle ones rank after the others, and above that online ones rank ahead of
    /// offline ones. For a request, the bit outranks pid and puts requests first. Example: a online
    /// with pid 5, b offline with pid 3 gives wa = 1, wb = 4, result -3, so a comes first.
    /// </summary>
    private int OnSortingShortcut(UIShortcutFriendListItem a, UIShortcutFriendListItem b)
    {
        int wa = 0;
        int wb = 0;

        int weight = 1;

        if (a.Pid < b.Pid) wb += weight;
        else if (a.Pid > b.Pid) wa += weight;

        weight <<= 1;

        if (a is UIShortcutFriendListInfo && b is UIShortcutFriendListInfo)
        {
            UIShortcutFriendListInfo ai = (UIShortcutFriendListInfo)a;
            UIShortcutFriendListInfo bi = (UIShortcutFriendListInfo)b;
            if (ai.IsBattle) wa += weight;
            if (bi.IsBattle) wb += weight;

            weight <<= 1;

            if (ai.IsOnline) wb += weight;
            if (bi.IsOnline) wa += weight;
        }

        if (a is UIShortcutFriendListRequest) wb += weight;
        if (b is UIShortcutFriendListRequest) wa += weight;

        return wa - wb;
    }

    public UIShortcutFriendListInfo GetFriendInfoByPid(int pid)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            if (shortcut is UIShortcutFriendListInfo)
            {
                UIShortcutFriendListInfo shortcutInfo = (UIShortcutFriendListInfo)shortcut;
                if (shortcutInfo.Pid == pid)
                {
                    return shortcutInfo;
                }
            }
        }
        return null;
    }

    public UIShortcutFriendListRequest GetRequestByPid(int pid)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            if (shortcut is UIShortcutFriendListRequest)
            {
                UIShortcutFriendListRequest shortcutInfo = (UIShortcutFriendListRequest)shortcut;
                if (shortcutInfo.Pid == pid)
                {
                    return shortcutInfo;
                }
            }
        }
        return null;
    }

    public void UpdateView()
    {
        DestroyAllShortcut();

        FriendInfoMgr friendInfoMgr = FriendInfoMgr.Instance;

        // Disabled so the rebuilt list snaps into place instead of animating.
        mTable.animateSmoothly = false;

        // add request first
        foreach (var kvPairRequest in friendInfoMgr.Request)
        {
            int pid = kvPairRequest.Key;

            GameObject go = NGUITools.AddChild(mTable.gameObject, prefabRequest);
            UIShortcutFriendListRequest shortcut = NGUITools.AddMissingComponent<UIShortcutFriendListRequest>(go);
            shortcut.Init(pid);

            AddShortcut(shortcut);
        }

        foreach (var kvPairFriend in friendInfoMgr.Data)
        {
            int pid = kvPairFriend.Key;

            GameObject go = NGUITools.AddChild(mTable.gameObject, prefabInfo);
            UIShortcutFriendListInfo shortcut = NGUITools.AddMissingComponent<UIShortcutFriendListInfo>(go);
            shortcut.Init(pid);

            AddShortcut(shortcut);
        }

        // Repositioning is requested once, after all rows are added, rather than once per row.
        mTable.repositionNow = true;
    }
}

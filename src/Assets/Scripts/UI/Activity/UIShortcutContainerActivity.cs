/*
 * Grid of activity entries. UpdateView collects the activities from ActivityMgr that are
 * displayable, unfinished and shown, orders them by config Index, and binds them to existing grid
 * children in order, creating and destroying nodes to match the count. It runs as a coroutine that
 * yields each newly created node. Clicking an entry calls that activity's Opera, or does nothing
 * if the activity is gone.
 */
using System;
using GalaxyUtility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerActivity : UIShortcutContainer
{
    private GameObject prefab;
    
    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Item");
    }
    /// <summary>
    /// Linear scan of ShortcutList in which every shortcut is cast to UIShortcutActivity; it
    /// returns null when no id matches.
    /// </summary>
    public UIShortcutActivity GetShortcutById(int id)
    {
        foreach (UIShortcut shortcut in ShortcutList)
        {
            UIShortcutActivity shortcutActivity = (UIShortcutActivity)shortcut;
            if (shortcutActivity.Id == id)
            {
                return shortcutActivity;
            }
        }
        return null;
    }
    
    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutActivity shortcutActivity = (UIShortcutActivity)shortcut;
        Activity activity = ActivityMgr.Instance.GetItemById(shortcutActivity.Id);
        if (activity == null)
        {
            return;
        }
        activity.Opera();
    }

    public Transform InstanceNode()
    {
        int childCount = mGrid.transform.childCount;
        float menuItemHeight = mGrid.cellHeight;
        float menuItemWidth = mGrid.cellWidth;

        int line = childCount / mGrid.maxPerLine;
        int column = childCount % mGrid.maxPerLine;
        GameObject shortcutGo = NGUITools.AddChild(mGrid.gameObject, prefab);
        shortcutGo.transform.localPosition = new Vector3(menuItemWidth * column, -menuItemHeight * line, 0);
        UIShortcutActivity shortcutActivity = shortcutGo.GetComponent<UIShortcutActivity>();
        return shortcutGo.transform;
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutActivity shortcut0 = (UIShortcutActivity)GetShortcutByTransform(trans0);
        UIShortcutActivity shortcut1 = (UIShortcutActivity)GetShortcutByTransform(trans1);

        return OnSortingShortcut(shortcut0, shortcut1);
    }

    private int OnSortingShortcut(UIShortcutActivity a, UIShortcutActivity b)
    {
        Activity activity0 = ActivityMgr.Instance.GetItemById(a.Id);
        Activity activity1 = ActivityMgr.Instance.GetItemById(b.Id);
        return OnSortingActivity(activity0, activity1);
    }

    public IEnumerator UpdateView()
    {
        int oldCount = mGrid.transform.childCount;
        int newCount = 0;
        bool isNew = false;

        ActivityMgr manager = ActivityMgr.Instance;
        List<Activity> list = new List<Activity>();
        foreach (Activity activity in manager.Data.Values)
        {
            if (!activity.IsDisplay())
            {
                continue;
            }
            if (activity.IsFinished())
            {
                continue;
            }
            if (!activity.CheckShow())
            {
                continue;
            }
            list.Add(activity);
        }
        list.Sort(OnSortingActivity);

        // Sorting stays None while children are bound and added, and is switched back to Custom
        // with repositionNow only after the surplus children are destroyed.
        mGrid.sorting = UIGrid.Sorting.None;
        List<Transform> childList = mGrid.GetChildList();

        List<int> idList = new List<int>();
        foreach (Activity Activity in list)
        {
            idList.Add(Activity.Id);
        }

        foreach (int id in idList)
        {
            Activity Activity = manager.GetItemById(id);
            if (Activity == null)
            {
                continue;
            }

            Transform child = null;
            isNew = false;
            // Children are reused by position, so the nth sorted activity takes the nth existing
            // child; a node is created only once the old ones run out.
            if (newCount < oldCount)
            {
                child = childList[newCount];
            }
            if (child == null)
            {
                child = InstanceNode();
                isNew = true;
            }
            UIShortcutActivity shortcut = child.GetComponent<UIShortcutActivity>();
            shortcut.Init(Activity.Id);
            AddShortcut(shortcut);
            newCount++;

            if (isNew)
            {
                // Only new nodes pause the coroutine, each handing the caller its created object.
                yield return child.gameObject;
            }
        }

        // Destroys surplus children from the end. Example: with 5 old children and 3 bound,
        // indices 4 and 3 are removed.
        for (int i = oldCount; i > newCount; --i)
        {
            Transform child = childList[i - 1];
            NGUITools.Destroy(child.gameObject);
        }

        mGrid.sorting = UIGrid.Sorting.Custom;
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Orders by ascending Config.Index and returns -1, 0 or 1. Example: Index 2 against 5 returns
    /// -1, so the first item goes earlier; equal indexes return 0.
    /// </summary>
    private int OnSortingActivity(Activity item0, Activity item1)
    {
        int x = 0;
        int y = 0;
        int dif = 1;
        if (item0.Config.Index < item1.Config.Index)
        {
            y += dif;
        }
        else if (item0.Config.Index > item1.Config.Index)
        {
            x += dif;
        }
        return x - y;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

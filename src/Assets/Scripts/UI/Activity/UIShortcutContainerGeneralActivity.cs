/*
 * Grid of achievement rows for one activity. UpdateView reads the activity's DelAche ids from
 * config, sorts them ascending, and binds each known achievement to a grid child, reusing children
 * by position, creating the rest and destroying extras. Clicks are forwarded to the enclosing
 * GeneralActivityContainer.
 */
using GalaxyUtility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerGeneralActivity : UIShortcutContainer
{
    private GameObject prefab;

    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Reward_Item");
    }
    /// <summary>
    /// Needs a GeneralActivityContainer among the parents; without one, GetComponentInParent
    /// returns null and the call throws.
    /// </summary>
    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutActivityGeneralReward shortcut0 = (UIShortcutActivityGeneralReward)shortcut;
        GeneralActivityContainer container = GetComponentInParent<GeneralActivityContainer>();
        container.OnClickShortcut(shortcut0);
    }
    /// <summary>
    /// Casts every shortcut to UIShortcutActivityGeneralReward and returns null when no id matches.
    /// </summary>
    public UIShortcutActivityGeneralReward GetShortcutById(int id)
    {
        foreach (UIShortcut shortcut in ShortcutList)
        {
            UIShortcutActivityGeneralReward shortcutActivity = (UIShortcutActivityGeneralReward)shortcut;
            if (shortcutActivity.Id == id)
            {
                return shortcutActivity;
            }
        }
        return null;
    }

    /// <summary>
    /// Positions the node from the child count before the add, as the activity grid does. The row
    /// component is added when the prefab lacks it, so the GetComponent call in UpdateView finds
    /// one.
    /// </summary>
    public Transform InstanceNode()
    {
        int childCount = mGrid.transform.childCount;
        float menuItemHeight = mGrid.cellHeight;
        float menuItemWidth = mGrid.cellWidth;

        int line = childCount / mGrid.maxPerLine;
        int column = childCount % mGrid.maxPerLine;
        GameObject shortcutGo = NGUITools.AddChild(mGrid.gameObject, prefab);
        shortcutGo.transform.localPosition = new Vector3(menuItemWidth * column, -menuItemHeight * line, 0);
        NGUITools.AddMissingComponent<UIShortcutActivityGeneralReward>(shortcutGo);
        return shortcutGo.transform;
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    private int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutActivityGeneralReward shortcut0 = (UIShortcutActivityGeneralReward)GetShortcutByTransform(trans0);
        UIShortcutActivityGeneralReward shortcut1 = (UIShortcutActivityGeneralReward)GetShortcutByTransform(trans1);

        return OnSortingShortcut(shortcut0, shortcut1);
    }

    private int OnSortingShortcut(UIShortcutActivityGeneralReward a, UIShortcutActivityGeneralReward b)
    {
        Achievement Achievement0 = AchievementMgr.Instance.GetItemById(a.Id);
        Achievement Achievement1 = AchievementMgr.Instance.GetItemById(b.Id);
        return OnSortingActivity(Achievement0, Achievement1);
    }

    public IEnumerator UpdateView(int activityId)
    {
        int oldCount = mGrid.transform.childCount;
        int newCount = 0;
        bool isNew = false;

        mGrid.sorting = UIGrid.Sorting.None;

        GameConfig.ActivityData activityData = GameConfig.Prop.propActivity.Get(activityId);
        List<Transform> childList = mGrid.GetChildList();
        // Copying DelAche into a new list keeps the sort from reordering the config data.
        List<int> idList = new List<int>(activityData.DelAche);
        // Sorts ids in ascending order, the same order OnSortingActivity gives.
        idList.Sort(delegate(int x, int y) { return x - y; });
        foreach (int id in idList)
        {
            Achievement achi = AchievementMgr.Instance.GetItemById(id);
            // Ids with no Achievement are skipped without taking a grid slot, so later rows move
            // up.
            if (achi == null)
            {
                continue;
            }
            Transform child = null;
            isNew = false;
            if (newCount < oldCount)
            {
                child = childList[newCount];
            }
            if (child == null)
            {
                child = InstanceNode();
                isNew = true;
            }
            UIShortcutActivityGeneralReward shortcut = child.GetComponent<UIShortcutActivityGeneralReward>();
            shortcut.Init(activityId, achi.Id);
            AddShortcut(shortcut);
            newCount++;

            if (isNew)
            {
                // Each created node is yielded once to the caller; reused nodes are not yielded.
                yield return child.gameObject;
            }
        }

        // Example: with 4 old children and 2 bound ids, children 3 and 2 are destroyed.
        for (int i = oldCount; i > newCount; --i)
        {
            Transform child = childList[i - 1];
            NGUITools.Destroy(child.gameObject);
        }

        mGrid.sorting = UIGrid.Sorting.Custom;
        mGrid.repositionNow = true;
    }
    /// <summary>
    /// Compares achievement ids and returns -1, 0 or 1; OnSortingChild reaches it through
    /// OnSortingShortcut.
    /// </summary>
    private int OnSortingActivity(Achievement item0, Achievement item1)
    {
        int x = 0;
        int y = 0;
        int dif = 1;
        if (item0.Id < item1.Id)
        {
            y += dif;
        }
        else if (item0.Id > item1.Id)
        {
            x += dif;
        }
        return x - y;
    }
}

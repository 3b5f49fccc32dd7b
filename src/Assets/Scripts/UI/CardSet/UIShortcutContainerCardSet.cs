/*
 * Builds the horizontal grid of the player's card sets. UpdateView collects set serial numbers
 * from CardSetMgr, adds at most one empty set and, when room remains, a 0 slot, and sorts them. It
 * then reuses grid children in order, creates missing ones, and destroys the extras. After the
 * grid repositions, OnReposition recenters it. A click chooses Buy, Create or Open from the state
 * of the set behind the shortcut. OnEnable and UpdateAllShortcut are the entry points for a
 * rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerCardSet : UIShortcutContainer
{
    private GameObject prefab;

    void OnReposition()
    {
        UICenterOnChildX mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
        mCenterOnChild.Recenter();
    }

    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Set_Item");
        mGrid.sorting = UIGrid.Sorting.None;
        mGrid.onReposition = OnReposition;
		mGrid.animateSmoothly = false;
    }

    public Transform InstanceNode()
    {
        float cellWidth = mGrid.cellWidth;
        int childCnt = mGrid.transform.childCount;
        GameObject node = Instantiate(prefab, mGrid.transform.position, Quaternion.identity) as GameObject;
        node.transform.parent = mGrid.transform;
        node.transform.localScale = Vector3.one;
        // The new node starts one cell to the right of the existing children. The reposition that
        // UpdateView requests then puts it in its final place.
        node.transform.localPosition = new Vector3(cellWidth * childCnt, 0, 0);
        node.AddComponent<UIShortcutCardSet>();
        return node.transform;
    }

    void UpdateView()
    {
		// checkBlock starts true when either bootcamp block applies. In that case no empty set and
		// no 0 slot are added.
		bool checkBlock = BootcampMgr.Instance.CheckBlockById(10013, true) || BootcampMgr.Instance.CheckBlockById(10043, true);
        Dictionary<int, CardSet> dataList = CardSetMgr.Instance.Data;
		int[] sets = GameConfig.DefineValue.CardSetCreateCost;
        int mShortcutCount = 0;
        int childCount = mGrid.transform.childCount;
		List<int> set = new List<int>();

        foreach (KeyValuePair<int, CardSet> pair in dataList)
        {
            CardSet item = pair.Value;
            int sn = item.Sn;
			bool empty = item.IsEmpty();
			// Only the first empty set in the dictionary's enumeration order is kept. Setting
			// checkBlock skips every later empty set and also suppresses the 0 slot.
			if (empty)
			{
				if (checkBlock)
				{
					continue;
				}

				checkBlock = true;
            }

			set.Add(sn);
			mShortcutCount++;
        }

		// The 0 slot is added only when no empty set was shown and the shown sets number fewer
		// than the CardSetCreateCost entries. For example, with 3 cost entries and 2 filled sets,
		// a third slot with sn 0 is added.
		if (!checkBlock && mShortcutCount < sets.Length)
		{
			set.Add(0);
			mShortcutCount++;
        }

		set.Sort(OnSortingCardSetSn);

        for (int i = 0; i < mShortcutCount; ++i)
        {
            // A null child marks the end of the existing children, so a fresh node is created for
            // this index.
            Transform trans = mGrid.GetChild(i);
            if (trans == null)
            {
                trans = InstanceNode();
            }

            UIShortcutCardSet item = trans.GetComponent<UIShortcutCardSet>();
            item.Init(set[i]);

            AddShortcut(item);
        }
 
        // Extra children are removed from the last one backwards, down to index mShortcutCount.
        for (int i = childCount; i > mShortcutCount; --i)
        {
            Transform trans = mGrid.GetChild(i - 1);
            NGUITools.Destroy((trans.gameObject));
        }

		mGrid.repositionNow = true;
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutCardSet item = shortcut as UIShortcutCardSet;
        CardSet set = CardSetMgr.Instance.GetItemBySn(item.Sn);
        if (set == null)
        {
            // A null set covers the 0 slot and any serial number unknown to CardSetMgr.
            item.Buy();
        }
        else if (set.IsEmpty())
        {
            item.Create();
        }
        else
        {
            item.Open();
        }
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutCardSet item0 = (UIShortcutCardSet)GetShortcutByTransform(trans0);
        UIShortcutCardSet item1 = (UIShortcutCardSet)GetShortcutByTransform(trans1);
        return OnSortingShortcut(item0, item1);
    }

    int OnSortingShortcut(UIShortcutCardSet a, UIShortcutCardSet b)
    {
        return OnSortingCardSetSn(a.Sn, b.Sn);
    }

    /// <summary>
    /// The weights are 1 for the larger sn, 2 for an sn that is 0, missing or empty, and 4 for sn
    /// 0. A positive result puts a after b. The order is therefore filled sets by ascending sn,
    /// then empty sets, then the 0 slot. For example, a=0 and b=5 (filled) give val0=2+4=6 and
    /// val1=1, so the result is 5 and 0 goes after 5.
    /// </summary>
    int OnSortingCardSetSn(int a, int b)
    {
        int val0 = 0, val1 = 0, t = 1;

        if (a > b)
        {
            val0 += t;
        }
        else if (a < b)
        {
            val1 += t;
        }

        t *= 2;
        bool v0 = true;

        if (a > 0)
        {
            CardSet s = CardSetMgr.Instance.GetItemBySn(a);
            if (s != null && !s.IsEmpty())
            {
                v0 = false;
            }
        }

        bool v1 = true;

        if (b > 0)
        {
            CardSet s = CardSetMgr.Instance.GetItemBySn(b);
            if (s != null && !s.IsEmpty())
            {
                v1 = false;
            }
        }

        if (v0)
        {
            val0 += t;
        }

        if (v1)
        {
            val1 += t;
        }

        t *= 2;

        if (a == 0)
        {
            val0 += t;
        }

        if (b == 0)
        {
            val1 += t;
        }

        return val0 - val1;
    }

    void OnEnable()
    {
        // The grid is only rebuilt once CardSetMgr has loaded. Before that, Data could be
        // incomplete.
        if (CardSetMgr.Instance.IsLoaded)
        {
            UpdateAllShortcut();
        }
    }

    public override void UpdateAllShortcut()
    {
        CardSetMain main = GetComponentInParent<CardSetMain>();
        if (main != null)
        {
            main.CheckBtnShowCardSetListStatus();
        }

        // The shortcut list is emptied first because UpdateView adds every shown item again
        // through AddShortcut.
        mShortcutList.Clear();
        UpdateView();
    }
}

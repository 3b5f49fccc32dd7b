/*
 * Lists the player's non-empty card sets so one can be picked, optionally filtered by country.
 * UpdateView builds a sorted list of serial numbers and fills or creates UIShortcutCardSetSelect
 * children in that order. It switches on the toggle of the set whose sn is selectSn, and removes
 * leftover children through DestroyShortcut. A click hands the set's sn to the parent
 * CardSetSelectContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerCardSetSelect : UIShortcutContainer
{
    private GameObject prefab;

    protected override void Init()
    {
        prefab = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Set_Item");
		mGrid.animateSmoothly = false;
    }
	
	public Transform InstanceNode()
    {
        GameObject node = NGUITools.AddChild(mGrid.gameObject, prefab);
        node.AddComponent<UIShortcutCardSetSelect>();
        return node.transform;
    }

	public void UpdateView(int selectSn, int country = 0)
    {
        Dictionary<int, CardSet> dataList = CardSetMgr.Instance.Data;
        int mShortcutCount = 0;
        int childCount = mGrid.transform.childCount;
		List<int> set = new List<int>();

		foreach (KeyValuePair<int, CardSet> pair in dataList)
        {
            CardSet item = pair.Value;
            int sn = item.Sn;

            // Empty sets are never offered.
            if (!item.IsEmpty())
            {
				// With country 0 or below every set is listed. Otherwise a set is listed when its
				// country matches exactly, or when country is at least 10 and
				// LeagueRoom.CheckCountry accepts the set's country.
				if (country > 0)
				{
					if (item.Country == country)
					{
						set.Add(sn);
						mShortcutCount++;
					}
					else if (country >= 10 && LeagueRoom.CheckCountry(country, item.Country))
					{
						set.Add(sn);
						mShortcutCount++;
					}
				}
				else
				{
					set.Add(sn);
					mShortcutCount++;
				}
			}
        }

		// Only non-empty sets are in the list here, so this sorter reduces to ascending sn. It
		// keeps the same weights as UIShortcutContainerCardSet: 1 for the larger sn, 2 for an
		// empty or missing set, 4 for sn 0.
		set.Sort(OnSortingCardSetSn);

        for (int i = 0; i < mShortcutCount; ++i)
        {
            Transform trans = mGrid.GetChild(i);
            if (trans == null)
            {
                trans = InstanceNode();
            }

			UIShortcutCardSetSelect item = trans.GetComponent<UIShortcutCardSetSelect>();
			item.Init(set[i]);

			AddShortcut(item);

			var toggle = item.GetComponent<UIToggle>();
			// Only the child whose sn equals selectSn is switched on. If selectSn is not in the
			// list, all toggles are off.
			toggle.value = (selectSn == set[i]);
        }
 
        for (int i = childCount; i > mShortcutCount; --i)
        {
            Transform trans = mGrid.GetChild(i - 1);
            // Leftover children are removed through DestroyShortcut, from the last child
            // backwards.
            DestroyShortcut(trans.GetComponent<UIShortcut>());
        }

        mGrid.repositionNow = true;
    }
    
    public override void OnClickShortcut(UIShortcut shortcut)
    {
		UIShortcutCardSetSelect item = (UIShortcutCardSetSelect)shortcut;
		int sn = item.Sn;
		CardSetSelectContainer container = GetComponentInParent<CardSetSelectContainer>();
		container.SelectCardSet(sn);
    }
    
    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }
    
    int OnSortingTransform(Transform trans0, Transform trans1)
    {
		UIShortcutCardSetSelect item0 = (UIShortcutCardSetSelect)GetShortcutByTransform(trans0);
		UIShortcutCardSetSelect item1 = (UIShortcutCardSetSelect)GetShortcutByTransform(trans1);
        return OnSortingShortcut(item0, item1);
    }

    int OnSortingShortcut(UIShortcutCardSetSelect a, UIShortcutCardSetSelect b)
    {
        return OnSortingCardSetSn(a.Sn, b.Sn);
    }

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
}

/*
 * A swipeable pager of card pages with 9 cards per page. UpdateView shows the requested page at
 * once, either by reusing the centered page object or by creating one. It then starts
 * LoadByCenterIndex, which adds the missing pages outward from that index on both sides, a pair
 * every 0.05 s. At the end it recenters and calls onLoadDone. Hidden children are recycled before
 * new prefab copies are made. A new UpdateView stops any load still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShortcutContainerMakeEquipSelectPage : UIShortcutContainer
{
    private const int pageCount = 9;
    public delegate void OnLoadDone();
    public OnLoadDone onLoadDone;

    private List<int> data;
    private UICenterOnChildX mCenterOnChild;
    private GameObject prefab;
    private IEnumerator mEnumerator;
    private List<int> mSelectedList;

    public List<int> Data { get { return data; } }
    public int PageCount { get { return pageCount; } }
    public List<int> SelectedList { get { return mSelectedList; } }

    protected override void Init()
    {
        base.Init();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Show_Card_Grid_Page");
        mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
    }

    UIShortcutMakeEquipSelectPage GetShortcutById(int index)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutMakeEquipSelectPage item = (UIShortcutMakeEquipSelectPage)shortcut;

            if (item.Index == index)
            {
                return item;
            }
        }

        return null;
    }

    UIShortcutMakeEquipSelectPage InstanceOneNode(int index)
    {
        // current is used only when centerIndex is at least 0, which means a centered page exists.
        GameObject current = mCenterOnChild.centeredObject;
        float cellWidth = mGrid.cellWidth;
        GameObject node = null;
        int childCount = mGrid.transform.childCount;

        // A child hidden by UpdateView is reactivated before any new prefab copy is made.
        for (int i = 0; i < childCount; ++i)
		{
			Transform trans1 = mGrid.transform.GetChild(i);
			if (!NGUITools.GetActive(trans1.gameObject))
			{
				node = trans1.gameObject;
				node.SetActive(true);
				break;
			}
		}
		if (node == null)
		{
			node = NGUITools.AddChild(mGrid.gameObject, prefab);
		}
		
		int centerIndex = GetCenteredPageIndex();

		// A new page is placed relative to the centered one. For example, with cellWidth 800,
		// centered page 2 at x 1600, and index 4, the new page goes to x 800*2+1600 = 3200. With
		// no centered page, the position is left as created.
		if (centerIndex >= 0)
		{
			node.transform.localPosition = new Vector3(cellWidth * (index - centerIndex) + current.transform.localPosition.x, 0, 0);
		}

		UIShortcutMakeEquipSelectPage item = NGUITools.AddMissingComponent<UIShortcutMakeEquipSelectPage>(node);
        item.Init(index);
		AddShortcut(item);

        return item;
    }

    void UpdateView(int index)
    {
        foreach (UIShortcut shortcut in mShortcutList)
        {
            // Every page is hidden and forgotten. Only the centered page is brought back now, and
            // the coroutine restores the rest.
            shortcut.gameObject.SetActive(false);
        }

        mShortcutList.Clear();

        // With empty data no page is shown. The coroutine still runs, finds zero pages, recenters
        // and reports done.
        if (data.Count > 0)
        {
            GameObject current = mCenterOnChild.centeredObject;
            if (current != null)
            {
                UIShortcutMakeEquipSelectPage page = current.GetComponent<UIShortcutMakeEquipSelectPage>();
                current.SetActive(true);
                page.Init(index);
                AddShortcut(page);
            }
            else
            {
                UIShortcutMakeEquipSelectPage node = InstanceOneNode(index);
                mCenterOnChild.centeredObject = node.gameObject;
            }
        }

        // The earlier load is stopped so two coroutines never create pages for different data at
        // the same time.
        if (mEnumerator != null)
        {
            StopCoroutine(mEnumerator);
        }

        mEnumerator = LoadByCenterIndex(index);
        StartCoroutine(mEnumerator);
    }

    public void UpdateView(List<int> data, int index, List<int> selectedList)
    {
        this.data = data;
        mSelectedList = selectedList;
        UpdateView(index);
    }

    UIShortcutMakeEquipSelectPage GetCenteredPage()
    {
        GameObject current = mCenterOnChild.centeredObject;

        if (current != null)
        {
            return current.GetComponent<UIShortcutMakeEquipSelectPage>();
        }

        return null;
    }

    int GetCenteredPageIndex()
    {
        UIShortcutMakeEquipSelectPage centered = GetCenteredPage();

        if (centered == null)
        {
            return -1;
        }
        
        return centered.Index;
    }

    IEnumerator LoadByCenterIndex(int pageIndex)
    {
        // Sorting is switched off only while the child list is taken, so NGUI's GetChildList
        // returns the children unsorted.
        UIGrid.Sorting oldSorting = mGrid.sorting;
        mGrid.sorting = UIGrid.Sorting.None;
        List<Transform> childList = mGrid.GetChildList();
        mGrid.sorting = oldSorting;
        // Pages are rounded up. For example, 20 cards give ceil(20/9.0) = 3 pages.
        int totalPageCount = Mathf.CeilToInt(data.Count / (float)pageCount);

        // If there are already at least as many children as pages, nothing is created and the
        // coroutine goes straight to the recenter.
        if (childList.Count < totalPageCount)
        {
            bool cont = false;
            // Enough steps to reach both ends. With pageIndex 1 and 3 pages, maxCount is max(2, 2)
            // = 2. Step 0 visits page 1 twice, but GetShortcutById finds it the second time. Step
            // 1 creates pages 0 and 2.
            int maxCount = Mathf.Max(pageIndex + 1, totalPageCount - pageIndex);
            for (int i = 0; i < maxCount; ++i)
            {
                int backIndex = pageIndex - i;
                int foreIndex = pageIndex + i;
                cont = false;

                if (backIndex >= 0 && backIndex < totalPageCount)
                {
                    UIShortcutMakeEquipSelectPage item = GetShortcutById(backIndex);

                    if (item == null)
                    {
                        item = InstanceOneNode(backIndex);
                    }

                    cont = true;
                }

                if (foreIndex >= 0 && foreIndex < totalPageCount)
                {
                    UIShortcutMakeEquipSelectPage item = GetShortcutById(foreIndex);

                    if (item == null)
                    {
                        item = InstanceOneNode(foreIndex);
                    }

                    cont = true;
                }

                // Once both indices are out of range, no further step can create a page.
                if (!cont)
                {
                    break;
                }

                yield return new WaitForSeconds(0.05f);
            }
        }

        mCenterOnChild.Recenter();
        // Clearing mEnumerator tells the next UpdateView that there is no coroutine left to stop.
        mEnumerator = null;

        if (onLoadDone != null)
        {
            onLoadDone();
        }
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    int OnSortingTransform(Transform a, Transform b)
    {
        UIShortcutMakeEquipSelectPage o1 = a.GetComponent<UIShortcutMakeEquipSelectPage>();
        UIShortcutMakeEquipSelectPage o2 = b.GetComponent<UIShortcutMakeEquipSelectPage>();
        // Children are ordered by their page Index.
        return o1.Index - o2.Index;
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
		// MakeEquipSelectContainer is looked up on this same object, not on a parent.
		MakeEquipSelectContainer container = GetComponent<MakeEquipSelectContainer>();
		container.Hide();
    }
}

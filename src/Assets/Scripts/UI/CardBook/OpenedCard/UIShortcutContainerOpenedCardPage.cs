/*
 * Drives a horizontally centred pager of opened-card pages. UpdateView hides every page node, then
 * reuses the centred node (or creates one) for the requested index. It then starts
 * LoadByCenterIndex, a coroutine that fills in the other pages outward from that index, one pair
 * per step every 0.05 s, re-sorting the grid by page index and recentring at the end.
 * InstanceOneNode reuses hidden children before it instantiates a new prefab, so page nodes are
 * hidden rather than destroyed. Any running load coroutine is stopped before a new one starts, and
 * mEnumerator is cleared when a load finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerOpenedCardPage : UIShortcutContainer
{
    /// <summary>
    /// Full list of card ids across all pages. Each page node reads this list through Data and
    /// passes it on with its own index.
    /// </summary>
    protected List<int> data;
    /// <summary>
    /// Used as the number of cards per page: LoadByCenterIndex divides data.Count by it to get the
    /// number of pages.
    /// </summary>
    protected int pageCount;

    protected UICenterOnChildX mCenterOnChild;
    protected GameObject prefab;
    protected IEnumerator mEnumerator;

    public new List<int> Data { get { return data; } }
    public int PageCount { get { return pageCount; } }

    protected override void Init()
    {
        base.Init();
        prefab = Resources.Load<GameObject>("Prefabs/UI/CardSet/Card_Book_Grid_Page"); // 预制
        mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
    }

    /// <summary>
    /// 查看细节
    /// </summary>
    /// <param name="shortcut"></param>
    public void LookAtDetailOfCard(UIShortcutOpenedCard shortcut)
    {
        // The position in data, not the card id, is what CardRecastContainer receives. IndexOf
        // gives -1 when the card is not in the list.
        int index = data.IndexOf(shortcut.CardId);

        CardRecastContainer container = CardRecastContainer.Instance;
        
        container.GetComponent<CardRecastContainer>().InitData(this.data, index, this);
    }

    // 获取当前Grid Child.
    protected UIShortcutOpenedCardPage GetShortcutById(int index)
    {
        // Linear search of the registered page nodes by page index. It returns null when that page
        // has no node yet, and LoadByCenterIndex uses that null to decide whether to build one.
        foreach (UIShortcut it in mShortcutList)
        {
            UIShortcutOpenedCardPage shortcut = (UIShortcutOpenedCardPage)it;
            if (shortcut.Index == index) return shortcut;
        }
        return null;
    }

    protected UIShortcutOpenedCardPage InstanceOneNode(int index)
    {
        // The centred object is read before the node is placed, so it must be set whenever
        // GetCenteredPageIndex finds a page.
        GameObject centerObj = mCenterOnChild.centeredObject;
        float cellWidth = mGrid.cellWidth;

        GameObject nodeObj = null;

        int count = mGrid.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform child = mGrid.transform.GetChild(i);
            if (!NGUITools.GetActive(child.gameObject))
            {               
                nodeObj = child.gameObject;
                nodeObj.SetActive(true);
                break;
            }
        }

        // A new prefab instance is added only when every grid child is already active.
        if (nodeObj == null) nodeObj = NGUITools.AddChild(mGrid.gameObject, prefab);

        int centeredPageIndex = GetCenteredPageIndex();
        if (centeredPageIndex >= 0)
        {
            // The node is placed relative to the centred node by page distance. With cellWidth
            // 800, the centred page 2 at x = 0 and index 4, x becomes 1600.
            nodeObj.transform.localPosition = new Vector3(cellWidth * (index - centeredPageIndex) + centerObj.transform.localPosition.x, 0, 0);                                
        }

        UIShortcutOpenedCardPage shortcut = NGUITools.AddMissingComponent<UIShortcutOpenedCardPage>(nodeObj); // 记录 index
        // AddMissingComponent keeps an existing page component on a reused child, so Init must
        // overwrite its old index.
        shortcut.Init(index);

        AddShortcut(shortcut);

        return shortcut;
    }

    protected void UpdateView(int index)
    {
        // Hiding all nodes and clearing the list first keeps GetShortcutById from matching pages
        // left over from the previous view.
        foreach (UIShortcut it in mShortcutList)
        {
            // 隐藏，不要destroy
            it.gameObject.SetActive(false);
        }

        mShortcutList.Clear();

        if (data.Count > 0)
        {
            // 确保有centered item
            GameObject centerObj = mCenterOnChild.centeredObject;
            // The already centred node is reused for the requested index so the view does not
            // jump. If nothing is centred yet, a fresh node becomes the centred object.
            if (centerObj != null)
            {
                UIShortcutOpenedCardPage getObj = centerObj.GetComponent<UIShortcutOpenedCardPage>();
                getObj.gameObject.SetActive(true);
                getObj.Init(index);
                AddShortcut(getObj);
            }
            else
            {
                UIShortcutOpenedCardPage centerShortcut = InstanceOneNode(index);
                mCenterOnChild.centeredObject = centerShortcut.gameObject;
            }
        }

        // Stopping the previous loader keeps two coroutines from adding nodes to the same list.
        if (mEnumerator != null) StopCoroutine(mEnumerator);
        mEnumerator = LoadByCenterIndex(index);
        StartCoroutine(mEnumerator);        
    }

    /// <summary>
    /// Keeps the current data and changes only the per-page count before rebuilding.
    /// </summary>
    public void UpdateView(int pageCount, int index)
    {
        this.pageCount = pageCount;        
        this.UpdateView(index);
    }

    public void UpdateView(List<int> data, int pageCount, int index)
    {
        this.data = data;
        this.pageCount = pageCount;
        this.UpdateView(index);
    }

    /// <summary>
    /// 获取中心页面
    /// </summary>
    protected UIShortcutOpenedCardPage GetCenteredPage()
    {
        GameObject centeredObject = mCenterOnChild.centeredObject;
        if (centeredObject != null)
            return centeredObject.GetComponent<UIShortcutOpenedCardPage>();
        return null;
    }

    /// <summary>
    /// 获取中心index
    /// </summary>
    protected int GetCenteredPageIndex()
    {
        UIShortcutOpenedCardPage shortcutPage = GetCenteredPage();
        if (shortcutPage == null)
            return -1;
        return shortcutPage.Index;
    }

    /// <summary>
    /// Fills in pages outward from pageIndex, pausing between steps so nodes are built over several
    /// frames.
    /// </summary>
    protected IEnumerator LoadByCenterIndex(int pageIndex)
    {
        const float DURATION = 0.05f;
        UIGrid.Sorting oldSorting = mGrid.sorting;
        mGrid.sorting = UIGrid.Sorting.None;
        // This child list is used only for its count.
        List<Transform> childList = mGrid.GetChildList();
        mGrid.sorting = oldSorting;

        // Number of pages, rounded up. For example, 25 cards at 12 per page gives 3.
        int totalPageCount = Mathf.CeilToInt((float)data.Count / pageCount);

        if (childList.Count < totalPageCount)
        {
            bool cont = false;
            // Step i visits pageIndex - i and pageIndex + i, and maxCount reaches the farther end.
            // For pageIndex 1 of 5 pages, maxCount is 4 and the steps visit (1,1), (0,2), (-,3),
            // (-,4).
            int maxCount = Mathf.Max(pageIndex + 1, totalPageCount - pageIndex);
            for (int i = 0; i < maxCount; ++i)
            {
                int backIndex = pageIndex - i;
                int foreIndex = pageIndex + i;
                cont = false;
                if (backIndex >= 0 && backIndex < totalPageCount)
                {
                    UIShortcutOpenedCardPage shortcut = GetShortcutById(backIndex);
                    if (shortcut == null)
                    {
                        shortcut = InstanceOneNode(backIndex);
                    }
                    cont = true;
                }

                if (foreIndex >= 0 && foreIndex < totalPageCount)
                {
                    UIShortcutOpenedCardPage shortcut = GetShortcutById(foreIndex);
                    if (shortcut == null)
                    {
                        shortcut = InstanceOneNode(foreIndex);
                    }
                    cont = true;
                }

                // The loop ends early once both indices fall outside the page range.
                if (!cont)
                    break;

                // Sorting at each step keeps the grid ordered by page index as new nodes appear.
                mGrid.Sort();

                yield return new WaitForSeconds(DURATION);
            }
        }
        // Recenter runs once the loop is done, or straight away when no pages are missing.
        // Clearing mEnumerator marks that no load is running.
        mCenterOnChild.Recenter();
        mEnumerator = null;
    }

    public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    private int OnSortingTransform(Transform a, Transform b)
    {
        UIShortcutOpenedCardPage aa = a.GetComponent<UIShortcutOpenedCardPage>();
        UIShortcutOpenedCardPage bb = b.GetComponent<UIShortcutOpenedCardPage>();
        // Orders nodes by ascending page index. Both transforms must carry a
        // UIShortcutOpenedCardPage.
        return aa.Index - bb.Index;
    }
}

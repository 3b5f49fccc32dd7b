/*
 * Shows a list of card ids as horizontal pages of nine, each page a UIShortcutShowCardSelectPage
 * child of a grid that centres one page at a time. UpdateView hides every page, clears the
 * shortcut list and shows the requested page at once by reusing the centred page object. It then
 * starts LoadByCenterIndex, which adds the other pages outward from that page, one on each side
 * every 0.05 s, reusing hidden page objects before making new ones. When loading ends the grid
 * recentres and onLoadDone is called. The card list and selected list are held by reference from
 * the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 类名：UIShortcutContainerShowCardSelectPage
/// 功能：可让用户选择英雄（合成）的界面使用的UIShortcutContainer类。
/// 		此类用于实现 多页 可被选择的立绘列表。
/// </summary>
public class UIShortcutContainerShowCardSelectPage : UIShortcutContainer
{
    // 每页的卡牌数量
    private const int pageCount = 9;

    // 异步加载结束时被调用的委托类型。
    public delegate void OnLoadDone();

    // OnLoadDone对象。
    public OnLoadDone onLoadDone;

    // 记录需要创建卡牌Shortcut的数据。
    private List<int> data;
    public List<int> Data
    {
        get { return data; }
    }

    // 每一页记录个数
    public int PageCount
    {
        get { return pageCount; }
    }

    // 记录滑动结束时的索引。
    private UICenterOnChildX mCenterOnChild;
    // 记录需要克隆的Prefab。
    private GameObject prefab;

    // 辅助变量。
    private IEnumerator mEnumerator;

    // 记录已选择的item。
    private List<int> mSelectedList;
    public List<int> SelectedList
    {
        get { return mSelectedList; }
    }

    protected override void Init()
    {
        // The grid must carry a UICenterOnChildX, which every placement and recentre relies on.
        base.Init();
        prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Show_Card_Grid_Page");
        mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
    }

    /// <summary>
    /// 通过索引得到相应的UIShortcutShowCardSelectPage类对象。
    /// </summary>
    /// <param name="index">Index.</param>
    private UIShortcutShowCardSelectPage GetShortcutById(int index)
    {
        // Linear search that casts every shortcut to a page, so only pages may be added; returns
        // null if that page is not built yet.
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutShowCardSelectPage page = (UIShortcutShowCardSelectPage)shortcut;
            if (page.Index == index)
            {
                return page;
            }
        }
        return null;
    }

    /// <summary>
    /// 通过索引产生一个UIShortcutShowCardSelectPage。
    /// </summary>
    /// <returns>The one node.</returns>
    /// <param name="index">Index.</param>
    private UIShortcutShowCardSelectPage InstanceOneNode(int index)
    {
        // 索引取得当前被选择的对象。
        GameObject selected = mCenterOnChild.centeredObject;
        // 计算卡牌预制件的宽。
        float width = mGrid.cellWidth;

        // 创建一个Page预制件的实例。
        GameObject obj = null;
        // Reuses the first inactive grid child, as left by UpdateView when hiding pages, before
        // instantiating a new one.
        foreach (Transform child in mGrid.transform)
        {
            if (!NGUITools.GetActive(child.gameObject))
            {
                obj = child.gameObject;
                obj.SetActive(true);
                break;
            }
        }
        if (obj == null)
        {
            obj = NGUITools.AddChild(mGrid.gameObject, prefab);
        }
        // Places the page by its distance from the centred page: with cell width 800 and page 2
        // centred at x = 1600, page 4 goes to x = 3200. With no centred page the position is left
        // unchanged; selected is read only when a centred page exists.
        int centerIndex = GetCenteredPageIndex();
        if (centerIndex >= 0)
        {
            obj.transform.localPosition = new Vector3(width * (index - centerIndex) + selected.transform.localPosition.x, 0, 0);
        }

        // 为添加的组件赋值。
        UIShortcutShowCardSelectPage page = NGUITools.AddMissingComponent<UIShortcutShowCardSelectPage>(obj);
        page.Init(index);
        AddShortcut(page);

        return page;
    }

    /// <summary>
    /// 根据index创建或更新相应的立绘选择界面。
    /// </summary>
    /// <param name="index">Index.</param>
    private void UpdateView(int index)
    {
        // 清除所有shortcut
        foreach (UIShortcut shortcut in mShortcutList)
        {
            // Pages are hidden, not destroyed, so InstanceOneNode can reuse them.
            shortcut.gameObject.SetActive(false);
        }
        mShortcutList.Clear();

        if (data.Count > 0)
        {
            // The centred object is reused for the requested page, so that page is drawn
            // immediately instead of waiting for the loader.
            GameObject selected = mCenterOnChild.centeredObject;
            if (selected != null)
            {
                // 立刻显示正中间的立绘。
                UIShortcutShowCardSelectPage page = selected.GetComponent<UIShortcutShowCardSelectPage>();
                selected.SetActive(true);
                page.Init(index);
                AddShortcut(page);
            }
            else
            {
                UIShortcutShowCardSelectPage page = InstanceOneNode(index);
                // A newly built first page becomes the centred one, which later placements measure
                // from.
                mCenterOnChild.centeredObject = page.gameObject;
            }
        }

        // Stops a loader still running from an earlier call, so two loaders never add pages at
        // once.
        if (mEnumerator != null)
        {
            StopCoroutine(mEnumerator);
        }
        mEnumerator = LoadByCenterIndex(index);
        StartCoroutine(mEnumerator);
    }

    /// <summary>
    /// 根据指定的卡牌列表，根据指定的页显示合成立绘的。
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="index">Index.</param>
    /// <param name="selectedList">包含所有选中的立绘。</param>
    public void UpdateView(List<int> data, int index, List<int> selectedList)
    {
        // Both lists are kept by reference and read by each page when it draws.
        this.data = data;
        this.mSelectedList = selectedList;
        UpdateView(index);
    }

    /// <summary>
    /// 得到正中间的UIShortcutShowCardSelectPage
    /// </summary>
    /// <returns>The centered page.</returns>
    private UIShortcutShowCardSelectPage GetCenteredPage()
    {
        GameObject selected = mCenterOnChild.centeredObject;
        if (selected != null)
        {
            return selected.GetComponent<UIShortcutShowCardSelectPage>();
        }
        return null;
    }

    /// <summary>
    /// 得到正中间Page的index
    /// </summary>
    /// <returns>The centered page index.</returns>
    private int GetCenteredPageIndex()
    {
        UIShortcutShowCardSelectPage page = GetCenteredPage();
        if (page == null)
        {
            return -1;
        }

        return page.Index;
    }

    /// <summary>
    /// 根据用户选择加载不同页次的立绘。
    /// </summary>
    /// <returns>The by center index.</returns>
    /// <param name="pageIndex">Page index.</param>
    private IEnumerator LoadByCenterIndex(int pageIndex)
    {
        // 找到所有页节点
        UIGrid.Sorting oldSorting = mGrid.sorting;
        // Sorting is turned off for this one call so the child list comes back in its current
        // order without the index sort, then restored.
        mGrid.sorting = UIGrid.Sorting.None;
        List<Transform> childList = mGrid.GetChildList();
        mGrid.sorting = oldSorting;

        // 计算总共要布置多少页
        int totalPageCount = Mathf.CeilToInt(data.Count / (float) pageCount);

        // 判断跟中心页数量是否一致
        if (childList.Count < totalPageCount)
        {
            bool cont = false;
            // 以中心页为中心进行延伸
            int maxCount = Mathf.Max(pageIndex + 1, totalPageCount - pageIndex);
            for (int i = 0; i < maxCount; ++i)
            {
                // 设置前一页和后一页
                int backIndex = pageIndex - i;
                int foreIndex = pageIndex + i;

                cont = false;
                if (backIndex >= 0 && backIndex < totalPageCount)
                {
                    UIShortcutShowCardSelectPage shortcut = GetShortcutById(backIndex);
                    if (shortcut == null)
                    {
                        shortcut = InstanceOneNode(backIndex);
                    }
                    cont = true;
                }
                if (foreIndex >= 0 && foreIndex < totalPageCount)
                {
                    UIShortcutShowCardSelectPage shortcut = GetShortcutById(foreIndex);
                    if (shortcut == null)
                    {
                        shortcut = InstanceOneNode(foreIndex);
                    }
                    cont = true;
                }

                // Stops once both indexes fall outside the page range.
                if (!cont)
                {
                    break;
                }
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Recentres after the pages exist, clears the running-loader reference and reports
        // completion; this also happens when no pages were built.
        mCenterOnChild.Recenter();
        mEnumerator = null;

        if (onLoadDone != null)
        {
            onLoadDone();
        }
    }

    public override void OnSortingChild(List<Transform> list)
    {
        // Sorting by id by override child list
        list.Sort(OnSortingTransform);
    }

    /// <summary>
    /// Orders grid children by page index; every child must carry a page component.
    /// </summary>
    private int OnSortingTransform(Transform a, Transform b)
    {
        UIShortcutShowCardSelectPage p1 = a.GetComponent<UIShortcutShowCardSelectPage>();
        UIShortcutShowCardSelectPage p2 = b.GetComponent<UIShortcutShowCardSelectPage>();
        return p1.Index - p2.Index;
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        // Clicking a page hides the ShowCardSelectContainer on the same object.
        ShowCardSelectContainer container = GetComponent<ShowCardSelectContainer>();
        container.Hide();
    }
}

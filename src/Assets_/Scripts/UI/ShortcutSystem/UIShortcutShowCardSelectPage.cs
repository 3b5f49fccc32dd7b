/*
 * One page of the card selection. When bound to its container it adds a
 * UIShortcutContainerShowCardSelect to its own object. When drawn, it hands that inner container
 * the card list, its page index, the page size and the selected list from the parent
 * UIShortcutContainerShowCardSelectPage, which must be its container.
 */
using UnityEngine;

/// <summary>
/// 类名：UIShortcutShowCardSelectPage
/// 功能：一个快捷项，相当于一页一页可点击立绘。
/// 		如果一个UIShortcutShowCardSelectPage对象仅代表一个立绘，那么无法通过UIShortcutContainerSimple进行优化。
/// 		所以这里每个可点击的立绘生成的快捷项，对应一页内容，以实现系统功能最优化。
/// </summary>
public class UIShortcutShowCardSelectPage : UIShortcut
{
    // 页标识
    private int mIndex;
    public int Index
    {
        get { return mIndex; }
    }

    public virtual void Init(int index)
    {
        mIndex = index;
    }

    public override void ProcBindContainer()
    {
        NGUITools.AddMissingComponent<UIShortcutContainerShowCardSelect>(gameObject);
    }

    /// <summary>
    /// 以页为单位更新时，调用这个方法。
    /// </summary>
    public override void ProcUpdateView()
    {
		var container = (UIShortcutContainerShowCardSelectPage) mContainer;
		var data = container.Data;
        int pageCount = container.PageCount;
        int pageIndex = mIndex;
        var selectedList = container.SelectedList;
        UIShortcutContainerShowCardSelect c = GetComponent<UIShortcutContainerShowCardSelect>();
        c.UpdateView(data, pageIndex, pageCount, selectedList);
    }
}

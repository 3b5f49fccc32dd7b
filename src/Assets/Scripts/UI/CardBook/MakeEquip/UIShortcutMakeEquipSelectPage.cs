/*
 * A page node in the equipment-making selection pager. It stores its page index and, when bound,
 * adds a UIShortcutContainerMakeEquipSelect to its own object. On update it hands that inner
 * container the page container's full data, page count and selected list together with its own
 * index, so the inner container fills only this page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutMakeEquipSelectPage : UIShortcut
{
    private int mIndex;

    public int Index
    {
        get
        {
            return mIndex;
        }
    }

    public virtual void Init(int index)
    {
        mIndex = index;
    }

    /// <summary>
    /// 绑定容器
    /// </summary>
    public override void ProcBindContainer()
    {
        NGUITools.AddMissingComponent<UIShortcutContainerMakeEquipSelect>(this.gameObject);
    }

    public override void ProcUpdateView()
    {
        // This requires the bound container to be a UIShortcutContainerMakeEquipSelectPage; any
        // other container type makes the cast throw.
        UIShortcutContainerMakeEquipSelectPage containerPage = (UIShortcutContainerMakeEquipSelectPage)this.mContainer;

        List<int> data = containerPage.Data;
        int pageCount = containerPage.PageCount;
        int pageIndex = mIndex;
        List<int> selectedList = containerPage.SelectedList;

        UIShortcutContainerMakeEquipSelect containerNode = this.GetComponent<UIShortcutContainerMakeEquipSelect>();
        containerNode.UpdateView(data, pageIndex, pageCount, selectedList);
    }
}

/*
 * A page of the opened-card pager. It keeps its page index and, when bound, adds a
 * UIShortcutContainerOpenedCard to its own object. On update it passes that inner container the
 * page container's full card id list, this page's index and the per-page count, so the inner
 * container shows only this page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutOpenedCardPage : UIShortcut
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
        NGUITools.AddMissingComponent<UIShortcutContainerOpenedCard>(this.gameObject);
    }

    public override void ProcUpdateView()
    {
        UIShortcutContainerOpenedCardPage pageContainer = (UIShortcutContainerOpenedCardPage)this.mContainer;

        List<int> cardIds = pageContainer.Data;
        int perPage = pageContainer.PageCount;
        int currentPage = mIndex;

        UIShortcutContainerOpenedCard cardContainer = this.GetComponent<UIShortcutContainerOpenedCard>();
        cardContainer.UpdateView(cardIds, currentPage, perPage);
    }
}

/*
 * Container for the recast card carousel. It forwards clicks, drags and sorting to the
 * CardRecastContainer above it, pages through a UIScrollViewButtonPage, and reports the centred
 * card to that parent after every full update. A drag that ends within putDownDuration seconds
 * after moving down more than putDownDistance inserts the dragged card into the card set, unless
 * the tutorial check blocks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerRecastCard : UIShortcutContainer
{
    public float putDownDuration = 0.2f;
    public float putDownDistance = 50f;

    /// <summary>
    /// Touch position and time at drag start, compared against the end of the drag in
    /// OnDragEndShortcut.
    /// </summary>
    private Vector2 dragSrcPos = Vector2.zero;
    private float dragSrcTm = 0f;
    private UIScrollViewButtonPage mPageController;

    // 获取当前Grid Child.
    public UIShortcutRecastCard GetShortcutById(int cardId)
    {
        foreach (UIShortcut it in mShortcutList)
        {
            UIShortcutRecastCard shortcut = (UIShortcutRecastCard)it;
            if (shortcut.CardId == cardId) return shortcut;
        }
        return null;
    }

    public override void UpdateAllShortcut()
    {
        base.UpdateAllShortcut();

        this.UpdateCardInfo();
    }

    protected override void Init()
    {
        // Requires a UIScrollViewButtonPage on this object and a CardRecastContainer above it;
        // page completion is reported to that parent.
        mPageController = GetComponent<UIScrollViewButtonPage>();
        mPageController.onPageDone = NGUITools.FindInParents<CardRecastContainer>(this.transform).OnPageDone;
    }

    public void UpdateCardInfo()
    {
        UIShortcutRecastCard shortcut = GetCenteredShortcut();
        // Nothing is reported when no node is centred.
        if (shortcut != null)
        {
            CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
            parentContainer.UpdateCardInfo(shortcut.CardId);
        }
    }

    public UIShortcutRecastCard GetCenteredShortcut()
    {
        UICenterOnChildX centerOnChild = mGrid.GetComponent<UICenterOnChildX>();
        GameObject centerObject = centerOnChild.centeredObject;
        if (centerObject != null)
            return centerObject.GetComponent<UIShortcutRecastCard>();
        return null;
    }

    public void PagePrev()
    {
        mPageController.PagePrev(null);
    }

    public void PageNext()
    {
        mPageController.PageNext(null);
    }

    public override void OnSortingChild(List<Transform> list)
    {
        CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        list.Sort(parentContainer.OnSortingTransform);
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        parentContainer.Hide();
    }

    public override void OnDragStartShortcut(UIShortcut shortcut)
    {
        CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        parentContainer.OnDragStart();

        dragSrcPos = UICamera.currentTouch.pos;
        dragSrcTm = RealTime.time;
    }

    public override void OnDragEndShortcut(UIShortcut shortcut)
    {
        CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        parentContainer.OnDragEnd();

        // When the tutorial check for 10044 returns true, the drag end is not treated as a
        // put-down.
        if (BootcampMgr.Instance.CheckBlockById(10044, true)) return;

        Vector2 dragEndPos = UICamera.currentTouch.pos;
        float dragEndTm = RealTime.time;

        float tmDelta = dragEndTm - dragSrcTm;
        // A put-down needs a quick drag that moves down. For example, start y 300 and end y 220
        // within 0.15 s gives 80 > 50.
        if (tmDelta < putDownDuration)
        {
            float posDelta = (dragSrcPos - dragEndPos).y;
            if (posDelta > putDownDistance)
            {
                parentContainer.InsertRecastCardIntoCardSet((UIShortcutRecastCard)shortcut);    // 分解为图纸
            }
        }
    }

    public override void OnDragShortcut(UIShortcut shortcut, Vector2 delta)
    {
        CardRecastContainer parentContainer = NGUITools.FindInParents<CardRecastContainer>(this.transform);
        parentContainer.OnDrag(delta);
    }
}

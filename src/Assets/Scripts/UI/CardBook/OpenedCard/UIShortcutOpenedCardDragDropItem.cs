/*
 * Drag handling for an owned-card slot. A drag that passes the restriction check either clones the
 * slot under the same parent, gives the clone the same card id and hands the touch to it (when
 * cloneOnDrag is set), or drags the slot itself. On start, the dragged node hides its name, stops
 * scroll dragging and clears the card's new flag. On release, the dragged node is destroyed in
 * every case except a push that the card set detail panel accepts.
 */
using System;
using UnityEngine;

public class UIShortcutOpenedCardDragDropItem : UIShortcutCardDragDropItem
{
    protected UIDragScrollViewX mDragScrollViewX;    

    private void OnDragStart()
    {
        // Prevent the drag if something else is going on
        if (!enabled || mTouchID != int.MinValue)
            return;

        // If the restriction is on, make sure we can proceed
        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // Vertical rejects a drag that has moved more across than up or down, such as a
                // total delta of (30, 10). Horizontal rejects the reverse.
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.PressAndHold)
            {
                // PressAndHold needs pressAndHoldDelay seconds to pass since mPressTime.
                if (mPressTime + pressAndHoldDelay > RealTime.time)
                    return;
            }
        }

        OnCommonDragStart();
        if (cloneOnDrag)
        {
            // Clone the draggable object and surrender 拷贝动作内容和大小
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, this.gameObject);

            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;

            // The clone is untagged, whatever tag the source slot has.
            go.tag = "Untagged";

            UIShortcutOpenedCard dragItem = this.GetComponent<UIShortcutOpenedCard>();
            UIShortcutOpenedCard dragClone = go.GetComponent<UIShortcutOpenedCard>();            
            // Init resets the clone's used count, and Glow(false) hides its New label.
            dragClone.Init(dragItem.CardId);
            dragClone.Glow(false);

            UIButtonColor btnColor = go.GetComponent<UIButtonColor>();
            // When the clone has a UIButtonColor, it copies the source's default colour; the
            // source must then have one too.
            if (btnColor != null) btnColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;

            // Making the clone the touch's dragged object sends the following drag events to it.
            UICamera.currentTouch.dragged = go;

            UIShortcutOpenedCardDragDropItem component = go.GetComponent<UIShortcutOpenedCardDragDropItem>();
            // Called by hand because the clone was created this frame, and OnDragDropStart needs
            // the scroll-drag component that Start looks up.
            component.Start(); //mdragScrollView will be assigned
            component.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }
    }

    protected override void Start()
    {
        base.Start();
        mDragScrollViewX = GetComponent<UIDragScrollViewX>();
    }

    protected override void OnDragDropStart()
    {
        // From here on, the hold delay is 1 s and mPressTime marks the drag start.
        // OnDragDropRelease uses both to detect a long hold dropped back on the source.
        pressAndHoldDelay = 1f;
        mPressTime = RealTime.time;
                
        UIShortcutOpenedCard shortcutCard = mTrans.GetComponent<UIShortcutOpenedCard>();
        shortcutCard.SetNameVisible(false);

        base.OnDragDropStart();

        if (mDragScrollViewX != null)
        {
            // Scroll forwarding is switched off so moving the card does not scroll the list.
            mDragScrollViewX.enabled = false;
            mDragScrollViewX.scrollView = null;
        }

        OpenedCard openedCard = OpenedCardMgr.Instance.GetCardById(shortcutCard.CardId);
        // Starting a drag clears the card's new flag.
        if (openedCard != null) openedCard.IsNew = false;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        UIShortcutOpenedCard shortcutCard = GetComponent<UIShortcutOpenedCard>();
        int cardId = shortcutCard.CardId;
        UIShortcutOpenedCard srcCard = UIShortcutOpenedCard.GetItemById(cardId);
        CardSetDetailPanel cardSetDetailPanel = UnityEngine.Object.FindObjectOfType<CardSetDetailPanel>();
        // The dragged node is destroyed when no card set detail panel exists or no active source
        // slot shows this card.
        if (cardSetDetailPanel == null || srcCard == null)
        {
            NGUITools.Destroy(this.gameObject);            
            return;
        }

        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        Transform dropTrans = mParent;
        if (container != null)
        {
            dropTrans = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
            // A drop onto the source slot in the same parent, more than pressAndHoldDelay after
            // the drag began, discards the dragged node and runs the tutorial steps without
            // pushing.
            if (dropTrans == mParent && surface.transform.Equals(srcCard.transform) && mPressTime + pressAndHoldDelay < RealTime.time)
            {
                NGUITools.Destroy(this.gameObject);
                BootcampStepMgr.Instance.ExecuteAll();
                return;
            }
        }

        // 推到目标位置
        bool es = cardSetDetailPanel.TryToPushCard(shortcutCard); 
        // Only an accepted push keeps the dragged node; a refused push destroys it.
        if (es == false) 
        {
            NGUITools.Destroy(this.gameObject);
            return;                       
        }
        
        return;
    }
}

/*
 * Lets a card from the make-card shortcut list be dragged out as a copy and dropped into the
 * make-card container, or be dragged off again to be removed. A drag first passes the axis or
 * press-and-hold check in OnDragStart. If cloneOnDrag is set, a copy of the card picture takes
 * over the touch and the list entry stays in place. OnDragDropStart records the press time and
 * turns off scroll dragging for as long as the drag lasts. OnDragDropRelease either puts the card
 * back, destroys it or adds it through ProfitterMakeCardContainer.AddStuff, and then refreshes the
 * matching list shortcut so its remaining count is correct.
 */
using UnityEngine;

public class UIShortcutMakeCardDragDropItem : UIShortcutCardDragDropItem
{
    protected UIDragScrollViewX mDragScrollViewX;

    protected override void Start()
    {
        base.Start();
        mDragScrollViewX = GetComponent<UIDragScrollViewX>();
    }

    /// <summary>
    /// The drag starts only on a component that is enabled and does not already hold a touch, which
    /// is marked by mTouchID being int.MinValue.
    /// </summary>
    private void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue)
        {
            return;
        }

        // Horizontal needs |x| >= |y| in the touch's total movement and Vertical needs |x| <= |y|,
        // so a drag mostly at right angles to the setting is left alone. For example, a movement
        // of (30, 5) under Vertical returns early.
        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
            else if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
            else if (restriction == Restriction.PressAndHold)
            {
                if ((mPressTime + pressAndHoldDelay) > RealTime.time)
                {
                    return;
                }
            }
        }

        OnCommonDragStart();

        // The copy is made from the shortcut's CardSmall, not from this object, and goes under the
        // same parent with the same local transform so it starts exactly over the original.
        if (cloneOnDrag)
        {
            UIShortcutMakeCard item = GetComponent<UIShortcutMakeCard>();
            CardSmall small = item.CardSmall;
            
            GameObject clone = NGUITools.AddChild(small.transform.parent.gameObject, small.gameObject);
            clone.transform.localPosition = small.transform.localPosition;
            clone.transform.localRotation = small.transform.localRotation;
            clone.transform.localScale = small.transform.localScale;
            UIButtonColor button = clone.GetComponent<UIButtonColor>();
            if (button != null)
            {
                button.defaultColor = GetComponent<UIButtonColor>().defaultColor;
            }

            CardSmall clone_card = clone.GetComponent<CardSmall>();
            clone_card.UpdateView(small.CardId);

            // The touch is handed to the copy, so the rest of this drag and its release are
            // handled by the copy's component and not by the list entry.
            UICamera.currentTouch.dragged = clone;
            UIShortcutMakeCardDragDropItem drag_item = clone.AddMissingComponent<UIShortcutMakeCardDragDropItem>();
            // The copy has cloneOnDrag turned off so it does not copy itself again. Start is
            // called by hand because the component was only just added and Unity has not run Start
            // yet, so mDragScrollViewX would still be unset inside OnDragDropStart.
            drag_item.cloneOnDrag = false;
            drag_item.Start();
            drag_item.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }
    }

    protected override void OnDragDropStart()
    {
        // The press time is reset here, when the drag actually starts. At release this lets the
        // code tell a drop that came at least one second later apart from a quick release.
        pressAndHoldDelay = 1.0f;
        mPressTime = RealTime.time;

        base.OnDragDropStart();
        
        if (mDragScrollViewX != null)
        {
            mDragScrollViewX.enabled = false;
            // Clearing scrollView stops the surrounding list from scrolling while a card is being
            // dragged.
            mDragScrollViewX.scrollView = null;
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Setting mTouchID back to int.MinValue lets OnDragStart accept a new drag.
        mTouchID = int.MinValue;

        CardSmall cardSmall = GetComponent<CardSmall>();
        UIShortcutMakeCard cardParent = mParent.GetComponent<UIShortcutMakeCard>(); 

        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        // The drop target is the container's reparentTarget, or else the container itself. With no
        // container under the pointer, it falls back to the original parent.
        Transform root = (container != null) ? ((container.reparentTarget != null) ? container.reparentTarget : container.transform) : mParent;

        // It only counts as a return to the original parent if the card lands there and more than
        // pressAndHoldDelay (1 s) has passed since the drag started. For example, releasing 0.4 s
        // after pickup over the parent takes the else branch.
        bool drop = root == mParent && mPressTime + pressAndHoldDelay < RealTime.time;
        if (drop)
        {
            // A parent that carries UIShortcutMakeCard means this is a copy taken from the list,
            // so putting it back just throws the copy away.
            if (cardParent != null)
            {
                NGUITools.Destroy(gameObject);
            }
            else
            {
                mTrans.parent = mParent.transform;
                mTrans.localScale = Vector3.one;
            }
        }
        else
        {
            ProfitterMakeCardContainer container_make = GetComponentInParent<ProfitterMakeCardContainer>();
            // A card that did not come from the list, or that AddStuff refuses, is removed and the
            // container's stuff count is cleared.
            if ((cardParent == null) || (!container_make.AddStuff(cardSmall)))
            {
                container_make.clearStuffNum();
                NGUITools.Destroy(gameObject);
            }
        }

        // A card not parented to a shortcut finds its list entry by card id, so that entry can
        // recount its available copies.
        if (cardParent == null)
        {
            cardParent = UIShortcutMakeCard.GetItemById(cardSmall.CardId);
        }
        if (cardParent != null)
        {
            cardParent.UpdateView();
        }

        Vector3 pos = mTrans.localPosition;
        pos.z = 0;
        mTrans.localPosition = pos;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mCollider != null)
        {
            mCollider.enabled = true;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = true;
        }

        if (mDragScrollViewX != null)
        {
            mDragScrollViewX.enabled = true;
        }

        NGUITools.MarkParentAsChanged(gameObject);

        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
        if (mGrid != null)
        {
            mGrid.repositionNow = true;
        }
    }

    private void Update()
    {
    }
}

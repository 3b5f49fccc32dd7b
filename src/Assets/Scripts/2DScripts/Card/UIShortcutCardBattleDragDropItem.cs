/*
 * Handles dragging a battle card out of the hand or a slot and dropping it again. OnDragStart
 * filters the gesture, OnDragDropStart detaches the card from its panel and moves it under the
 * drag root, and OnDragDropRelease either asks Battle to put the card, withdraws a card already in
 * a slot, or sends the card back to a hand. mTouchID marks a drag in progress from the start until
 * release resets it to int.MinValue. Dragging starts only while the component is enabled and
 * Battle.Instance.waitPut is true.
 */
using UnityEngine;

public class UIShortcutCardBattleDragDropItem : UIShortcutCardDragDropItem
{
    protected UIDragScrollViewX mDragScrollViewX;
    public float dragDelta = 10.0f;

    public float TouchID
    {
        get { return mTouchID; }
    }

    /// <summary>
    /// Reading this has a side effect: when the battle is not waiting for a put, it disables this
    /// component, so dragging stays off until EnableDrag turns it back on.
    /// </summary>
    private bool IsEnabled
    {
        get {
            if (!enabled)
                return false;

            if (!Battle.Instance.waitPut) {
                enabled = false;
                return false;
            }

            return true;            
        }
    }

    protected override void Start()
    {
        base.Start();
        mDragScrollViewX = GetComponent<UIDragScrollViewX>();
    }

    /// <summary>
    /// Ignores a second drag while one is active and any gesture that does not fit the restriction.
    /// </summary>
    void OnDragStart()
    {
        if (!IsEnabled) return;
        if (mTouchID != int.MinValue)
            return;

        BattleCardHandPanel handPanel = NGUITools.FindInParents<BattleCardHandPanel>(mTrans);

        // Prevent the drag if restricted on some axis
        if (restriction != Restriction.None) {            
            if (restriction == Restriction.Horizontal) {
                Vector2 delta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(delta.x) == 0.0f && handPanel != null)
                    return;
                if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
                    return;
            } else if (restriction == Restriction.Vertical) {
                // With the vertical restriction set by UIShortcutCardBattle, a hand card needs
                // some vertical movement, and any card needs more vertical than horizontal
                // movement, so a mostly sideways swipe is not taken as a drag.
                Vector2 delta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(delta.y) == 0.0f && handPanel != null)
                    return;
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                    return;
            } else if (restriction == Restriction.PressAndHold) {
                if (mPressTime + pressAndHoldDelay > RealTime.time)
                    return;
            }
        }

        // Start is called again so mDragScrollViewX is read anew before OnDragDropStart uses it.
        OnCommonDragStart();
        Start();
        OnDragDropStart();
    }

    /// <summary>
    /// Resets the press time and sets a 1 second hold delay; release compares against these to
    /// decide whether a drop on the original parent cancels the put.
    /// </summary>
    protected override void OnDragDropStart()
    {
        pressAndHoldDelay = 1.0f;
        mPressTime = RealTime.time;

        // Claims the current touch so NGUI routes further drag and release events to this card.
        UICamera.currentTouch.dragged = gameObject;
        UICamera.currentTouch.pressed = gameObject;

        if (mDragScrollViewX != null) {
            mDragScrollViewX.enabled = false;
            mDragScrollViewX.scrollView = null;
        }

        // Only the first one found among button, 3D collider and 2D collider is disabled, so the
        // card ignores touches while it is being dragged.
        if (mButton != null) {
            mButton.isEnabled = false;
        } else if (mCollider != null) {
            mCollider.enabled = false;
        } else if (mCollider2D != null) {
            mCollider2D.enabled = false;
        }

        mTouchID = UICamera.currentTouchID;

        UIShortcutCardBattle shortcut = mTrans.GetComponent<UIShortcutCardBattle>();
        BattleCardHandPanel handPanel = NGUITools.FindInParents<BattleCardHandPanel>(mTrans);
        // A card taken from the hand is released from its pressed state and removed from the hand
        // panel.
        if (handPanel != null) {
            shortcut.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            handPanel.RemoveHandCard(shortcut);
        }

        // Remembers the original parent, grid and table so release can send the card back and lay
        // out both places again.
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        if (UIDragDropRoot.root != null) {
            mTrans.parent = UIDragDropRoot.root;
        }

        // Flattens z and resets the scale after reparenting, and stops any position tween or
        // spring so neither pulls on the card during the drag.
        Vector3 pos = mTrans.localPosition;
        pos.z = 0.0f;
        mTrans.localPosition = pos;
        mTrans.localScale = Vector3.one;

        TweenPosition tween = GetComponent<TweenPosition>();
        if (tween != null) {
            tween.enabled = false;
        }

        SpringPosition sp = GetComponent<SpringPosition>();

        if (sp != null) {
            sp.enabled = false;
        }

        NGUITools.MarkParentAsChanged(gameObject);

        if (mGrid != null) {
            mGrid.repositionNow = true;
        }

        if (mTable != null) {
            mTable.repositionNow = true;
        }
    }

    protected override void OnDragDropRelease(GameObject surface) 
    {
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

        Transform parentTo = mParent;
        if (container != null) {
            parentTo = container.reparentTarget != null ? container.reparentTarget : container.transform;
        }

        Battle battle = Battle.Instance;
        BattleCardHandPanel handPanel = NGUITools.FindInParents<BattleCardHandPanel>(mParent);
        UIShortcutCardBattle shortcut = mTrans.GetComponent<UIShortcutCardBattle>();
        // The put is cancelled when the card lands on its original parent after the hold delay;
        // e.g. pressed at 10.0 and released there at 11.5, 11.0 < 11.5 so it goes back, while a
        // release at 10.5 still tries the put.
        bool cancelPutCard = (parentTo == mParent) && ((mPressTime + pressAndHoldDelay) < RealTime.time);
        // Clears the active drag so OnDragStart accepts the next one.
        mTouchID = int.MinValue;

        bool enableCollider = true;
        if (!cancelPutCard) {
            // From the hand, a successful PutCard keeps the collider off and a refused put becomes
            // a cancel; from a slot, the slot index comes from the slot panel, the put is
            // withdrawn and dragging is enabled again.
            if (handPanel != null) {
                if (battle.PutCard(shortcut)) {
                    enableCollider = false;
                } else {
                    cancelPutCard = true;
                }
            } else {
                BattleCardSlotPanel slotPanel = NGUITools.FindInParents<BattleCardSlotPanel>(mParent);
                UIDragDropContainer dragDropContainer = NGUITools.FindInParents<UIDragDropContainer>(mParent);
                int slot = slotPanel.GetSlot(dragDropContainer);
                battle.CancelPut(slot, shortcut);
                shortcut.EnableDrag(true);
            }
        }

        if (cancelPutCard) {
            if (handPanel != null) {
                // Face-up cards return to the own hand and face-down ones to the opponent's hand.
                if (shortcut.IsActive) {
                    battle.battle2D.AddOwnHandCard(shortcut);
                } else {
                    battle.battle2D.AddOppHandCard(shortcut);
                }
                shortcut.EnableDrag(true);
            }

            mTrans.parent = mParent;
            mTrans.localScale = Vector3.one;
        }

        Vector3 pos = mTrans.localPosition;
        pos.z = 0.0f;
        mTrans.localPosition = pos;

        // Caches the new parent, grid and table so the next drag starts from where the card ended
        // up.
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        // The collider comes back on unless the card was just put from the hand.
        if (mCollider != null) {
            mCollider.enabled = enableCollider;
        } else if (mCollider2D != null) {
            mCollider2D.enabled = enableCollider;
        }

        if (mDragScrollViewX != null) {
            mDragScrollViewX.enabled = true;
        }

        NGUITools.MarkParentAsChanged(gameObject);

        if (mTable != null) {
            mTable.repositionNow = true;
        }

        if (mGrid != null) {
            mGrid.repositionNow = true;
        }
    }
}

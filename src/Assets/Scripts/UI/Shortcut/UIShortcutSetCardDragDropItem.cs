/*
 * Drag-and-drop behaviour for a card shortcut inside a card set, built on the shared card drag
 * item. OnDragStart applies the drag restriction. It then either clones the card, so the original
 * stays in place, or drags the item itself after removing it from its
 * UIShortcutContainerCardSetDetail. OnDragDropRelease decides whether the card goes back into the
 * set through the CardSetDetailPanel or is removed from it. After a removal it refreshes the
 * opened-card shortcuts for up to three related card ids. mPressTime and pressAndHoldDelay, reset
 * in OnDragDropStart, take part in that decision on release.
 */
using JaldeLio.Table;
using UnityEngine;

public class UIShortcutSetCardDragDropItem : UIShortcutCardDragDropItem {
    protected UIDragScrollViewX mDragScrollViewX;
    protected UIButtonScale mButtonScale;
    private void OnDragStart() {
        var self = this;
        // A drag is ignored while the item is disabled or while a touch id other than int.MinValue
        // already holds it.
        if(!self.enabled || self.mTouchID != int.MinValue) {
            return;
        }
        if (self.restriction != Restriction.None) {
            if (self.restriction == Restriction.Horizontal) {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // Horizontal restriction: the drag must move more sideways than up or down, e.g. a
                // total delta of (3, 10) is rejected.
                if(Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) {
                    return;
                }
            } else if (self.restriction == Restriction.Vertical) {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if(Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) {
                    return;
                }
            } else if (self.restriction == Restriction.PressAndHold && self.mPressTime + self.pressAndHoldDelay > RealTime.time) {
                return;
            }
        }
        self.OnCommonDragStart();
        if (self.cloneOnDrag) {
            // The clone becomes a sibling of the original and copies its local position, rotation
            // and scale, so it starts right on top of it.
            GameObject go = NGUITools.AddChild(self.transform.parent.gameObject, base.gameObject);
            go.transform.localPosition = base.transform.localPosition;
            go.transform.localRotation = base.transform.localRotation;
            go.transform.localScale = base.transform.localScale;
            UIShortcutSetCard setCard = base.GetComponent<UIShortcutSetCard>();
            UIShortcutSetCard draggingCard = go.GetComponent<UIShortcutSetCard>();
            // The clone's card is initialised with the same card id as the original.
            draggingCard.Init(setCard.CardId);
            // The current touch now drags the clone, so later drag events go to it and not to the
            // original.
            UICamera.currentTouch.dragged = go;
            UIButtonColor buttonColor = go.GetComponent<UIButtonColor>();
            if (buttonColor != null) {
                buttonColor.defaultColor = base.GetComponent<UIButtonColor>().defaultColor;
            }
            UIShortcutSetCardDragDropItem itemOfDragging = go.GetComponent<UIShortcutSetCardDragDropItem>();
            // Start is called by hand so that the clone caches mDragScrollViewX before
            // OnDragDropStart uses it.
            itemOfDragging.Start();
            itemOfDragging.OnDragDropStart();
        } else {
            OnDragDropStart();
        }
    }

    protected override void Start() {
        base.Start();
        mDragScrollViewX = base.GetComponent<UIDragScrollViewX>();
    }

    protected override void OnDragDropStart() {
        // The press time restarts here with a one-second delay, and the release handler compares
        // against this moment.
        pressAndHoldDelay = 1.0f;
        mPressTime = RealTime.time;
        UIShortcutSetCard setCard = mTrans.GetComponent<UIShortcutSetCard>();
        setCard.SetNameVisible(false);
        // In drag mode the card is taken out of its set container before dragging; in clone mode
        // the original stays where it is.
        if (!cloneOnDrag) {
            UIShortcutContainerCardSetDetail cardSetDetail = NGUITools.FindInParents<UIShortcutContainerCardSetDetail>(transform);
            cardSetDetail.RemoveShortcut(setCard);
        } 
        base.OnDragDropStart();

        // The scroll view is disabled and detached so it does not scroll along with the dragged
        // card.
        if (mDragScrollViewX != null) {
            mDragScrollViewX.enabled = false;
            mDragScrollViewX.scrollView = null;
        }
        // The card tweens back to unit scale over 0.15 s.
        TweenScale.Begin(base.gameObject, 0.15f, Vector3.one);
    }

    protected override void OnDragDropRelease(GameObject surface) {
        // container is the drag-drop container under the release point, or null when the card is
        // released over nothing.
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        var detailContainer = GameObject.FindObjectOfType<CardSetDetailPanel>();
        var card = GetComponent<UIShortcutSetCard>();
        // The ids are read before the object is destroyed below.
        int cardId = card.CardId;
        int baseId = card.BaseId;
        if (cloneOnDrag) {
            // 克隆模式
            NGUITools.Destroy(base.gameObject);
            if (container != null) {
                var panent = container.reparentTarget != null ? container.reparentTarget : container.transform;
                // If the clone is dropped back on the original parent after the delay has passed,
                // nothing else happens; otherwise the card is removed from the set.
                if(panent == mParent && (mPressTime + pressAndHoldDelay) < RealTime.time) {
                    return;
                }
            }
            if (detailContainer.RemoveCardById(cardId)) {
                // 更新相关英雄的配置列表. 只能是克隆模式, 英雄详情只能克隆模式
                for(int i = 0; i < 3; ++i) {
                    // Checks three ids spaced 10000 apart, e.g. baseId 1005 gives 1005, 11005 and
                    // 21005; ids with no card data are skipped.
                    int id = baseId + i * 10000;
                    GameConfig.CardData data = GameConfig.Prop.propCard.Get(id);
                    if (data != null) {
                        int cid = data.Args.Cid;
                        var list = UIShortcutOpenedCard.GetItemByCid(cid);
                        foreach (var item in list) {
                            item.UpdateView();
                        }
                    }
                }
            }
            return;
        } else {
            // Drag 模式
            bool isReturning = false;
            // With no container under the release point, the target defaults to the original
            // parent, so a drop on empty space counts as a return once the delay has passed.
            var container2Panent = mParent;
            if (container != null) {
                container2Panent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            }
            if (container2Panent == mParent && (mPressTime + pressAndHoldDelay) < RealTime.time) {
                isReturning = true;
            }
            if (isReturning) {
                // A returning card is pushed back into the set, and if the push fails the dragged
                // object is destroyed.
                if (!detailContainer.TryToPushCard(base.GetComponent<UIShortcutSetCard>())) {
                    NGUITools.Destroy(base.gameObject);
                }
                return;
            } else {
                // A card that is not returning is destroyed and removed from the set, and the
                // related shortcuts are refreshed as in clone mode.
                NGUITools.Destroy(base.gameObject);
                // 更新相关英雄的配置列表
                if (detailContainer.RemoveCardById(cardId)) {
                    for (int i = 0; i < 3; ++i) {
                        int id = baseId + i * 10000;
                        GameConfig.CardData data = GameConfig.Prop.propCard.Get(id);
                        if (data != null) {
                            int cid = data.Args.Cid;
                            var list = UIShortcutOpenedCard.GetItemByCid(cid);
                            foreach (var item in list) {
                                item.UpdateView();
                            }
                        }
                    }
                }
            }
        }
    }
}

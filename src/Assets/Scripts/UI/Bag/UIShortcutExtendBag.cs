/*
 * Shows one extend-bag item as a draggable shortcut and handles dragging it out of the bag bar.
 * UIShortcutExtendBag works out the held count, label and icon, and sets cloneOnDrag to count > 1.
 * As a result, spare copies are dragged as clones while the last copy drags the shortcut itself.
 * UIShortcutExtendBagDragDropItem starts a drag only on a mainly vertical motion, creating a clone
 * and handing it the touch when needed. On release it either returns the bag to its container or
 * parents it under the BagMain work place. A static lookup across all shortcut containers lets the
 * release step find the shortcut for the same item.
 */
using UnityEngine;


public class UIShortcutExtendBag : UIShortcutItem {
    protected UISprite background = null;
    protected UILabel labelName = null;

    /// <summary>
    /// Searches every registered extend-bag container and returns the first shortcut for itemId, or
    /// null when none holds it.
    /// </summary>
    public static UIShortcutExtendBag GetItemById(int itemId) {
        foreach(UIShortcutContainer container in UIShortcut.containerList) {
            if(container is UIShortcutContainerExtendBag) {
                UIShortcutExtendBag item = ((UIShortcutContainerExtendBag)container).GetshortcutByItemId(itemId);
                if(item != null) {
                    return item;
                }
            }
        }

        return null;
    }

    void Awake() {
        background = transform.FindChild("Background").GetComponent<UISprite>();
        labelName = transform.FindChild("Number").GetComponent<UILabel>();
    }
	
	public override void ProcUpdateView() {
        ExtendBagMgr bagMgr = ExtendBagMgr.Instance;

        // Item 1 shows its own count plus the count of OtherCardBagItem_1; for example, 2 + 3
        // gives 5.
        if(ItemId == 1) {
            mCount = bagMgr.GetItemNumById(mItemId) + bagMgr.GetItemNumById(GameConfig.DefineValue.OtherCardBagItem_1);
        } else {
            mCount = bagMgr.GetItemNumById(mItemId);
        }

        GameConfig.ItemData item = GameConfig.Prop.propItem.Get(mItemId);

        labelName.text = string.Format("{0}{1}{2}"
                ,Name, GameConfig.Prop.GetText(11302), mCount);
		
		background.spriteName = item.Icon;

        // add on drag onclone component
        UIShortcutExtendBagDragDropItem dragdropItem =transform.GetComponent<UIShortcutExtendBagDragDropItem>();
        // With 5 held, a drag takes a clone and leaves the shortcut in place; with 1 held, the
        // shortcut itself leaves the bar.
        dragdropItem.cloneOnDrag = mCount>1;
	}

    public override void ProcBindContainer() {
		UIShortcutExtendBagDragDropItem dragDropItem = NGUITools.AddMissingComponent<UIShortcutExtendBagDragDropItem>(gameObject);
        // With a vertical restriction, only a mostly vertical motion starts a drag (see
        // OnDragStart). cloneOnDrag starts as true and ProcUpdateView later sets it from the
        // count.
        dragDropItem.restriction = UIDragDropItem.Restriction.Vertical;
        dragDropItem.cloneOnDrag = true;

        NGUITools.AddMissingComponent<UIDragScrollViewX>(gameObject);
	}
	
	/// <summary>
	/// A count of zero marks the shortcut invalid, and ProcInvalid then has its container destroy
	/// it.
	/// </summary>
	public override bool IsValid() {
		return  mCount > 0;
	}
	
	public override void ProcInvalid() {
        mContainer.DestroyShortcut(this);
	}

    public void SetNameVisible(bool value) {
        labelName.gameObject.SetActive(value);
    }
}



public class UIShortcutExtendBagDragDropItem : UIShortcutItemDragDropItem {
    protected UIDragScrollViewX mDragScrollViewX;

    void OnDragStart() {
        // An mTouchID of int.MinValue means no drag is in progress; any other value means a touch
        // already owns this item.
        if (!enabled || mTouchID != int.MinValue)
            return;

        if (restriction != Restriction.None) {
            if (restriction == Restriction.Horizontal) {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
            } else if (restriction == Restriction.Vertical) {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // Under a vertical restriction, a totalDelta of (30, 10) is mostly sideways and
                // returns without dragging, while (5, 40) carries on.
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
            } else if (restriction == Restriction.PressAndHold) {
                if (mPressTime + pressAndHoldDelay > RealTime.time) return;
            }
        }

        BagMain bagMain = NGUITools.FindInParents<BagMain>(transform);
        if(bagMain.IsOpeningBag) {
            // now is opening bag animation, so can not open ext bag.
            return;
        }

        OnCommonDragStart();

        // cloneOnDrag
        if(cloneOnDrag) {
            // The clone is made a sibling with the same local position, rotation and scale, so it
            // appears exactly over the shortcut.
            GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;

            UIButtonColor colorCom = clone.GetComponent<UIButtonColor>();
            if(colorCom != null ) {
                colorCom.defaultColor = GetComponent<UIButtonColor>().defaultColor;
            }

            // get clone components
            UIShortcutExtendBag source = GetComponent<UIShortcutExtendBag>();
            UIShortcutExtendBag cloneBag = clone.GetComponent<UIShortcutExtendBag>();


            int itemId = source.ItemId;

		
			// Same fallback as the tap path: when item 1 has no stock of its own, the clone is
			// initialised as OtherCardBagItem_1.
			if (source.ItemId == 1 ) {
				int num = ExtendBagMgr.Instance.GetItemNumById(source .ItemId );
				if( num <= 0 )
					itemId = GameConfig.DefineValue.OtherCardBagItem_1 ;
			}
			Debug.Log( string.Format("<color=red>item: {0}!!!!!!!!!!!!!</color>", itemId ) );

            // set cloneBag itemId
            cloneBag.Init(itemId);

            // set drag drop item
            UICamera.currentTouch.dragged = clone;

            // refresh cloned
            UIShortcutExtendBagDragDropItem dragDropItem = clone.GetComponent<UIShortcutExtendBagDragDropItem>();
            // Start is called by hand because Unity runs it for a new object only later, and
            // OnDragDropStart needs what Start sets up, including mDragScrollViewX.
            dragDropItem.Start();

            // do on drag drop start.
            dragDropItem.OnDragDropStart();
        }
        else {
            OnDragDropStart();
        }
    }

    protected override void Start() {
        base.Start();

        mDragScrollViewX = GetComponent<UIDragScrollViewX>();
    }

    protected override void OnDragDropStart() {
        // mPressTime here marks the start of the drag, which OnDragDropRelease compares against
        // pressAndHoldDelay.
        mPressTime = RealTime.time;

        UIShortcutExtendBag bag = mTrans.GetComponent<UIShortcutExtendBag>();
        bag.SetNameVisible(false);

        // remove shortcut in realtime, when finished adjust it.
        if (!cloneOnDrag) {
            UIShortcutContainerExtendBag container = NGUITools.FindInParents<UIShortcutContainerExtendBag>(transform);
            container.RemoveShortcut(bag);
        }

        base.OnDragDropStart();

        // Disabling the scroll component and clearing its view keeps the drag from scrolling the
        // bar; the release step re-enables it.
        if (mDragScrollViewX != null) {
            mDragScrollViewX.enabled = false;
            mDragScrollViewX.scrollView = null;
        }
        BagMain bagMain = NGUITools.FindInParents<BagMain>(transform);
        bagMain.HighlightWorkPlace(true);
        bagMain.EnableOneClickButton(false);

        TweenScale.Begin(gameObject, 0.15f, Vector3.one);
    }

    /// <summary>
    /// Runs through an EventDelegate when the return tween ends. It shrinks the dragged clone to
    /// the scale of the slot's parent over 0.15 s and then destroys it, so only the original
    /// remains.
    /// </summary>
    void PutDownExtendBag(UIShortcutExtendBag source=null, UIShortcutExtendBag target=null) {
        Transform targetParent = target.transform.parent;
        TweenScale tween = TweenScale.Begin(source.gameObject, 0.15f, targetParent.transform.localScale);
        tween.AddOnFinished(delegate() {
            NGUITools.Destroy(source.gameObject);
        });
    }
	
	protected override void OnDragDropRelease(GameObject surface) {
        // added for bootcamp
        UIShortcutExtendBag shortcutExtendBag = GetComponent<UIShortcutExtendBag>();
        int itemId = shortcutExtendBag.ItemId;

        BagMain bagMain = NGUITools.FindInParents<BagMain>(transform);
        bagMain.HighlightWorkPlace(false);

        // Looks up the shortcut registered for this item; if none is found, the dragged object
        // itself becomes the return target.
        UIShortcutExtendBag bag = UIShortcutExtendBag.GetItemById(itemId);
        if(bag == null) {
            bag = shortcutExtendBag;
        }

        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        Transform parent = mParent;
		
		if (container != null) {
			parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
		}

        // The bag goes back only when it is dropped on no container or on its own parent, and at
        // least pressAndHoldDelay after the drag began. A drop on any other container, or a
        // quicker release, sends it to the work place below.
        bool returnToContainer = (container == null ||  parent == mParent) && (mPressTime + pressAndHoldDelay < RealTime.time);

        // Clearing mTouchID lets the next touch start a new drag.
        mTouchID = int.MinValue;
		
		if (returnToContainer) {
			if(cloneOnDrag) {
                // The clone flies back to the shortcut's transform over 0.3 s; the delegate's two
                // parameters fill PutDownExtendBag's source and target.
                TweenTransform tween = TweenTransform.Begin(gameObject, 0.3f, transform, bag.transform);

                EventDelegate evt = new EventDelegate(this, "PutDownExtendBag");
                evt.parameters[0].obj = shortcutExtendBag;
                evt.parameters[1].obj = bag;

                tween.AddOnFinished(evt);
                
			} else {

                // added for bootcamp
                if (bag.ItemId == GameConfig.DefineValue.OtherCardBagItem_1) {
                    bag.Init(GameConfig.DefineValue.OtherCardBagItem_1);
                }

                UIShortcutContainerExtendBag mParentContainer = NGUITools.FindInParents<UIShortcutContainerExtendBag>(mParent);
                // Re-registers the shortcut removed in OnDragDropStart, then re-parents it, shows
                // its name and re-enables its collider.
                mParentContainer.AddShortcut(bag);
				
				mTrans.parent = mParent;

                bag.SetNameVisible(true);

		        if(mCollider != null) {
		            mCollider.enabled = true;
				} else if(mCollider2D != null) {
		            mCollider2D.enabled = true;
		        }


                
                TweenScale.Begin(gameObject, 0.15f, Vector3.one);
			}
            bagMain.EnableOneClickButton(true);
		}
        else {
            // Any other drop target is replaced by the BagMain work place, and the bag's colliders
            // are disabled there, as in the tap path.
            container = bagMain.workdPlace;
            parent = container.reparentTarget;

            mTrans.parent = parent;

            BoxCollider2D[] cs = GetComponentsInChildren<BoxCollider2D>();
            foreach(BoxCollider2D c in cs) {
                c.enabled = false;
            }
        }

        Vector3 pos = mTrans.localPosition;
		// Setting z to 0 keeps the item on the panel's plane after the drag.
		pos.z = 0f;
		mTrans.localPosition = pos;

		// mParent, mGrid and mTable are refreshed from the new parent, so the next drag and the
		// repositions below use where the bag now lives.
		mParent = mTrans.parent;
		mGrid   = NGUITools.FindInParents<UIGrid>(mParent);
        mTable  = NGUITools.FindInParents<UITable>(mParent);
		
        if (mDragScrollViewX != null) {
            mDragScrollViewX.enabled = true;
        }

		NGUITools.MarkParentAsChanged(gameObject);

		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
        
    }
}

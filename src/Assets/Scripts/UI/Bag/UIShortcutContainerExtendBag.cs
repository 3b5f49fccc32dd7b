/*
 * Keeps the row of extend-bag shortcuts in step with ExtendBagMgr and sends a bag to the work
 * place when its shortcut is tapped. UpdateView rebuilds the grid children from the manager's data
 * and reuses nodes by name. The grid's reposition callback then recenters the row and turns the
 * colliders back on. A press starts a tap timer, and only a release within pressOpenDelay with no
 * drag in between moves a bag: a clone while more than one is held, or the shortcut itself
 * otherwise. Drag start and drag end clear waitOpen, so a drag never also counts as a tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerExtendBag : UIShortcutContainer {
	private GameObject prefab;

    /// <summary>
    /// Set by a press and cleared by any drag or by a completed tap; a quick release opens a bag
    /// only while this is still set.
    /// </summary>
    private bool waitOpen = false;

    /// <summary>
    /// RealTime.time of the last press, compared on release against pressOpenDelay, which is in
    /// seconds.
    /// </summary>
    float mPressTime = 0f;
    float pressOpenDelay = 0.2f;

	protected override void Init() {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Bag/Bag_Item_Own");

        // Hooking the grid's reposition event makes OnReposition run after each layout pass that
        // UpdateView or a tap starts.
        mGrid.onReposition = OnReposition;
	}
		
    public override void OnDragStartShortcut(UIShortcut shortcut) {
        waitOpen = false;
    }

    public override void OnDragEndShortcut(UIShortcut shortcut) {
        waitOpen = false;
    }

    public override void OnPressShortcut(UIShortcut shortcut, bool isPress) {
        BagMain bagMain = NGUITools.FindInParents<BagMain>(transform);

        // now is opening bag animation, so can not open ext bag.
        if (bagMain.IsOpeningBag) {
            return;
        }
        
        UIShortcutExtendBag shortcutExtendBag = (UIShortcutExtendBag)shortcut;

        if(isPress) {
            mPressTime = RealTime.time;
            waitOpen = true;
        } else {

            // For example, a press at 10.00 s and a release at 10.15 s gives 0.15 < 0.2, which is
            // a tap; a release at 10.30 s does nothing.
            if(RealTime.time - mPressTime < pressOpenDelay) {
                if(!waitOpen) {
                    return;
                }

                BootcampStepMgr.Instance.OnDragStart(shortcutExtendBag.gameObject);

                Transform workTransform = bagMain.workdPlace.reparentTarget;

                // clone extend bag
                UIShortcutExtendBagDragDropItem dragDropitem = shortcutExtendBag.GetComponent<UIShortcutExtendBagDragDropItem>();
                // The shortcut sets cloneOnDrag to count > 1. With spare copies, a clone leaves
                // and the original stays in the bar; with the last copy, the shortcut itself is
                // removed and moved.
                if(dragDropitem.cloneOnDrag) {
                    GameObject cloneExtendBagGo = NGUITools.AddChild(shortcutExtendBag.transform.parent.gameObject, shortcutExtendBag.gameObject);
                    cloneExtendBagGo.transform.localPosition = shortcutExtendBag.transform.localPosition;
                    cloneExtendBagGo.transform.localScale = shortcutExtendBag.transform.localScale;
                    
                    UIShortcutExtendBag cloneExtendBag = cloneExtendBagGo.GetComponent<UIShortcutExtendBag>();

                    int itemId = shortcutExtendBag.ItemId;

                    // When item 1 has none of its own, the clone carries OtherCardBagItem_1
                    // instead, which matches the combined count that item 1 shows.
                    if (shortcutExtendBag.ItemId == 1) {
						int num = ExtendBagMgr.Instance.GetItemNumById(shortcutExtendBag .ItemId );
						if( num <= 0 ){
							itemId = GameConfig.DefineValue.OtherCardBagItem_1;
						}
					}

                    cloneExtendBag.Init(itemId);
                    
                    shortcutExtendBag = cloneExtendBag;
                } else {
                    RemoveShortcut(shortcutExtendBag);
                }


                shortcutExtendBag.SetNameVisible(false);

                // set parent.
                shortcutExtendBag.transform.parent = workTransform;
                shortcutExtendBag.transform.localScale = Vector3.one;

                NGUITools.MarkParentAsChanged(shortcutExtendBag.gameObject);

                // Disabling every collider on the moved bag stops it from taking further presses
                // or drags.
                BoxCollider2D[] cs = shortcutExtendBag.GetComponentsInChildren<BoxCollider2D>();
                foreach(BoxCollider2D c in cs) {
                    c.enabled = false;
                }

                workTransform.GetComponent<UIGrid>().repositionNow = true;

                waitOpen = false;
            }
        }
    }
	
	public override void OnSortingChild(List<Transform> list) {
		list.Sort(OnSortingTransform);
	}
	
    public Transform InstanceNode() {
		// A new node is placed one cell to the right of the existing children until the grid
		// repositions. For example, 3 children with a cellWidth of 120 gives x = 360.
		int num = mGrid.transform.childCount;
        float width = mGrid.cellWidth ;
		
        GameObject instance = NGUITools.AddChild(mGrid.gameObject, prefab);
        instance.transform.localPosition = new Vector3 (width*num,0,0);
        NGUITools.AddMissingComponent<UIShortcutExtendBag>(instance);
        return instance.transform;
    }
		
	public void UpdateView() {
        // Smooth animation is off during the rebuild so the grid snaps into place; OnReposition
        // turns it back on.
        mGrid.animateSmoothly = false;

		Dictionary<int, ExtendBag> bagData = ExtendBagMgr.Instance.Data;
		if(bagData == null) {
			return;
		}

        List<Transform> usedNodes = new List<Transform>();
		foreach(KeyValuePair<int, ExtendBag> pair in bagData) {
            ExtendBag item = pair.Value;

            // While item 1 has stock, the OtherCardBagItem_1 entry gets no node. Either way both
            // items share the node named CardBag_1, whose shortcut is initialised with the entry's
            // real Tid.
            if(item.Tid == GameConfig.DefineValue.OtherCardBagItem_1 && ExtendBagMgr.Instance.GetItemNumById(1) > 0) {
                continue;
            }

            int id = item.Tid;
            if(item.Tid == GameConfig.DefineValue.OtherCardBagItem_1) {
                id = 1;
            }

            Transform node = mGrid.transform.FindChild("CardBag_"+id);
			if(node == null) {
				node = InstanceNode();
                node.name = "CardBag_" + id;
			}
			
            UIShortcutExtendBag bag = node.GetComponent<UIShortcutExtendBag>();
			bag.Init(item.Tid);
			
			AddShortcut(bag);
            usedNodes.Add(node);
		}

        // destroy extra nodes.
        for(int i=mGrid.transform.childCount; i>0; i--) {
            Transform item = mGrid.transform.GetChild(i-1);
            if(!usedNodes.Contains(item)) {
                NGUITools.Destroy(item.gameObject);
            }
        }

        // Colliders stay off until OnReposition re-enables them after layout.
        EnableCollider(false);
        mGrid.repositionNow = true;
	}

    public void EnableCollider(bool value) {
        List<Transform> transList = mGrid.GetChildList();
        foreach(Transform trans in transList) {
            trans.collider2D.enabled = value;
        }
    }

    void OnReposition () {
        UICenterOnChildX comp = mGrid.GetComponent<UICenterOnChildX>();
        comp.Recenter();

        mGrid.animateSmoothly = true;

        OwnBagPanel ownBagPanel = GetComponentInParent<OwnBagPanel>();
        // Colliders come back only once the owning OwnBagPanel reports IsInit, so shortcuts cannot
        // be pressed before then.
        if(ownBagPanel != null && ownBagPanel.IsInit) {
            EnableCollider(true);
        }
    }
	
	/// <summary>
	/// Orders by ascending Order. For example, p0.Order 2 against p1.Order 5 returns -1 and the
	/// reverse returns 1; a null on either side or equal orders return 0.
	/// </summary>
	int OnSortingShortcut(UIShortcutExtendBag p0, UIShortcutExtendBag p1) {
		int return0 = 0;
		int return1 = 0;
		int curReturn = 1;
		
		if(p0 != null && p1 != null) {
			if(p0.Order < p1.Order) {
				return1 += curReturn;
			} else if(p0.Order > p1.Order) {
				return0 += curReturn;
			}
		}
		
		return return0-return1;
		
	}
	
	int OnSortingTransform(Transform trans0, Transform trans1) {
		UIShortcutExtendBag shortcut0 = (UIShortcutExtendBag)GetShortcutByTransform(trans0);
		UIShortcutExtendBag shortcut1 = (UIShortcutExtendBag)GetShortcutByTransform(trans1);
		
		return OnSortingShortcut(shortcut0, shortcut1);
	}
	
	public override void UpdateAllShortcut() {
		// UpdateView re-adds every shortcut it keeps, so clearing first stops entries from earlier
		// passes from being listed twice.
		mShortcutList.Clear();
		
		UpdateView();
	}

    /// <summary>
    /// Returns the first shortcut whose ItemId matches, or null when none does.
    /// </summary>
    public UIShortcutExtendBag GetshortcutByItemId(int itemId) {
        foreach(UIShortcut shortcut in mShortcutList) {
            UIShortcutExtendBag extendShortcut = (UIShortcutExtendBag)shortcut;

            if(extendShortcut.ItemId == itemId) {
                return extendShortcut;
            }
        }

        return null;
    }
}

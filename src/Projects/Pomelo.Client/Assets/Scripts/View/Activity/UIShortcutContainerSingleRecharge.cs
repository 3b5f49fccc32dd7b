/*
 * Builds and maintains the grid of single-recharge reward entries for an activity. UpdateView
 * takes every entry of the single-recharge config, sorted by ascending Id, and reuses existing
 * grid children by position. It creates missing children with InstanceNode, initialises and
 * registers each reward shortcut, then destroys leftover children and asks the grid to reposition
 * with custom sorting. Clicks on any entry are handed up to the enclosing SingleRechargeContainer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerSingleRecharge : UIShortcutContainer {
    private GameObject prefab;

    protected override void Init() {
        prefab = Resources.Load<GameObject>("Prefabs/UI/Activity/Activity_Reward_Item");
    }

    /// <summary>
    /// Hands the clicked shortcut to the nearest SingleRechargeContainer among the parents. The
    /// cast throws if a shortcut of another type is passed.
    /// </summary>
    public override void OnClickShortcut(UIShortcut shortcut) {
        UIShortcutActivitySingleRechargeReward scActivityReward = (UIShortcutActivitySingleRechargeReward)shortcut;
        SingleRechargeContainer scContainer = GetComponentInParent<SingleRechargeContainer>();
        scContainer.OnClickShortcut(scActivityReward);
    }

    /// <summary>
    /// Linear scan that returns the first shortcut whose Id matches, or null when none does. Every
    /// shortcut in ShortcutList must be the reward type for the cast to succeed.
    /// </summary>
    public UIShortcutActivitySingleRechargeReward GetShortcutById(int id) {
        foreach (UIShortcut shortcut in ShortcutList) {
            UIShortcutActivitySingleRechargeReward scActivityReward = (UIShortcutActivitySingleRechargeReward)shortcut;
            if (scActivityReward.Id == id) {
                return scActivityReward;
            }
        }
        return null;
    }

    /// <summary>
    /// Places the new cell by the current child count. With 7 children and maxPerLine 3 it lands at
    /// row 2, column 1, at local position (cellWidth, -2 * cellHeight).
    /// </summary>
    public Transform InstanceNode() {
        int count = mGrid.transform.childCount;
        float cellH = mGrid.cellHeight;
        float cellW = mGrid.cellWidth;
        int row = count / mGrid.maxPerLine;
        int column = count % mGrid.maxPerLine;

        GameObject node = NGUITools.AddChild(mGrid.gameObject, prefab);
        node.transform.localPosition = new Vector3(cellW * column, -cellH * row, 0);
        NGUITools.AddMissingComponent<UIShortcutActivitySingleRechargeReward>(node);
        return node.transform;
    }

    public override void OnSortingChild(List<Transform> list) {
        list.Sort(OnSortingTransform);
    }
	
	private int OnSortingTransform(Transform trans0, Transform trans1) {
        UIShortcutActivitySingleRechargeReward shortcut0 = (UIShortcutActivitySingleRechargeReward)GetShortcutByTransform(trans0);
        UIShortcutActivitySingleRechargeReward shortcut1 = (UIShortcutActivitySingleRechargeReward)GetShortcutByTransform(trans1);
		return OnSortingShortcut(shortcut0, shortcut1);
	}
	
	private int OnSortingShortcut(UIShortcutActivitySingleRechargeReward a, UIShortcutActivitySingleRechargeReward b) {
        GameConfig.SingleRechargeData item0 = GameConfig.Prop.propSingleRecharge.Get(a.Id);
        GameConfig.SingleRechargeData item1 = GameConfig.Prop.propSingleRecharge.Get(b.Id);
		return OnSortingSingleRecharge(item0, item1);
	}

    /// <summary>
    /// Each newly created child is yielded as its GameObject, so the caller gets one step per new
    /// cell. Reused children yield nothing.
    /// </summary>
    public IEnumerator UpdateView(int activityId) {
        int oldCount = mGrid.transform.childCount;
        int newCount = 0;
        bool isNew = false;

        GameConfig.PropSingleRecharge manager = GameConfig.Prop.propSingleRecharge;

        List<GameConfig.SingleRechargeData> list = new List<GameConfig.SingleRechargeData>();
        foreach (DictionaryEntry node in manager) {
            list.Add((GameConfig.SingleRechargeData)node.Value);
        }
        list.Sort(OnSortingSingleRecharge);
        mGrid.sorting = UIGrid.Sorting.None;


        List<Transform> childList = mGrid.GetChildList();
        List<int> idList = new List<int>();
        foreach (GameConfig.SingleRechargeData node in list) {
            idList.Add(node.Id);
        }
        foreach (int id in idList) {
            GameConfig.SingleRechargeData node = manager.Get(id);
            if (node == null) {
                continue;
            }

            Transform child = null;
            isNew = false;
            // Children are reused by index. Only slots at or past the old child count get a fresh
            // instance.
            if (newCount < oldCount) {
                child = childList[newCount];
            }

            if (child == null) {
                child = InstanceNode();
                isNew = true;
            }

            UIShortcutActivitySingleRechargeReward shortcut = child.GetComponent<UIShortcutActivitySingleRechargeReward>();
            shortcut.Init(activityId, node.Id);
            AddShortcut(shortcut);
            newCount++;

            if (isNew) {
                yield return child.gameObject;
            }
        }

        // Removes surplus children from the end: with 5 old and 3 new children it destroys index 4
        // and then index 3.
        for (int idx = oldCount; idx > newCount; --idx) {
            Transform child = childList[idx - 1];
            NGUITools.Destroy(child.gameObject);

        }

        mGrid.sorting = UIGrid.Sorting.Custom;
        mGrid.repositionNow = true;
    }

    /// <summary>
    /// Orders entries by ascending Id. Ids 3 and 7 give -1, so 3 comes first; equal Ids give 0.
    /// </summary>
    private int OnSortingSingleRecharge(GameConfig.SingleRechargeData item0, GameConfig.SingleRechargeData item1) {
        int cnt0 = 0;
        int cnt1 = 0;
        int weight = 1;
        if (item0.Id < item1.Id) {
            cnt1 += weight;
        }
		else if (item0.Id > item1.Id) {
            cnt0 += weight;
        }
       
        return cnt0 - cnt1;
    }

}

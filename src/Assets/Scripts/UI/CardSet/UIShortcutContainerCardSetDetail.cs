/*
 * Shows the cards of one card set as a grid with one shortcut per distinct card id. UpdateView
 * gives each new id the next grid child, or a new child, and raises the count of that shortcut for
 * each repeat. It then destroys unused children and requests a reposition, which recenters the
 * grid and turns smooth animation back on. Children are ordered by a weighted comparison of the
 * card's config data. A click opens CardRecastContainer on the clicked card among the valid ones.
 * UpdateAllShortcut also refreshes the cost in the enclosing CardSetDetailPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerCardSetDetail : UIShortcutContainer
{
    private GameObject prefab;
	public GameObject Prefab { get { return prefab; } }

    protected override void Init()
    {
		prefab = Resources.Load<GameObject>("Prefabs/UI/Card/Card_Own_Small");
		mGrid.onReposition = OnReposition;
    }

    public override void UpdateAllShortcut()
    {
        base.UpdateAllShortcut();
        // FindInParents walks up from this transform, so the container must sit under a
        // CardSetDetailPanel.
        CardSetDetailPanel panel = NGUITools.FindInParents<CardSetDetailPanel>(transform);
        panel.UpdateCost();
    }

    public UIShortcutSetCard GetShortcutById(int cardId)
    {
        // Returns the first shortcut with this card id, or null.
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutSetCard item = (UIShortcutSetCard)shortcut;
			if (item.CardId == cardId)
            {
                return item;
            }
        }

        return null;
    }

	public override void OnClickShortcut(UIShortcut shortcut)
	{
		int index = -1;

		var cardIds = new List<int>();
		var list = mGrid.GetChildList();

		// Each child is expected to carry a UIShortcutSetCard. Only valid ones go into the list
		// handed to the recast panel.
		foreach (var trans in list)
		{
			var item = trans.GetComponent<UIShortcutSetCard>();
            if (item.IsValid())
			{
				cardIds.Add(item.CardId);
			}

			if (shortcut.Equals(item))
			{
				// The index is the child's position in the grid.
				index = mGrid.GetIndex(trans);
			}
		}

		// A shortcut that is not among the grid's children does nothing.
		if (index < 0)
		{
			return;
		}

        CardRecastContainer panel = CardRecastContainer.Instance;
		panel.InitData(cardIds, index, this);
	}

	public override void OnSortingChild(List<Transform> list)
    {
        list.Sort(OnSortingTransform);
    }

    public Transform InstanceNode()
    {
        float cellWidth = mGrid.cellWidth;
        int childCnt = mGrid.transform.childCount;

        GameObject node = NGUITools.AddChild(mGrid.gameObject, prefab);
		node.transform.localPosition = new Vector3(cellWidth * childCnt, 0, 0);
        node.AddComponent<UIShortcutSetCard>();
        return node.transform;
    }

    public void UpdateView(List<int> cardIdList)
    {
		// The rebuild snaps without animation. OnReposition turns smooth animation back on after
		// the first layout.
		mGrid.animateSmoothly = false;

        int mShortcutCount = 0;
        int childCount = mGrid.transform.childCount;
        Dictionary<int, UIShortcutSetCard> nodeDic = new Dictionary<int, UIShortcutSetCard>();

        foreach (int cardId in cardIdList)
        {
            UIShortcutSetCard item = null;
            // A repeated id only raises the count of the shortcut already made for it and redraws
            // it. It uses no new grid slot.
            if (nodeDic.TryGetValue(cardId, out item))
            {
                item.Add(cardId, 1);
                item.UpdateView();
            }
            else
            {
                // Children are reused in order of first appearance. A null child means the grid
                // has run out and a new node is made.
                Transform trans = mGrid.GetChild(mShortcutCount);

                if (trans == null)
                {
                    trans = InstanceNode();
                }

                item = trans.GetComponent<UIShortcutSetCard>();
                item.Add(cardId, 1);
                AddShortcut(item);

                nodeDic.Add(cardId, item);
                mShortcutCount++;
            }
        }

        // Children past the last used slot are destroyed, from the end backwards.
        for (int i = childCount; i > mShortcutCount; --i)
        {
            Transform trans = mGrid.GetChild(i - 1);
            NGUITools.Destroy((trans.gameObject));
        }

        mGrid.repositionNow = true;
    }
    
    void OnReposition()
    {
        UICenterOnChildX mCenterOnChild = mGrid.GetComponent<UICenterOnChildX>();
        mCenterOnChild.Recenter();
		mGrid.animateSmoothly = true;
    }

    /// <summary>
    /// Each later criterion doubles the weight, so the last one that differs decides the order. The
    /// ranking from strongest to weakest is style, cost, color, gene id, base id, material. For
    /// example, if a has the higher style, a gets 32 while b can get at most 1+2+4+8+16=31, so a
    /// goes after b.
    /// </summary>
    int OnSortingShortcut(UIShortcutSetCard a, UIShortcutSetCard b)
    {
        int val0 = 0, val1 = 0, t = 1;

		// 比材料
        if (a.Material > b.Material)
        {
            val0 += t;
        }
        else if (a.Material < b.Material)
        {
            val1 += t;
        }

        t *= 2;

		// 比原始卡牌ID
		if (a.BaseId > b.BaseId)
        {
            val0 += t;
        }
        else if (a.BaseId < b.BaseId)
        {
            val1 += t;
        }

        t *= 2;

        GameConfig.CardData cA = GameConfig.Prop.propCard.Get(a.BaseId);
        GameConfig.CardData cB = GameConfig.Prop.propCard.Get(b.BaseId);

        int cidA = cA.Args.Cid;
        int cidB = cB.Args.Cid;

		// 比基因
        if (cidA > cidB)
        {
            val0 += t;
        }
        else if (cidA < cidB)
        {
            val1 += t;
        }

        t *= 2;

		// 比颜色
        if (cA.Args.Color > cB.Args.Color)
        {
            val1 += t;
        }
        else if (cA.Args.Color < cB.Args.Color)
        {
            val0 += t;
        }

        t *= 2;

		// 比费用
        if (cA.Args.Cost > cB.Args.Cost)
        {
            val0 += t;
        }
        else if (cA.Args.Cost < cB.Args.Cost)
        {
            val1 += t;
        }

        t *= 2;

		// 比物种
        if (cA.GetCardStyle() > cB.GetCardStyle())
        {
            val0 += t;
        }
        else if (cA.GetCardStyle() < cB.GetCardStyle())
        {
            val1 += t;
        }

        return val0 - val1;
    }

    int OnSortingTransform(Transform trans0, Transform trans1)
    {
        UIShortcutSetCard a = (UIShortcutSetCard)GetShortcutByTransform(trans0);
        UIShortcutSetCard b = (UIShortcutSetCard)GetShortcutByTransform(trans1);
        return OnSortingShortcut(a, b);
    }
}

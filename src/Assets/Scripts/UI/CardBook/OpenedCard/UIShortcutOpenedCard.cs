/*
 * A single owned-card slot in the card book. ProcUpdateView reads the owned count and the new flag
 * from OpenedCardMgr and subtracts the copies already placed in the open card set detail panel.
 * From that result it sets the shown count, lock, drag state, grey look and the tag that marks the
 * slot as a drag source. The static lookups search active opened-card containers by card id or by
 * cid. Binding adds a vertical, clone-on-drag drag item and a scroll-drag forwarder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutOpenedCard : UIShortcutCard
{
    /// <summary>
    /// Copies of this card already placed in the set being edited. Count subtracts this from
    /// mCount.
    /// </summary>
    private int mUsedCount;

    protected UILabel labelNew;

    /// <summary>
    /// Returns the first active slot for the card found among active opened-card containers, or
    /// null.
    /// </summary>
    public static UIShortcutOpenedCard GetItemById(int cardId)
    {
        foreach (UIShortcutContainer it in UIShortcut.containerList)
        {
            if (NGUITools.GetActive(it) && it is UIShortcutContainerOpenedCard)
            {
                UIShortcutOpenedCard shortcut = ((UIShortcutContainerOpenedCard)it).GetShortcutById(cardId);
                if (shortcut != null && NGUITools.GetActive(shortcut))
                    return shortcut;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects matches from every active container, so a cid shown in several containers yields
    /// several entries. The result is an empty list, never null.
    /// </summary>
    public static List<UIShortcutOpenedCard> GetItemByCid(int cid)
    {
        List<UIShortcutOpenedCard> itemList = new List<UIShortcutOpenedCard>();

        foreach (UIShortcutContainer it in UIShortcut.containerList)
        {
            if (NGUITools.GetActive(it) && it is UIShortcutContainerOpenedCard)
            {
                foreach (UIShortcutOpenedCard item in ((UIShortcutContainerOpenedCard)it).GetShortcutByCid(cid))
                {
                   itemList.Add(item);
                }
            }
        }

        return itemList;
    }

    public override int Count
    {
        get
        {
            // Copies still free to place. For example, owning 3 with 2 in the set gives 1.
            return mCount - mUsedCount;
        }
    }

    public int Total
    {
        get
        {
            return mCount;
        }
    }

    public override void Init(int cardId)
    {
        base.Init(cardId);
        // Resetting here stops a reused node from carrying over the previous card's set usage.
        this.ClearUsed();
    }

    public void Used(int num)
    {
        // Replaces the used count rather than adding to it.
        mUsedCount = num;
    }

    public void ClearUsed()
    {
        mUsedCount = 0;
    }

    public override void ProcUpdateView()
    {
        // A slot with no base id is skipped entirely, so it is neither shown nor refreshed.
        if (mBaseId == 0) return;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // 获得卡
        OpenedCardMgr mgr = OpenedCardMgr.Instance;
        OpenedCard openedCard = mgr.GetCardById(this.CardId);
        if (openedCard != null)
        {
            mCount = openedCard.Num;
            Glow(openedCard.IsNew);
        }
        else
        {
            mCount = 0;
            Glow(false);
        }
        // Cleared before the panel is checked, so the used count reflects only the current set.
        ClearUsed();

        GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(this.CardId);
        int cid = cardData.Args.Cid;
        UIShortcutSetCard setShortcut = null;

        // Requires a CardBookPanel above this node. When its cardSetPanel is inactive, the card is
        // neither locked nor draggable.
        CardBookPanel cardBookPanel = GetComponentInParent<CardBookPanel>();
        CardSetDetailPanel cardSetDetailPanel = cardBookPanel.cardSetPanel;
        if (NGUITools.GetActive(cardSetDetailPanel))
        {
            setShortcut = cardSetDetailPanel.GetShortcutByCardId(this.CardId);
            if (setShortcut != null)
                this.Used(setShortcut.Count);
        }

        int count = this.Count;
        int total = this.Total;

        // 更新卡内容
        UpdateCardInfo(CardId, count);

        // While the panel is open: an unowned card stays unlocked but cannot be dragged. A cid at
        // its limit is locked with the limit text. Otherwise the card is locked only when no
        // copies are free, and only a slot with free copies gets the CardSetOpenedCard tag.
        if (NGUITools.GetActive(cardSetDetailPanel))
        {
            // 如果未获得，跳过
            if (total == 0)
            {
                Lock(false, null);
                EnableDrag(false);
                tag = "Untagged";
            }
            else
            {
                bool isCountLimitByCid = cardSetDetailPanel.IsCountLimitByCid(cid);
                if (isCountLimitByCid)
                {
                    Lock(isCountLimitByCid, GameConfig.Prop.GetText(10209, cardSetDetailPanel.CountLimitByCid(cid))); // "已获得该系列稀有卡"
                    tag = "Untagged";
                }
                else
                {
                    Lock(count == 0, null);
                    tag = count == 0 ? "Untagged" : "CardSetOpenedCard";
                }
            }
        }
        else
        {
            Lock(false, null);
            EnableDrag(false);
            tag = "Untagged";
        }

        // 教学处理
        BootcampStep executedItem = BootcampStepMgr.Instance.GetExecutedItem();
        // If the current tutorial step targets this node and the tag just set no longer matches
        // the step's target, the step is finished and the remaining steps run.
        if (executedItem != null && executedItem.FoundTarget == this.gameObject)
        {
            if (!this.tag.Equals(executedItem.Config.Execute.Target))
            {
                executedItem.OnFinish();
                BootcampStepMgr.Instance.ExecuteAll();
            }
        }

        // 置灰
        GrayCard(total == 0);
    }

    /// <summary>
    /// 绑定容器
    /// </summary>
    public override void ProcBindContainer()
    {
        UIShortcutOpenedCardDragDropItem dragDropItem = NGUITools.AddMissingComponent<UIShortcutOpenedCardDragDropItem>(this.gameObject);
        dragDropItem.restriction = UIDragDropItem.Restriction.Vertical;
        // With cloneOnDrag set, a copy is dragged while this slot stays in the list.
        dragDropItem.cloneOnDrag = true;

        NGUITools.AddMissingComponent<UIDragScrollViewX>(this.gameObject);
    }

    public override bool IsValid()
    {
        return mBaseId > 0;
    }

    public override void ProcInvalid()
    {
        this.gameObject.SetActive(false);
    }

    protected override void Awake()
    {
        // Requires a child named New with a UILabel. It starts hidden and Glow toggles it.
        labelNew = transform.Find("New").GetComponent<UILabel>();
        labelNew.gameObject.SetActive(false);

        base.Awake();

        ForwardDepth(10);
    }

    public override void EnableDrag(bool value)
    {
        UIShortcutOpenedCardDragDropItem dragDropItem = this.GetComponent<UIShortcutOpenedCardDragDropItem>();
        dragDropItem.enabled = value;
    }

    public void Glow(bool enable)
    {
        labelNew.gameObject.SetActive(enable);
    }
}

/*
 * A slot inside the card set being edited that counts how many copies of one card are placed. Add,
 * Remove and Clear change the count, and ProcUpdateView caps it at the number owned. A count of
 * zero makes the slot invalid, so ProcInvalid destroys it through its container. GetItemById finds
 * a slot by card id across all card set detail containers.
 */
using UnityEngine;

public class UIShortcutSetCard : UIShortcutCard
{
    private string mObjName = "Card_Own_Small(Clone)";

    public static UIShortcutSetCard GetItemById(int cardId)
    {
        foreach (UIShortcutContainer it in UIShortcut.containerList)
        {
            if (it is UIShortcutContainerCardSetDetail)
            {
                UIShortcutSetCard shortcut = ((UIShortcutContainerCardSetDetail)it).GetShortcutById(cardId);
                if (shortcut != null) return shortcut;
            }
        }
        return null;
    }

    public virtual void Add(int cardId, int num = 1)
    {
        // An empty slot adopts the card first. After that, copies are added only when the id
        // matches, so a different card id is ignored.
        if (mBaseId <= 0)
        {
            this.Init(cardId);
        }

        if (this.CardId == cardId)
        {
            mCount += num;
        }
    }

    public void Clear()
    {
        mCount = 0;
    }

    public void Remove(int num = 1)
    {
        // Never goes below zero. For example, removing 3 from 2 leaves 0.
        mCount = Mathf.Max(0, mCount - num);
    }

    public override bool IsValid()
    {
        return Count > 0;
    }

    public override void ProcUpdateView()
    {
        OpenedCardMgr mgr = OpenedCardMgr.Instance;
        // Caps the count at the copies owned. For example, 4 placed with 3 owned gives 3.
        mCount = Mathf.Min(mCount, mgr.GetCardNumById(this.CardId, false));

        int count = this.Count;

        // 更新卡内容
        UpdateCardInfo(CardId, count);

        UIShortcutSetCardDragDropItem dragDropItem = this.transform.GetComponent<UIShortcutSetCardDragDropItem>();
        // Clones on drag only while more than one copy is placed, so dragging the last copy moves
        // the slot itself.
        dragDropItem.cloneOnDrag = count > 1;

        SetCardVisible(true);
        SetNameVisible(true);
    }

    /// <summary>
    /// 绑定容器
    /// </summary>
    public override void ProcBindContainer()
    {   
        // 点击滚动
        UIDragScrollViewX dragScroll = NGUITools.AddMissingComponent<UIDragScrollViewX>(this.gameObject);
        dragScroll.enabled = true;

        // 拖拽，可能是拖到祖册收藏列表
        UIShortcutSetCardDragDropItem dragDropItem = NGUITools.AddMissingComponent<UIShortcutSetCardDragDropItem>(this.gameObject);
        // The drag item is vertical-only and left disabled here; EnableDrag turns it on.
        dragDropItem.restriction = UIDragDropItem.Restriction.Vertical;
        if (this.GetComponent<UIShortcutSetCardDragDropItem>() != null)
            this.GetComponent<UIShortcutSetCardDragDropItem>().enabled = false;

        this.SetTextColor(Color.white);
        this.Lock(false, null);

        // Every set slot gets the same object name and the CardSetCard tag.
        name = mObjName;
        tag = "CardSetCard";
    }

    public override void ProcInvalid()
    {
        this.mContainer.DestroyShortcut(this);
    }

    protected override void Awake()
    {
        base.Awake();

        ForwardDepth(10);
    }

    /// <summary>
    /// Relies on the base class having set cardSmall.
    /// </summary>
    public void SetCardVisible(bool visible) { cardSmall.gameObject.SetActive(visible); }

    public override void EnableDrag(bool value)
    {
        UIShortcutSetCardDragDropItem dragDropItem = this.GetComponent<UIShortcutSetCardDragDropItem>();
        dragDropItem.enabled = value;
    }
}

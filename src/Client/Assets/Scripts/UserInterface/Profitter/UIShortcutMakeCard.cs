/*
 * Acts as a make-card list entry that shows how many copies of a card are still free after
 * subtracting those already placed in the enclosing ProfitterMakeCardContainer. It gives the card
 * a vertical-only drag that makes a copy, leaving horizontal drags for list scrolling.
 */
using UnityEngine;

public class UIShortcutMakeCard : UIShortcutCard
{
    /// <summary>
    /// Scans the shared container list and looks only at active make-card containers. It returns
    /// the first active shortcut for the id, or null.
    /// </summary>
    public static UIShortcutMakeCard GetItemById(int cardId)
    {
        foreach (UIShortcutContainer container in containerList)
        {
            if (NGUITools.GetActive(container) == false)
            {
                continue;
            }
            if (!(container is UIShortcutContainerMakeCard))
            {
                continue;
            }

            UIShortcutContainerMakeCard card = (UIShortcutContainerMakeCard)container;
            UIShortcutMakeCard shortcut = card.GetShortcutById(cardId);
            if (shortcut != null && NGUITools.GetActive(shortcut))
            {
                return shortcut;
            }
        }

        return null;
    }

    public CardSmall CardSmall
    {
        get { return cardSmall; }
    }

    /// <summary>
    /// Every child with a 2D collider gets a scroll-drag component. Under the Vertical restriction,
    /// drags that are mostly horizontal do not pick up the card.
    /// </summary>
    public override void ProcBindContainer()
    {
        foreach (BoxCollider2D collider in GetComponentsInChildren<BoxCollider2D>())
        {
            collider.gameObject.AddMissingComponent<UIDragScrollViewX>();
        }

        UIShortcutMakeCardDragDropItem item = gameObject.AddMissingComponent<UIShortcutMakeCardDragDropItem>();
        item.restriction = UIDragDropItem.Restriction.Vertical;
        item.cloneOnDrag = true;
    }

    /// <summary>
    /// Id 0 is skipped. Available = owned − placed: owning 3 with 1 placed shows 2 and stays
    /// unlocked, while 3 placed shows 0 and locks. Owning none leaves the card unlocked but not
    /// draggable, and greyed out.
    /// </summary>
    public override void ProcUpdateView()
    {
        int cardId = CardId;
        if (cardId == 0)
        {
            return;
        }

        ProfitterMakeCardContainer container = GetComponentInParent<ProfitterMakeCardContainer>();

        int all = OpenedCardMgr.Instance.GetCardNumById(cardId, false);
        int used = container.GetStuffNum(cardId);
        mCount = all - used;

        int count = Count;
        UpdateCardInfo(CardId, count);

        if (all == 0)
        {
            Lock(false);
            EnableDrag(false);
        }
        else
        {
            Lock(count == 0);
        }

        GrayCard(all == 0);
    }

    public override bool IsValid()
    {
        return GameConfig.Prop.IsValidCardId(CardId);
    }

    public override void ProcInvalid()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The drag component is added if it is missing, so turning dragging on or off works even
    /// before ProcBindContainer has run.
    /// </summary>
    public override void EnableDrag(bool value)
    {
        UIShortcutMakeCardDragDropItem drag = gameObject.AddMissingComponent<UIShortcutMakeCardDragDropItem>();
        drag.enabled = value;
    }
}

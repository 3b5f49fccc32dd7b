/*
 * A fixed set of card slots built from the grid's existing children at Init, each starting empty
 * with card id 0. UpdateView fills slot i with card page*cardCount+i and empties the remaining
 * slots. Lookups find a slot by card id, or all valid slots whose config Cid matches. A click asks
 * the parent UIShortcutContainerOpenedCardPage for the card's details. Drag start, drag and drag
 * end go to the UIShortcutOpenedCardPage on this same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIShortcutContainerOpenedCard : UIShortcutContainer
{
    public UIShortcutOpenedCard GetShortcutById(int cardId)
    {
        // Returns the first slot holding this card id, or null.
        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutOpenedCard item = (UIShortcutOpenedCard)shortcut;

            if (item.CardId == cardId)
            {
                return item;
            }
        }

        return null;
    }

    public List<UIShortcutOpenedCard> GetShortcutByCid(int cid)
    {
        // A new list is returned on each call. It is empty when no valid slot matches.
        List<UIShortcutOpenedCard> shortcutList = new List<UIShortcutOpenedCard>();
        GameConfig.PropCard mPropCard = GameConfig.Prop.propCard;

        foreach (UIShortcut shortcut in mShortcutList)
        {
            UIShortcutOpenedCard item = (UIShortcutOpenedCard)shortcut;
            // Invalid slots are skipped before the config lookup, so empty slots are never looked
            // up.
            if (item.IsValid() && mPropCard.Get(item.CardId).Args.Cid == cid)
            {
                shortcutList.Add(item);
            }
        }

        return shortcutList;
    }

    protected override void Init()
    {
        foreach (Transform trans in mGrid.GetChildList())
        {
            UIShortcutOpenedCard shortcut = NGUITools.AddMissingComponent<UIShortcutOpenedCard>(trans.gameObject);
            // Each slot starts empty until UpdateView assigns a card.
            shortcut.Init(0);
            AddShortcut(shortcut);
        }
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutContainerOpenedCardPage page = GetComponentInParent<UIShortcutContainerOpenedCardPage>();
        page.LookAtDetailOfCard((UIShortcutOpenedCard)shortcut);
    }

    public override void OnDragStartShortcut(UIShortcut shortcut)
    {
        UIShortcutOpenedCardPage page = GetComponent<UIShortcutOpenedCardPage>();
        page.OnDragStart();
    }

    public override void OnDragEndShortcut(UIShortcut shortcut)
    {
        UIShortcutOpenedCardPage page = GetComponent<UIShortcutOpenedCardPage>();
        page.OnDragEnd();
    }

    public override void OnDragShortcut(UIShortcut shortcut, Vector2 delta)
    {
        UIShortcutOpenedCardPage page = GetComponent<UIShortcutOpenedCardPage>();
        page.OnDrag(delta);
    }

    public void UpdateView(List<int> cardIdList, int page, int cardCount)
    {
        for (int i = 0; i < mShortcutList.Count; ++i)
        {
            UIShortcutOpenedCard shortcut = (UIShortcutOpenedCard)mShortcutList[i];
            int id = cardCount * page + i;
            // Slots past the end of the list, or past cardCount when there are more slots than
            // that, are set to 0. For example, with 20 cards, cardCount 9 and page 2, only slots 0
            // and 1 are filled (ids 18 and 19).
            if (id < cardIdList.Count && i < cardCount)
            {
                shortcut.Init(cardIdList[id]);
            }
            else
            {
                shortcut.Init(0);
            }

            shortcut.UpdateView();
        }
    }
}

/*
 * One page of selectable cards. Init adds a UIShortcutShowCardSelect to each existing grid child,
 * and UpdateView fills those slots from a paged card list. A click passes the card id to the
 * parent ShowCardSelectContainer.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIShortcutContainerShowCardSelect : UIShortcutContainer
{
    protected override void Init()
    {
        foreach (Transform trans in mGrid.GetChildList())
        {
            UIShortcutShowCardSelect shortcut = NGUITools.AddMissingComponent<UIShortcutShowCardSelect>(trans.gameObject);
            shortcut.Init(0);
            AddShortcut(shortcut);
        }
        
    }
    public void UpdateView(List<int> cardIdList, int page, int cardCount, List<int> selectedList)
    {
        for (int i = 0; i < this.mShortcutList.Count; i++)
        {
            UIShortcutShowCardSelect shortcut = (UIShortcutShowCardSelect)mShortcutList[i];
            // Each page holds cardCount cards, so with cardCount 10, page 2 and slot 3 the card
            // index is 23. Slots at or past cardCount, or past the end of the list, are cleared to
            // 0.
            int cardIndex = cardCount * page + i;
            if (cardIndex < cardIdList.Count && i < cardCount)
            {
                int cardId = cardIdList[cardIndex];
                bool isSelected = selectedList.Contains(cardId);
                shortcut.Init(cardId);
                shortcut.Toggle.value = isSelected;
                // A card already in selectedList shows as toggled and its collider is disabled, so
                // it cannot be picked again.
                shortcut.collider2D.enabled = !isSelected;
            }
            else
            {
                shortcut.Init(0);
            }
            shortcut.UpdateView();
        }
    }

    public override void OnClickShortcut(UIShortcut shortcut)
    {
        UIShortcutShowCardSelect shortcutSelect = (UIShortcutShowCardSelect)shortcut;
        ShowCardSelectContainer container = GetComponentInParent<ShowCardSelectContainer>();
        container.SelectShowCard(shortcutSelect.CardId);
    }
}

/*
 * A row of show-card slots on the character panel. Init creates one UIShortcutShowCard per entry
 * in the configured slot-cost array. UpdateView fills the slots in order as unlocked or locked,
 * and clicks are forwarded to the parent CharacterInfoPanel.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIShortcutContainerShowCard : UIShortcutContainer
{
    protected override void Init()
    {
        // Only the array's length is used here, and it sets the number of slots.
        int[] showCardSlotCost = GameConfig.DefineValue.ShowCardSlotCost;

        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Character/Character_Show_Card");
        for (int i = 0; i < showCardSlotCost.Length; i++)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, prefab);
            UIShortcutShowCard shortcut = go.GetComponent<UIShortcutShowCard>();
            AddShortcut(shortcut);
            shortcut.enabled = true;
        }
    }
    public override void OnClickShortcut(UIShortcut shortcut)
    {
        CharacterInfoPanel panel = GetComponentInParent<CharacterInfoPanel>();
        panel.OnClickShortcut((UIShortcutShowCard)shortcut);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateView(bool isActive, int showCardNum, List<int> showCard)
    {
        int i = 0;
        int cardId = 0;
        bool toLock = false;

        // Slots below showCardNum are unlocked and take the card at the same index, or 0 if
        // showCard is shorter; the rest are locked and empty. For example, with showCardNum 2,
        // showCard [11] and four slots, the result is card 11, empty, locked, locked.
        foreach (UIShortcutShowCard shortcut in mShortcutList)
        {
            cardId = 0;
            if (i < showCardNum)
            {
                if (i < showCard.Count)
                {
                    cardId = showCard[i];
                }
                toLock = false;
            }
            else
            {
                toLock = true;
            }

            shortcut.Init(cardId, isActive, toLock);
            shortcut.UpdateView();
            i++;
        }
    }
}

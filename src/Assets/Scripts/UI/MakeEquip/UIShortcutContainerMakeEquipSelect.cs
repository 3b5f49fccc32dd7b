/*
 * Shows one page of cards in a fixed pool of slots, one for each grid child present at Init.
 * UpdateView puts card page*cardCount+i in slot i and empties slots past the end of the list or
 * past cardCount. A click sends the card id to the parent MakeEquipSelectContainer. Holding a slot
 * for half a second opens CardDisplay on that card, and releasing earlier cancels it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShortcutContainerMakeEquipSelect : UIShortcutContainer
{
    UIShortcutMakeEquipSelect holdShortcut;

    protected override void Init()
    {
        foreach (Transform trans in mGrid.GetChildList())
		{
            UIShortcutMakeEquipSelect shortcut = NGUITools.AddMissingComponent<UIShortcutMakeEquipSelect>(trans.gameObject);
            shortcut.Init(0);
			AddShortcut(shortcut);
		}
	}

    public void UpdateView(List<int> cardIdList, int page, int cardCount, List<int> selectedList)
    {
        for (int i = 0; i < mShortcutList.Count; ++i)
        {
            UIShortcutMakeEquipSelect shortcut = (UIShortcutMakeEquipSelect)mShortcutList[i];
            // For example, with cardCount 9 and page 2, slot 0 shows cardIdList[18].
            int id = cardCount * page + i;
            if (id < cardIdList.Count && i < cardCount)
            {
                int cId = cardIdList[id];
                bool mIsSelectd = false;
                shortcut.Init(cId);
                shortcut.Toggle.value = mIsSelectd;
                shortcut.collider2D.enabled = !mIsSelectd;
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
        UIShortcutMakeEquipSelect node = (UIShortcutMakeEquipSelect)shortcut;
		MakeEquipSelectContainer container = GetComponentInParent<MakeEquipSelectContainer>();
        container.SelectShowCard(node.CardId);
    }

    /// <summary>
    /// Called by name through Invoke, 0.5 s after a press. It does nothing if no slot has been
    /// pressed.
    /// </summary>
    public void HoldShortcut()
    {
        if (holdShortcut == null)
        {
            return;
        }

        CardDisplay panel = CardDisplay.Instance;
        panel.EnableBackgroundClose(true);
        panel.InitData(holdShortcut.CardId);

        // The popup's MainContainer child must have a PopupScale. Enabling it runs the popup's
        // scale effect.
        PopupScale scale = panel.transform.Find("MainContainer").GetComponent<PopupScale>();
        scale.enabled = true;
    }

    public override void OnPressShortcut(UIShortcut shortcut, bool isPress)
    {
        if (isPress)
        {
            holdShortcut = (UIShortcutMakeEquipSelect)shortcut;
            Invoke("HoldShortcut", 0.5f);
        }
        else
        {
            // Releasing before 0.5 s cancels the pending HoldShortcut, so no detail popup opens.
            CancelInvoke("HoldShortcut");
        }
    }
}

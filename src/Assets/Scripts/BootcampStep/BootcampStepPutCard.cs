/*
 * A battle step that asks the player to put card Config.Execute.CardId into its battle slot, and
 * Execute runs only when that slot can take the card unchanged. FindTarget prefers the open
 * CardDisplay's MainContainer when it shows one of the player's own cards that is also in hand,
 * and otherwise uses the base target. ShowHint keeps a finger pointer if the base made one.
 * Otherwise it slides a finger from the target toward the card's slot container, or with no end
 * widget when the target is inside a CardDisplay.
 */
using UnityEngine;

public class BootcampStepPutCard : BootcampStep
{
    public BootcampStepPutCard(int id)
        : base(id)
    {
    }

    public bool CheckSlot()
    {
        int cardId = Config.Execute.CardId;

        GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cardId);

        int slot = cardData.GetBattleSlot();
        int needSlot = slot;

        BattleCardSlotPanel cardSlotPanel = Battle.Instance.battle2D.ownSlotPanel;
        // IsSlotEnable may rewrite needSlot through ref, and the step counts only when the slot is
        // left unchanged. For example, slot 3 rewritten to 4 fails.
        if (!cardSlotPanel.IsSlotEnable(ref needSlot, cardData.Args.Support))
        {
            return false;
        }

        if (needSlot != slot)
        {
            return false;
        }

        return true;
    }

    public override void Execute()
    {
        // 不满足放到父级的条件则直接继续引导
        if (!CheckSlot())
        {
            return;
        }
        base.Execute();
    }

    public override GameObject FindTarget()
    {
        BattleCardHandPanel cardHandPanel = Battle.Instance.battle2D.ownCardHandPanel;

        CardDisplay cardDisplay = GameObject.FindObjectOfType<CardDisplay>();
        GameObject target = null;

        if (cardDisplay != null && cardDisplay.IsOwnCard)
        {
            int cardId = cardDisplay.CardId;

            // For a positive id the method returns here even when the card is not in hand, giving
            // null instead of the base target.
            if (cardId > 0)
            {
                UIShortcutCardBattle shortcut = cardHandPanel.GetShortcutByCardId(cardId, false);

                if (shortcut !=null)
                {
                    target = cardDisplay.transform.Find("MainContainer").gameObject;
                    // Background clicks are turned off only when the display becomes the target.
                    cardDisplay.EnableClickBackground(false);
                }

                return target;
            }
        }

        return base.FindTarget();
    }

    public override void ShowHint()
    {
        base.ShowHint();

        FingerPoint fp = FingerPoint.GetItemById(mFingerPointId);

        // A finger pointer from the base hint takes precedence over a slide.
        if (fp != null)
        {
            return;
        }

        if (mTarget.GetComponentInParent<CardDisplay>() != null)
        {
            mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, null);
        }
        else
        {
            BattleCardSlotPanel cardSlotPanel = Battle.Instance.battle2D.ownSlotPanel;
            int cardId = Config.Execute.CardId;

            GameConfig.CardData cardData = GameConfig.Prop.propCard.Get(cardId);
            int slot = cardData.GetBattleSlot();

            UIDragDropContainer container = cardSlotPanel.GetContainerBySlot(slot);

            mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, container.GetComponent<UIWidget>());
        }
    }
}

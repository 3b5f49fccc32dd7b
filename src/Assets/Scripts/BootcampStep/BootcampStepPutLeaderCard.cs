/*
 * A battle step that guides putting the leader card into slot 2 of the player's slot panel.
 * Execute runs only while battle2D exists and slot 2 has no shortcut. FindTarget picks the open
 * CardDisplay's MainContainer when it shows one of the player's cards with a negative id and a
 * leader card is in hand; otherwise it uses the base target. ShowHint slides a finger from the
 * target toward slot 2's container, or with no end widget inside a CardDisplay.
 */
using UnityEngine;

public class BootcampStepPutLeaderCard : BootcampStep
{
    public BootcampStepPutLeaderCard(int id)
        : base(id)
    {
    }

    public bool CheckSlot()
    {
        // The same slot number is used in ShowHint.
        int slot = 2;
        BattleMain battle = Battle.Instance.battle2D;

        if (battle == null)
        {
            return false;
        }

        BattleCardSlotPanel cardSlotPanel = battle.ownSlotPanel;
        if (cardSlotPanel.HasShortcut(slot))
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

            // A negative id marks the leader card, matching the negated id set by the preview
            // step.
            if (cardId < 0)
            {
                UIShortcutCardBattle shortcut = cardHandPanel.GetShortcutLeaderCard();

                if (shortcut != null)
                {
                    target = cardDisplay.transform.Find("MainContainer").gameObject;
                    cardDisplay.EnableClickBackground(false);
                }

                // Returns null, without the base fallback, if no leader card is in hand.
                return target;
            }
        }

        return base.FindTarget();
    }

    public override void ShowHint()
    {
        base.ShowHint();

        // Unlike the normal put-card step, no existing finger pointer is checked first.
        if (mTarget.GetComponentInParent<CardDisplay>() != null)
        {
            mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, null);
        }
        else
        {
            BattleCardSlotPanel cardSlotPanel = Battle.Instance.battle2D.ownSlotPanel;

            UIDragDropContainer container = cardSlotPanel.GetContainerBySlot(2);

            mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, container.GetComponent<UIWidget>());
        }
    }
}

/*
 * Revives a card onto a field slot: Execute starts the 3D revival for cardId (args[1]). Run,
 * throttled to every 0.2 s, waits while a card is shown, then moves the shown shortcut into slot
 * args[0]. Once no shown card is left it waits for the slot's shortcut to stop moving and then
 * holds 1.5 s before finishing.
 */
using UnityEngine;

public class BattleStepRevivalCard : BattleStep {

    private float duration = 0.2f;
    private float executeTm;
    private float putDuration = 1.5f;
    private float putCardTm;

    public BattleStepRevivalCard(bool active, int[] arg) : base(active, arg) {
        step = Step.REVIVALCARD;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        int cardId = args[1];
        Battle.Instance.battle3D.RevivalCard(isActive, cardId);
        executeTm = Time.time;
        Running = true;
    }

    public override void Run() {
        if (executeTm + duration > Time.time) {
            return;
        }
        Battle battle = Battle.Instance;
        if (battle.showCard) {
            executeTm = Time.time;
        } else {
            int slot = args[0];
            UIShortcutCardBattle shortcut = battle.battle3D.RemoveShowCard();
            if (shortcut != null) {
                shortcut.ForwardDepth(20);
                battle.PutCardBySlot(slot, shortcut);
                executeTm = Time.time;
            } else {
                if (isActive) {
                    shortcut = battle.battle2D.ownSlotPanel.GetShortcutBySlot(slot);
                } else {
                    shortcut = battle.battle2D.oppSlotPanel.GetShortcutBySlot(slot);
                }
                if (shortcut.IsMoving()) {
                    executeTm = Time.time;
                    return;
                } else {
                    // Zero means the hold has not started; the first still frame stamps it, so
                    // later frames measure the 1.5 s from there.
                    if (putCardTm == 0) {
                        putCardTm = Time.time;
                    }
                    if (putCardTm + putDuration > Time.time) {
                        return;
                    }
                    Finish = true;
                }
            }
        }
    }
}

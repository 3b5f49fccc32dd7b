/*
 * Shows that the opponent is choosing a card to put, then finishes at once. The hint appears only
 * while Battle.waitPut is set and the opponent has no hero on the field, nothing in slot 2 and no
 * shortcut waiting to be put; any of these ends Execute early.
 */
using UnityEngine;

public class BattleStepWaitPutOther : BattleStep {

    public BattleStepWaitPutOther(bool active, int[] arg) : base(active, arg) {
        step = Step.WAITPUTOTHER;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        Battle battle = Battle.Instance;
        Finish = true;
        if (battle.waitPut) {
            BattleField field = battle.battleField;
            BattleMain battle2D = battle.battle2D;
            BattleAniMain battle3D = battle.battle3D;

            BattleHero oppHero = field.GetHero(false);
            if(oppHero != null) {
                return;
            }

            UIShortcutCardBattle slotShortcut = battle2D.oppSlotPanel.GetShortcutBySlot(2);
            if (slotShortcut != null) {
                return;
            }

            slotShortcut = battle2D.oppSlotPanel.GetWaitShortcut();
            if (slotShortcut != null) {
                return;
            }

            battle3D.HideWaiting();
            battle2D.OppWaitPutCard();
        }
    }
}

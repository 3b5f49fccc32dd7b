/*
 * Shows a card through the 3D layer according to args[0], with args[1] as the card id, then waits
 * for it. Only command 0 takes a card out of a hand panel: the own hand shortcut with that id, or
 * a random opponent shortcut re-initialised as the card. Commands 1 to 3 pass the id straight to a
 * 3D show call, and any other value shows nothing. Run checks every 0.2 s and finishes once
 * Battle.showCard is false.
 */
using UnityEngine;

public class BattleStepShowCard : BattleStep {

    private float duration = 0.2f;
    private float executeTm;

    public BattleStepShowCard(bool active, int[] arg) : base(active, arg) {
        step = Step.SHOWCARD;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        int cmdId = args[0];
        int cardId = args[1];
        BattleMain battleMain = Battle.Instance.battle2D;
        BattleAniMain battleAniMain = Battle.Instance.battle3D;
        UIShortcutCardBattle shortcut = null;

        switch (cmdId) {
            //放置card到2d指定的位置
            case 0:
                if (isActive) {
                    shortcut = battleMain.ownCardHandPanel.GetShortcutByCardId(cardId);
                    if (shortcut != null) {
                        battleMain.ownCardHandPanel.RemoveHandCard(shortcut);
                    }
                } else {
                    shortcut = battleMain.oppCardHandPanel.RemoveRandomShortcut();
                    shortcut.Init(cardId);
                    shortcut.UpdateView();
                }
                // An own card missing from the hand is logged and skipped instead of stalling the
                // step.
                if (shortcut == null) {
                    GLog.Error(string.Format("no card show: isActive={0} cardId={1}", isActive, cardId));
                    Finish = true;
                    return;
                }
                battleAniMain.ShowCard(shortcut, BattleAniMain.MOVE_SHOW_CARD_TO_HAND);
                break;
            case 1:
                //显示被放置的牌
                battleAniMain.ShowSourceCard(isActive, cardId);
                break;
            case 2:
                //显示在已翻牌堆的牌,战役，中毒部分
                battleAniMain.ShowDroppedCard(isActive, cardId);
                break;
            case 3:
                //显示重启卡牌
                battleAniMain.ShowCardRestart(isActive, cardId);
                break;

            // Unknown commands still start Run, which finishes as soon as showCard is false.
            default:
                break;
        }

        executeTm = Time.time;
        Running = true;
    }

    public override void Run() {
        if (executeTm + duration > Time.time) {
            return;
        }
        if (!Battle.Instance.showCard) {
            Finish = true;
        }
        executeTm = Time.time;
    }
}

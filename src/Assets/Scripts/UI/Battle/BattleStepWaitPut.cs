/*
 * Starts the own put-card wait until useTm plus Battle.GetWaitPutTime, or sends an empty put at
 * once when that moment has already passed on the server clock; watch mode only refreshes the
 * history. The step always finishes in Execute, after which a first-round check logs the hand when
 * its size looks wrong.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStepWaitPut : BattleStep {

    public BattleStepWaitPut(bool active, int[] arg) : base(active, arg) {
        step = Step.WAITPUT;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        Battle battle = Battle.Instance;
        if (battle.watchMode) {
            battle.battle2D.FreshHistory();
            Finish = true;
            return;
        }

        int useTm = args[0];
        int handle = battle.GetWaitPutTime();
        int timeout = useTm + handle;
        if (timeout > GApplication.ServerTime) {
            battle.WaitPut(timeout);
        } else {
            Server.Send(NetProtocol.Server.putCard(0, 0, 0, 0));
        }
        Finish = true;

        int round = battle.Round;
        BattleAniMain battle3D = battle.battle3D;
        BattleMain battle2D = battle.battle2D;
        int ownCardRemain = battle3D.OwnCardRemain;
        List<UIShortcutCardBattle> ownHandCards = battle2D.ownCardHandPanel.GetAllShortcut();
        if (round == 1) {
            // Flags fewer than 4 hand cards while the deck still has cards, or more than 4 at any
            // time, e.g. 3 in hand with 5 remaining.
            if ((ownCardRemain > 0 && ownHandCards.Count < 4) || ownHandCards.Count > 4) { 
                string str = string.Empty;
                foreach(UIShortcutCardBattle card in ownHandCards){
                    str = string.Format("{0}{1},", str, card.CardId);
                }
                GLog.Error(string.Format("own card {0} remain but there is {1} cards({2}) in hand, swapInfo:{3}", ownCardRemain, ownHandCards.Count, str, battle.strSwapCard));
            }
        }
    }
}

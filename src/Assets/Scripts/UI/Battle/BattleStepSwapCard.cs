/*
 * Opens the swap countdown when own cards remain in the deck, or tells the server straight away
 * that nothing is swapped; either way the step finishes in Execute.
 */
using UnityEngine;

public class BattleStepSwapCard : BattleStep {

    public BattleStepSwapCard(bool active, int[] arg) : base(active, arg) {
        step = Step.SWAPCARD;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        Battle battle = Battle.Instance;
        int ownCardRemain = battle.battle3D.OwnCardRemain;
        if (ownCardRemain > 0) {
            //只有是新手引导的时候，所有的牌都必须换
            bool tutorialSwap = false;
            // Example: with 3 cards remaining, 10019 passed with Value 1 and 10020 still blocking
            // with Value 2, maxValue stays 1 and tutorialSwap is true. If none blocks, 10021's
            // Value is used, capped at 3.
            int maxValue = ownCardRemain;
            for (int i = 10019; i <= 10021; ++i) {
                int maxSwap = GameConfig.Prop.propBootcamp.Get(i).Value;
                if (BootcampMgr.Instance.CheckBlockById(i, false)) {
                    //--------------------------UI教学
                    tutorialSwap = ownCardRemain >= maxSwap;
                    break;
                }
                maxValue = maxSwap;
            }
            if (maxValue > ownCardRemain) {
                maxValue = ownCardRemain;
            }

            BattleSwapCardPanel panel = BattleSwapCardPanel.Instance;
            panel.BeginCountDown(maxValue, tutorialSwap);
        } else {
            Server.Send(NetProtocol.Server.swapCard(0, 0, 0, 0));
        }
        Finish = true;
    }
}

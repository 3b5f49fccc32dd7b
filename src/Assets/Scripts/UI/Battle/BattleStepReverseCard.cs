/*
 * Removes a card shortcut from the swap panel or a hand panel and plays the 3D put-back for it. On
 * the active side the card comes out of the swap panel when one exists, otherwise out of the own
 * hand panel. On the other side a random opponent hand shortcut is taken and re-initialised as
 * cardId. Only a hand shortcut held in the shortcut field is animated, and Run then polls every
 * 0.2 s until Battle.showCard turns false.
 */
using UnityEngine;

public class BattleStepReverseCard : BattleStep {

    private float duration = 0.2f;
    private float executeTm;

    /// <summary>
    /// Execute sets this from the own or opponent hand; the swap-panel path leaves it untouched, so
    /// that path normally ends the step at once.
    /// </summary>
    private UIShortcutCardBattle shortcut;

    public BattleStepReverseCard(bool active, int[] arg) : base(active, arg) {
        step = Step.REVERSECARD;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        int cardId = args[0];
        Battle battle = Battle.Instance;
        BattleMain battleMain = battle.battle2D;
        BattleAniMain battleAniMain = battle.battle3D;
        BattleSwapCardPanel battleSwapPanel = GameObject.FindObjectOfType<BattleSwapCardPanel>();
        UIShortcutCardBattleDrop shortcutDs = null;
        if (isActive) {
            if (battleSwapPanel != null) {
                shortcutDs = battleSwapPanel.RemoveShortcutById(cardId);
                if (shortcutDs != null) {
                    Loading.End();
                    // Appends to a running text log that BattleStepWaitPut prints when the
                    // first-round hand size looks wrong.
                    battle.strSwapCard = string.Format("{0}RealSwapCard:{1},", battle.strSwapCard, shortcutDs.CardId);
                    battleAniMain.PutBackCard(shortcutDs.Card);
                    battleSwapPanel.WaitForSwapCard(shortcutDs.AwakeTm);
                    NGUITools.Destroy(shortcutDs.gameObject);
                }
            } else {
                shortcut = battleMain.ownCardHandPanel.GetShortcutByCardId(cardId);
                if (shortcut != null) {
                    battleMain.ownCardHandPanel.RemoveHandCard(shortcut);
                }
            }
        } else {
            shortcut = battleMain.oppCardHandPanel.RemoveRandomShortcut();
            shortcut.Init(cardId);
            shortcut.UpdateView();
        }
        executeTm = Time.time;
        if (shortcut != null) {
            Running = true;
            if (battle.watchMode) {
                battleAniMain.PutBackCard(shortcut);
            } else {
                battleAniMain.ShowCard(shortcut, BattleAniMain.PUT_BACK_SHOW_CARD);
            }
        } else {
            Finish = true;
        }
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

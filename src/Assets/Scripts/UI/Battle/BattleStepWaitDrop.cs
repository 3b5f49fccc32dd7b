/*
 * Asks the player to pick cards to drop and waits for the choice. WaitDropCondition holds one such
 * request and reports Defence 1 only when reason is exactly CheckSoldier. For the active side
 * Execute unpacks nine args, builds an optional prompt, fills BattleDropCardPanel with the
 * candidates from battle2D.WaitDrop and polls every 0.2 s until Battle.waitDrop is cleared. The
 * other side just sees a waiting text and the step ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaitDropCondition
{
    public int aid { get; set; }
    public int bid { get; set; }
    public int skillid { get; set; }
    public int cardid { get; set; }
    public int cardidx { get; set; }
    public string reason { get; set; }
    public int Defence
    {
        get {
            if (reason == null) {
                return 0;
            }
            return reason.Equals("CheckSoldier") ? 1 : 0;
        }
    }
}

public class BattleStepWaitDrop : BattleStep
{
    private float duration = 0.2f;
    private float executeTm;

    public BattleStepWaitDrop(bool active, int[] arg) : base(active, arg)
    {
        step = Step.WAITDROP;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        Battle battle = Battle.Instance;
        // Set before anything else so Run sees true until the drop is resolved elsewhere.
        battle.waitDrop = isActive;
        if (isActive) {
            int type = args[0];
            int priority = args[1];
            int strength = args[2];
            int skillid = args[3];
            int myguid = args[4];
            int aguid = args[5];
            int cardId = args[6];
            int cardIdx = args[7];
            int attackPos = args[8];

            string resStr = string.Empty;

            // The prompt names the card's skill word. With myguid > 0, text 11340 is used when
            // aguid is the own player id and 11339 otherwise; text 11341 is used when myguid is 0
            // or less. An empty skill word leaves no prompt.
            if (aguid > 0) {
                GameConfig.CardData card = GameConfig.Prop.propCard.Get(cardId);
                string cardName = card.GetSkillWord(cardIdx);
                if (!string.IsNullOrEmpty(cardName)) {
                    int resId = 0;
                    if (myguid > 0) {
                        resId = aguid == battle.ownInfo.Pid ? 11340 : 11339;
                    } else {
                        resId = 11341;
                    }

                    resStr = GameConfig.Prop.GetText(resId, cardName);
                }
            } else if (attackPos > 0 && myguid > 0) {
                resStr = GameConfig.Prop.GetText(11342);
            }

            List<UIShortcutCardBattle> pairs = battle.battle2D.WaitDrop(type, priority, strength, skillid);
            BattleDropCardPanel panel = BattleDropCardPanel.Instance;
            panel.Init(pairs, myguid > 0, resStr);

            Battle.Instance.battle3D.HideWaiting();
            Running = true;
            executeTm = Time.time;
        } else {
            Battle.Instance.battle3D.ShowWaiting(11319);
            Finish = true;
        }
    }

    public override void Run()
    {
        if (executeTm + duration > Time.time) {
            return;
        }

        if (!Battle.Instance.waitDrop) {
            Finish = true;
        }
        executeTm = Time.time;
    }
}

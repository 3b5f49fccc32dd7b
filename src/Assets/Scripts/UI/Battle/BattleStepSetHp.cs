/*
 * Sets the isActive side's hero HP from args[0] and runs for the seconds SetHeroHp returns. Check
 * holds the step back until battleField reports heroes on the field.
 */
using UnityEngine;

public class BattleStepSetHp : BattleStep {

    private float duration = 5.0f;
    private float timeExeute;

    public BattleStepSetHp(bool active, int[] arg) : base(active, arg) {
        step = Step.SETHP;
    }

    public override bool Check() {
        return Battle.Instance.battleField.IsHerosOnField();
    }

    public override void Execute() {
        timeExeute = Time.time;
        Running = true;
        duration = Battle.Instance.battleField.SetHeroHp(isActive, args[0]);
    }

    public override void Run() {
        if (Time.time-timeExeute > duration){
            Finish = true;
        }
    }
}

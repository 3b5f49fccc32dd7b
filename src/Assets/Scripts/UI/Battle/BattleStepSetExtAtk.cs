/*
 * Sets an extra attack value on the hero of the side given by isActive and keeps the step running
 * for as many seconds as SetHeroExtraAttack returns, replacing the 5 s default.
 */
using UnityEngine;

public class BattleStepSetExtAtk : BattleStep
{
    private float duration = 5.0f;
    private float timeExeute;

    public BattleStepSetExtAtk(bool active, int[] arg) : base(active, arg)
    {
        step = Step.SETEXTATK;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        Running = true;
        timeExeute = Time.time;
        duration = Battle.Instance.battleField.SetHeroExtraAttack(isActive, args[0]);
    }

    public override void Run() {
        if (Time.time-timeExeute > duration)
        {
            Finish = true;
        }
    }
}

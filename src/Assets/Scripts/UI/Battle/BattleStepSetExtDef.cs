/*
 * Applies an extra defence from args[0] and args[1] to the isActive side's hero, then stays
 * running until the seconds returned by SetHeroExtraDefense have passed; 5 s is only the default
 * before Execute.
 */
using UnityEngine;

public class BattleStepSetExtDef : BattleStep
{
    private float duration = 5.0f;
    private float timeExeute;

    public BattleStepSetExtDef(bool active, int[] arg) : base(active, arg)
    {
        step = Step.SETEXTDEF;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        Running = true;
        timeExeute = Time.time;
        duration = Battle.Instance.battleField.SetHeroExtraDefense(isActive, args[0], args[1]);
    }

    public override void Run()
    {
        if (Time.time-timeExeute > duration)
        {
            Finish = true;
        }
    }
}

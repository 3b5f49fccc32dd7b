/*
 * Plays effect args[0] on the isActive side, waits a fixed one second, then tells Battle the
 * round's playback is over before marking itself finished.
 */
using UnityEngine;

public class BattleStepSfx : BattleStep
{
    private float timeExeute;

    public BattleStepSfx(bool active, int[] arg) : base(active, arg)
    {
        step = Step.SFX;
    }

    public override bool Check()
    {
        return true;
    }

    public override void Execute()
    {
        timeExeute = Time.time;
        Battle.Instance.battleField.Sfx(isActive, args[0]);
        Running = true;
    }
    public override void Run()
    {
        if (Time.time - timeExeute > 1.0f)
        {
            Battle.Instance.FinishRoundPlay();
            Finish = true;
        }
    }
}

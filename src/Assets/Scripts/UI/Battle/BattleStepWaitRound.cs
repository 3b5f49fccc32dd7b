/*
 * Pauses one second, then tells Battle that the round's playback is finished and ends the step.
 */
using UnityEngine;

public class BattleStepWaitRound : BattleStep {

    private float duration = 1f;
    private float timeExeute;

    public BattleStepWaitRound(bool active, int[] arg) : base(active, arg) {
        step = Step.WAITROUND;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        timeExeute = Time.time;
        Running = true;
    }

    public override void Run() {
        // Strictly more than duration, so the call comes on the first frame past one second.
        if (Time.time - timeExeute > duration) {
            Battle.Instance.FinishRoundPlay();
            Finish = true;
        }
    }
}

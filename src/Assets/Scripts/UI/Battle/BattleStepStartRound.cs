/*
 * Starts round args[0] in the 3D and 2D views and stores it on Battle. In watch mode the step runs
 * 3 s and then resumes log playback. Otherwise it runs 1 s only while some bootcamp step is
 * active, meets its condition, waits for script and has not run yet, and finishes at once when
 * none does.
 */
using UnityEngine;

public class BattleStepStartRound : BattleStep {

    private float duration = 1f;
    private float executeTm;

    public BattleStepStartRound(bool active, int[] arg) : base(active, arg){
        step = Step.STARTROUND;
    }

    public override bool Check() {
        return true;
    }

    public override void Execute() {
        int round = args[0];
        Battle.Instance.battle3D.StartRound();
        Battle.Instance.battle2D.StartRound(round);
        Battle.Instance.Round = round;

        bool running = false;
        if (Battle.Instance.watchMode) {
            running = true;
            duration = 3;
        } else {
            foreach (BootcampStep step in BootcampStepMgr.Instance.Data) {
                if (step.IsActive && step.CheckCondition() && step.WaitScript && !step.Executed) {
                    running = true;
                }
            }
        }

        if (running) {
            Running = true;
        } else {
            Finish = true;
        }
        executeTm = Time.time;
    }

    public override void Run() {
        if (executeTm + duration > Time.time) {
            return;
        }
        Finish = true;
        if (Battle.Instance.watchMode) {
            BattleLog.Instance.PlaybackReview();
        }
    }
}

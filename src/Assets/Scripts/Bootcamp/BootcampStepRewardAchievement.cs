/*
 * Waits for a reward target to appear and settle before running the base step. Execute shows the
 * window manager's mask and runs OnExecute as a coroutine on that manager. The coroutine polls
 * FindTarget once per frame, waits until no UITweener under the target is enabled, executes the
 * base step, disables scroll dragging and hides the mask. OnFinish turns the dragging back on.
 */
using UnityEngine;
using System.Collections;

public class BootcampStepRewardAchievement : BootcampStep
{
    public BootcampStepRewardAchievement(int id)
        : base(id)
    {

    }

    public override void Execute()
    {
        UIWindowManager winMgr = (UIWindowManager)Object.FindObjectOfType(typeof(UIWindowManager));
        winMgr.ShowMask();
        winMgr.StartCoroutine(OnExecute());
    }

    IEnumerator OnExecute()
    {
        GameObject go = FindTarget();
        while(go == null)
        {
            yield return null;
            go = FindTarget();
        }
        FoundTarget = go;

        var finishTweener = true;
        // The do-while yields before each check, so at least one frame passes after the target is
        // found even if no tweener is running.
        do
        {
            yield return null;
            finishTweener = true;
            foreach (var tweener in go.GetComponentsInChildren<UITweener>())
            {
                if (tweener.enabled)
                {
                    finishTweener = false;
                    break;
                }
            }
        } while (!finishTweener);

        base.Execute();

        foreach(var drag in go.GetComponentsInChildren<UIDragScrollViewX>())
        {
            drag.enabled = false;
        }

        var mgr = (UIWindowManager)Object.FindObjectOfType(typeof(UIWindowManager));
        mgr.HideMask();
    }

    public override void OnFinish()
    {
        base.OnFinish();

        var target = FoundTarget;
        foreach (var drag in target.GetComponentsInChildren<UIDragScrollViewX>())
        {
            drag.enabled = true;
        }
    }
}

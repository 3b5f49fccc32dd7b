/*
 * Shows a battle dialogue sequence and waits until it is closed. Ids given before Execute are
 * queued and handed over in one Init call, and Run checks every 0.5 s whether any DialogContainer
 * is still in the scene. Outside a target level the step finishes without showing anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStepSayDialog : BattleStep {

    private float duration = 0.5f;

    private float executeTm;

    private List<int> mDlgIdList = new List<int>();

    public BattleStepSayDialog(bool active, int[] arg) : base(active, arg) {
        step = Step.SAYDIALOG;
        int dlgId = args[0];
        AddDlgId(dlgId);
    }

    public override bool Check() {
        return true;
    }

    public void AddDlgId(int dlgId) {
        // A positive executeTm marks that Execute has run, so later ids go straight to the live
        // container.
        if (executeTm > 0) {
            DialogContainer container = DialogContainer.Instance;
            container.AddDlgId(dlgId);
        } else {
            mDlgIdList.Add(dlgId);
        }
    }

    public override void Execute() {
        if (!Battle.Instance.battle2D.isTargetLevel) {
            Finish = true;
            return;
        }

        DialogContainer container2 = DialogContainer.Instance;
        container2.Init(mDlgIdList);
        executeTm = Time.time;
        Running = true;
    }

    public override void Run() {
        if (executeTm + duration > Time.time) {
            return;
        }
        executeTm = Time.time;
        if (GameObject.FindObjectOfType<DialogContainer>() == null) {
            Finish = true;
        }
    }
}

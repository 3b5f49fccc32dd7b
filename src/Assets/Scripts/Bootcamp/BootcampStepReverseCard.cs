/*
 * Turns a found tutorial target into a press-only or click-only control. After the base step
 * executes, every BoxCollider under FoundTarget gets this step's handler, the other kind of
 * handler is moved into BootcampStepMgr's backup tables and cleared, and drag-drop is switched
 * off. The "OnPress" entry in finishCheckTable is tested first, so if both keys are present only
 * the press branch runs.
 */
using UnityEngine;

public class BootcampStepReverseCard : BootcampStep
{

    public BootcampStepReverseCard(int id)
        : base(id)
    {
    }

    /// <summary>
    /// 解除
    /// </summary>
    public override void Execute()
    {
        base.Execute();
        // Nothing is rewired unless the base call marked the step as executed.
        if (mExecuted)
        {
            var foundTarget = FoundTarget;
            if (finishCheckTable.ContainsKey("OnPress"))
            {
                foreach(var e in foundTarget.GetComponentsInChildren<BoxCollider>())
                {
                    var listener = e.GetComponent<UIEventListener>();
                    if(listener != null)
                    {
                        if(listener.onClick != null)
                        {
                            // The click delegate is cloned into the manager's backup, keyed by the
                            // collider's GameObject, before it is cleared. A plain click therefore
                            // cannot fire it while the step waits for a press.
                            BootcampStepMgr.Instance.OnClickBackUp.Add(e.gameObject, listener.onClick.Clone() as UIEventListener.VoidDelegate);
                            listener.onClick = null;
                        }
                    }

                    UIEventListener.Get(e.gameObject).onPress += OnPressTarget;
                    var dragDrop = e.GetComponent<UIDragDropItem>();
                    if (dragDrop != null)
                        dragDrop.enabled = false;
                }
            }
            else if (finishCheckTable.ContainsKey("OnClick"))
            {
                foreach (var e in foundTarget.GetComponentsInChildren<BoxCollider>())
                {

                    var listener = e.GetComponent<UIEventListener>();
                    if (listener != null)
                    {
                        if (listener.onPress != null)
                        {
                            BootcampStepMgr.Instance.OnPressBackUp.Add(e.gameObject, listener.onPress.Clone() as UIEventListener.BoolDelegate);
                            listener.onPress = null;
                        }
                    }
                    // UIEventListener.Get attaches a listener when the collider has none, so every
                    // collider gets the handler even if it had no listener to back up.
                    UIEventListener.Get(e.gameObject).onClick += OnClickTarget;
                    var dragDrop = e.GetComponent<UIDragDropItem>();
                    if (dragDrop != null)
                        dragDrop.enabled = false;
                }
            }
        }
    }
}

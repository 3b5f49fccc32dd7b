/*
 * Shows the base hint, then moves its finger pointer 50 units down from where the base placed it.
 */
using UnityEngine;

public class BootcampStepOppCardSetCost : BootcampStep
{
    public BootcampStepOppCardSetCost(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
        base.ShowHint();

        FingerPoint fingerPoint = FingerPoint.GetItemById(mFingerPointId);

        Vector3 localPosition = fingerPoint.TransMain.localPosition;
        localPosition.y -= 50;
        fingerPoint.TransMain.localPosition = localPosition;
    }
}

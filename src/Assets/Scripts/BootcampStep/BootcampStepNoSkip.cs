/*
 * A step whose Skip override does nothing, so calling Skip leaves it running.
 */
using UnityEngine;

public class BootcampStepNoSkip : BootcampStep
{
    public BootcampStepNoSkip(int id)
        : base(id)
    {

    }

    public override void Skip()
    {
        return;
    }
}

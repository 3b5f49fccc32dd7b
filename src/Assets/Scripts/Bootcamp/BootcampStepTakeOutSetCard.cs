/*
 * Adds a finger-slide animation anchored at the top of mTarget to the base step's hint, keeping
 * its id in mFingerSlideId.
 */
using UnityEngine;

public class BootcampStepTakeOutSetCard : BootcampStep
{
    public BootcampStepTakeOutSetCard(int id)
        : base(id)
    {
    }

    public override void ShowHint()
    {
        base.ShowHint();
        mFingerSlideId = FingerSlide.Create(mTarget, UIWidget.Pivot.Top, null);
    }
}

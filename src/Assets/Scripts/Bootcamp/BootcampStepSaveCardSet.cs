/*
 * Gates the save step on the deck shown in the open card-set panel, and clears tutorial displays
 * when the step finishes.
 */
using System;

using UnityEngine;

public class BootcampStepSaveCardSet : BootcampStep
{
    public BootcampStepSaveCardSet(int id)
        : base(id)
    {
    }

    public override bool CheckCondition()
    {
        if (base.CheckCondition())
        {
            var panel = UnityEngine.Object.FindObjectOfType<CardSetDetailPanel>();
            if(panel == null)
            {
                return false;
            }
            var cardSet = panel.GetCardSet();
            // A positive Config.Value requires a fully valid set: non-empty, cost above zero and
            // within the cap. Otherwise the cost only has to have reached the cap, e.g. a cost of
            // 30 against a cap of 30 passes.
            var valid = Config.Value > 0 ? cardSet.IsValid() : !cardSet.IsCostLack();
            if (!valid)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public override void Execute()
    {
        base.Execute();
    }

    public override void OnFinish()
    {
        CardDisplay.Clear();
        Tips.Clear();
        base.OnFinish();
        CardSetShareContainer.bootcamp = true;
    }
};

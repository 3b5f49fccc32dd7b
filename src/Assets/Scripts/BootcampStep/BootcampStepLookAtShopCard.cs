/*
 * When run, this step sets the static CardDisplay.bootcamp flag. On finish it clears the flag and
 * calls ExecuteAll again, but only if no CardDisplay is found in the scene.
 */
using UnityEngine;

public class BootcampStepLookAtShopCard : BootcampStep
{
    public BootcampStepLookAtShopCard(int id)
        : base(id)
    {
    }

    public override void Execute()
    {
        base.Execute();

        CardDisplay.bootcamp = true;// 标记开始不关闭
    }

    public override void OnFinish()
    {
        base.OnFinish();

        CardDisplay cardDisplay = GameObject.FindObjectOfType<CardDisplay>();

        if (cardDisplay == null)
        {
            CardDisplay.bootcamp = false;
            BootcampStepMgr.Instance.ExecuteAll();
        }


    }
}

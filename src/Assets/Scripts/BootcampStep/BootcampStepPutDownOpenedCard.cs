/*
 * A deck-building step for putting an opened card down. If the card's target is already gone and
 * the detail panel's deck passes the check chosen by Config.Value, Execute skips straight to the
 * child step. OnFinish undoes that handover when the child is a BootcampStepIntroCardSetCost and
 * the deck check fails, reactivating this step for another run.
 */
using UnityEngine;

public class BootcampStepPutDownOpenedCard : BootcampStep
{
    public BootcampStepPutDownOpenedCard(int id)
        : base(id)
    {
    }

    private bool CheckToContinue()
    {
        int cardId = Config.Execute.CardId;
        if (cardId > 0)
        {
            // A target that can still be found blocks the shortcut.
            GameObject target = FindTarget();

            if (target != null)
            {
                return false;
            }
        }

        CardSetDetailPanel cardSetDetailPanel = GameObject.FindObjectOfType<CardSetDetailPanel>();

        if (cardSetDetailPanel == null)
        {
            return false;
        }


        CardSet cardSet = cardSetDetailPanel.GetCardSet();

        // A positive Value requires a valid deck; zero or less only requires that cost is not
        // lacking.
        return Config.Value > 0 ? cardSet.IsValid() : !cardSet.IsCostLack();
    }

    public override void Execute()
    {
        // 搭配点消耗条件达成类引导执行完毕直接跳到下一步
        BootcampStep child = BootcampStepMgr.Instance.FindChild(mId);
        // child is used without a null check, so this step must have a child whenever the shortcut
        // can apply.
        if (CheckToContinue())
        {
            mIsActive = false;
            child.IsActive = true;// 启用下一个引导
            child.Execute();
            return;
        }

        int cardId = Config.Execute.CardId;
        Transform drag = UIDragDropRoot.root;

        if (cardId > 0 && drag != null)
        {
            UIShortcutOpenedCard shortcutOpenedCard = drag.GetComponentInChildren<UIShortcutOpenedCard>();

            if (shortcutOpenedCard != null)
            {
                // If that card sits under the drag-drop root, the step returns without running the
                // base.
                if (shortcutOpenedCard.CardId == cardId)
                {
                    return;
                }
            }
        }

        base.Execute();
    }

    public override void OnFinish()
    {
        base.OnFinish();

        BootcampStep child = BootcampStepMgr.Instance.FindChild(mId);

        if (child != null && (child is BootcampStepIntroCardSetCost) && !CheckToContinue())
        {
            // Clearing mExecuted and setting mIsActive lets ExecuteAll run this step again.
            mIsActive = true;
            mExecuted = false;
            child.IsActive = false;// 停用下一个引导
        }
    }
}

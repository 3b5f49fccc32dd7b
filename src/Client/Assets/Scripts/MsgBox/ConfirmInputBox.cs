using UnityEngine;

// An expend box with an input (the password of a league room): the commit delegate gets the
// typed text when the check delegate accepts it; otherwise the box stays open.
public class ConfirmInputBox : ExpendBox
{
    public delegate bool CheckFunc(string text);

    protected UIInput input;
    protected InputBox.InputBoxFunc onInputCommit;
    protected CheckFunc onCheck;

    static ConfirmInputBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Confirm_Input_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        return NGUITools.AddMissingComponent<ConfirmInputBox>(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        input = transform.FindChild("MainContainer/Input").GetComponent<UIInput>();
    }

    protected override void OnClickCommit(GameObject go)
    {
        string text = input.value;
        if (onCheck != null && !onCheck(text))
        {
            return;
        }
        invalid = true;
        if (onInputCommit != null)
        {
            onInputCommit(text);
        }
    }

    // inputMsg is shown in the empty input
    public static void Create(string msg, string inputMsg, int costType, int cost, InputBox.InputBoxFunc onCommit, NotifyBoxFunc onCancel, CheckFunc onCheck, string commitText, string cancelText)
    {
        ConfirmInputBox box = FindObjectOfType<ConfirmInputBox>();
        if (box == null || box.destroyed)
        {
            box = ConfirmInputBox.Create();
        }
        else
        {
            box.invalid = false;
        }

        box.labelMsg.text = string.Format(box.msgFmt, msg);
        box.labelBtnCommit.text = commitText != null ? commitText : GameConfig.Prop.GetText(10003);
        box.labelBtnCancel.text = cancelText != null ? cancelText : GameConfig.Prop.GetText(10004);
        box.onCancel = onCancel;
        box.input.value = string.Empty;
        box.input.defaultText = inputMsg;
        box.onInputCommit = onCommit;
        box.onCheck = onCheck;
        box.UpdatePrice(costType, cost);
    }
}

using UnityEngine;

// An expend box in which the player also types a name (a new leader card's):
// the commit delegate gets the typed name.
public class InputExpendBox : ExpendBox
{
    protected UILabel labelTitle;
    protected UIInput input;
    protected InputBox.InputBoxFunc onInputCommit;

    public UIInput Input
    {
        get { return input; }
    }

    static InputExpendBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Input_Expend_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        return NGUITools.AddMissingComponent<InputExpendBox>(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        labelTitle = transform.FindChild("MainContainer/Title").GetComponent<UILabel>();
        input = transform.FindChild("MainContainer/Input").GetComponent<UIInput>();
    }

    protected override void OnClickCommit(GameObject go)
    {
        string text = input.value;
        invalid = true;
        if (onInputCommit != null)
        {
            onInputCommit(text);
        }
    }

    public static InputExpendBox Create(string title, string msg, int costType, int cost, int inputLimit, InputBox.InputBoxFunc onCommit)
    {
        InputExpendBox box = FindObjectOfType<InputExpendBox>();
        if (box == null || box.destroyed)
        {
            box = InputExpendBox.Create();
        }
        else
        {
            box.invalid = false;
        }

        box.labelTitle.text = title;
        box.labelMsg.text = string.Format(box.msgFmt, msg);
        box.labelBtnCommit.text = GameConfig.Prop.GetText(10003);
        box.labelBtnCancel.text = GameConfig.Prop.GetText(10004);
        box.input.characterLimit = inputLimit;
        box.onInputCommit = onCommit;
        box.UpdatePrice(costType, cost);
        return box;
    }
}

using UnityEngine;

// A box asking the player to type something (a name, a code, a room number):
// the commit delegate gets the typed text.
public class InputBox : NotifyBox
{
    public delegate void InputBoxFunc(string text);

    protected UIInput input;
    protected InputBoxFunc onInputCommit;

    public UIInput Input
    {
        get { return input; }
    }

    public static new InputBox Instance
    {
        get
        {
            InputBox instance = FindObjectOfType<InputBox>();
            if (instance == null || instance.destroyed)
            {
                instance = InputBox.Create();
            }
            else
            {
                instance.invalid = false;
            }

            return instance;
        }
    }

    static InputBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Input_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        return NGUITools.AddMissingComponent<InputBox>(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        input = transform.FindChild("MainContainer/Input").GetComponent<UIInput>();
        UIEventListener.Get(transform.FindChild("MainContainer/BtnCommit").gameObject).onClick = OnClickCommit;
        UIEventListener.Get(transform.FindChild("MainContainer/BtnCancel").gameObject).onClick = OnClickCancel;
    }

    protected void OnClickCommit(GameObject go)
    {
        string text = input.value;
        invalid = true;
        if (onInputCommit != null)
        {
            onInputCommit(text);
        }
    }

    protected void OnClickCancel(GameObject go)
    {
        invalid = true;
    }

    protected void UpdateView(string msg, InputBoxFunc onCommit, string commitText)
    {
        labelMsg.text = string.Format(msgFmt, msg);
        labelBtnCommit.text = commitText != null ? commitText : GameConfig.Prop.GetText(10003);
        input.value = string.Empty;
        onInputCommit = onCommit;
    }

    public static void Create(string msg, InputBoxFunc onCommit, string commitText = null)
    {
        InputBox.Instance.UpdateView(msg, onCommit, commitText);
    }
}

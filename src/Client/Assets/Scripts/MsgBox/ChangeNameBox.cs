/*
 * Rename dialog that checks a typed name before handing it to a callback supplied by the caller.
 * The static Create reuses the box in the scene or builds it from the prefab. UpdateView then sets
 * the message, the length limit, the starting text and the callback, and the commit button runs
 * OnSubmitClick.
 */
using UnityEngine;

//设置界面-改名提示
public class ChangeNameBox : NotifyBox
{
    public delegate void ChangeNameBoxFunc(string text);

    string _msg;
    protected UIInput inputName;
    string _inputText;
    private int inputLimit = 5;

    protected ChangeNameBoxFunc onCommit;

    public UIInput Input
    {
        get { return inputName; }
    }

    public static ChangeNameBox Instance
    {
        get
        {
            ChangeNameBox instance = FindObjectOfType<ChangeNameBox>();
            if (instance == null)
            {
                instance = Create();
            }
            else
            {
                // A reused box has its invalid flag cleared; OnSubmitClick sets it again on a
                // valid submit.
                instance.invalid = false;
            }

            return instance;
        }
    }

    static ChangeNameBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/ChangName_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        obj.transform.localScale = Vector3.one;
        obj.name = "ChangName_Box(Clone)";
        // AddMissingComponent attaches ChangeNameBox if the prefab lacks it and returns the
        // component in either case.
        return NGUITools.AddMissingComponent<ChangeNameBox>(obj);
    }

    protected override void Awake()
    {
        var main = transform.FindChild("MainContainer");

        labelMsg = main.FindChild("Message").GetComponent<UILabel>();
        inputName = transform.FindChild("MainContainer/Input").GetComponent<UIInput>();
        UIEventListener.Get(transform.Find("MainContainer/BtnCommit").gameObject).onClick = OnSubmitClick;
    }

    public void OnSubmitClick(GameObject go)
    {
        string name = inputName.value;
        // Empty or whitespace-only input is ignored without a hint.
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(name.Trim()))
            return;

        // Length counts UTF-16 characters; with the default limit of 5, "abcdef" is rejected with
        // hint 21023 showing the limit.
        if (name.Length > inputLimit)
        {
            HintContainer.Create(GameConfig.Prop.GetText(21023, inputLimit));
            return;
        }

        // Names that start with a digit are rejected: "7abc" fails here, while "abc7" passes.
        string startStr = name.Substring(0, 1);
        int value = 0;
        if (int.TryParse(startStr, out value))
        {
            HintContainer.Create(GameConfig.Prop.GetText(21401));
            return;
        }

        // The box is not hidden here, and the callback receives the name untrimmed.
        this.invalid = true;
        if (onCommit != null )
        {
            onCommit.Invoke(name);
        }
    }

    protected void UpdateView(string msg, int inputNameLimit, ChangeNameBoxFunc onCommit = null, string inputText = null)
    {
        labelMsg.text = msg;
        inputLimit = inputNameLimit;
        inputName.value = inputText;
        this.onCommit = onCommit;
    }

    public static void Create(string msg, int inputNameLimit, ChangeNameBoxFunc onCommit = null, string inputText = null)
    {
        ChangeNameBox mbox = ChangeNameBox.Instance;
        mbox.UpdateView(msg, inputNameLimit, onCommit, inputText);
    }
}

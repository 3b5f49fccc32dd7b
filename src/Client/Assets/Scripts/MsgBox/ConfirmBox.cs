/*
 * Two-button confirmation dialog exposed to Lua through SLua. Create reuses a live box or makes a
 * new one, then fills in the message, the commit and cancel callbacks and the button texts. The
 * cancel button runs its callback and then hides the box.
 */
using UnityEngine;

[SLua.CustomLuaClass]
public class ConfirmBox : NotifyBox
{
    protected UILabel labelBtnCancel;

    protected NotifyBoxFunc onCancel;

    public static ConfirmBox Instance
    {
        get
        {
            ConfirmBox instance = FindObjectOfType<ConfirmBox>();
            // A box that is found but already flagged destroyed is replaced by a new one.
            if (instance == null || instance.destroyed)
            {
                instance = ConfirmBox.Create();
            }
            else
            {
                instance.invalid = false;
            }

            return instance;
        }
    }

    static ConfirmBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Confirm_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        return obj.GetComponent<ConfirmBox>();
    }

    protected override void Awake()
    {
        base.Awake();

        labelBtnCancel = transform.FindChild("MainContainer/BtnCancel/Label").GetComponent<UILabel>();
    }

    protected virtual void UpdateView(string msg, NotifyBoxFunc onCommit, NotifyBoxFunc onCancel, string commitText, string cancelText)
    {
        base.UpdateView(msg, onCommit, commitText);

        this.onCancel = onCancel;
        // Without cancelText, the button shows config text 10004.
        if (!string.IsNullOrEmpty(cancelText))
        {
            labelBtnCancel.text = cancelText;
        }
        else 
        {
            labelBtnCancel.text = GameConfig.Prop.GetText(10004);
        }
    }

    [SLua.DoNotToLua]
    public void BtnCancelClick()
    {
        if (onCancel != null)
        {
            onCancel.Invoke();
        }
        Hide();
    }

    public static void Create(string msg, NotifyBoxFunc onCommit = null, NotifyBoxFunc onCancel = null, string commitText = null, string cancelText = null)
    {
        ConfirmBox box = ConfirmBox.Instance;
        box.UpdateView(msg, onCommit, onCancel, commitText, cancelText);
    }

    public void SetCommit(NotifyBoxFunc onCommit)
    {
        // Replaces the inherited pm callback directly, without changing the message or button
        // texts.
        this.pm = onCommit;
    }
}

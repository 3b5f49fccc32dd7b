/*
 * Base for friend list rows: it holds the pid set by Init, finds the name label and the delete
 * button, and forwards delete clicks to the onClickButtonDelete delegate. Each subclass assigns
 * that delegate in its own Awake after calling base.Awake.
 */
using UnityEngine;

public class UIShortcutFriendListItem : UIShortcut
{
    protected int mPid;

    public FriendListItemDeleteFunc onClickButtonDelete;

    protected UILabel labelName;
    protected UIButton btnDelete;

    public delegate void FriendListItemDeleteFunc();

    public int Pid
    {
        get { return mPid; }
    }

    public virtual void Init(int pid)
    {
        mPid = pid;
    }

    protected virtual void Awake()
    {
        labelName = transform.FindChild("Name").GetComponent<UILabel>();
        btnDelete = transform.FindChild("Grid/BtnDelete").GetComponent<UIButton>();

        UIEventListener.Get(btnDelete.gameObject).onClick = OnClickButtonDelete;
    }

    public void SetButtonDeleteVisible(bool visible)
    {
        btnDelete.gameObject.SetActive(visible);
    }

    void OnClickButtonDelete(GameObject go)
    {
        if (onClickButtonDelete != null)
            onClickButtonDelete();
    }

    public override void ProcBindContainer()
    {
        // Lets a drag on the row scroll the list.
        NGUITools.AddMissingComponent<UIDragScrollView>(gameObject);
    }
}

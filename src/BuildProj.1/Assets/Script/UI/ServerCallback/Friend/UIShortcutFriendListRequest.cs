/*
 * Shows one pending friend request and reads the sender's name from FriendInfoMgr by pid. The row
 * becomes invalid once that pid is a friend or its request is gone, and its delete handler removes
 * the request locally.
 */
using UnityEngine;

public class UIShortcutFriendListRequest : UIShortcutFriendListItem
{
    public string Name
    {
        get { return FriendInfoMgr.Instance.GetRequestNameByPid(mPid); }
    }

    public override void ProcUpdateView()
    {
        string name = FriendInfoMgr.Instance.GetRequestNameByPid(mPid);
        // An empty name leaves the label unchanged.
        if (!string.IsNullOrEmpty(name))
        {
            labelName.text = name;
        }
    }

    public override bool IsValid()
    {
        FriendInfoMgr friendInfoMgr = FriendInfoMgr.Instance;

        FriendInfo friendInfo = friendInfoMgr.GetItemByPid(mPid);
        if (friendInfo != null)                             // is friend already
        {
            return false;
        }

        string name = friendInfoMgr.GetRequestNameByPid(mPid);
        if (string.IsNullOrEmpty(name))                     // no request info
        {
            return false;
        }

        return true;
    }

    public override void ProcInvalid()
    {
        mContainer.DestroyShortcut(this);
    }

    protected override void Awake()
    {
        base.Awake();

        onClickButtonDelete = Delete;
    }

    private void Delete()
    {
        // The row is destroyed and the new-friend display refreshed only when the manager actually
        // removed the request.
        if (FriendInfoMgr.Instance.RemoveRequestById(mPid))
        {
            mContainer.DestroyShortcut(this);

            MainContainer main = GameObject.FindObjectOfType<MainContainer>();
            if (main != null)
            {
                main.UpdateNewFriend();
            }
        }
    }
}

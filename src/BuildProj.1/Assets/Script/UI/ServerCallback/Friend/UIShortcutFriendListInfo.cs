/*
 * Drives one friend row: portrait, name, online or battle state, unread chat count, and a
 * challenge button that turns into a watch button while the friend is in battle. Data is read from
 * FriendInfoMgr by pid on each access, so the row shows whatever the manager holds at update time.
 * IsValid fails once the friend is gone, and ProcInvalid then destroys the row. Challenge,
 * portrait and delete clicks send server queries, and a delete is first confirmed in a dialog.
 */
using UnityEngine;
//using Config;

public class UIShortcutFriendListInfo : UIShortcutFriendListItem
{
    protected UISprite spriteFrame;
    protected UISprite spritePortrait;

    protected UILabel labelState;
    protected UIButton btnChallenge;

	protected UILabel labelNewMsg;

    /// <summary>
    /// Searches every registered shortcut container and returns the first friend row with this pid,
    /// or null.
    /// </summary>
    public static UIShortcutFriendListInfo GetItemByPid(int pid)
    {
        foreach (UIShortcutContainer container in UIShortcut.containerList)
        {
            if (container is UIShortcutContainerFriendList)
            {
                UIShortcutFriendListInfo item = ((UIShortcutContainerFriendList)container).GetFriendInfoByPid(pid);
                if (item != null)
                {
                    return item;
                }
            }
        }

        return null;
    }

    public FriendInfo Config
    {
        // Looked up afresh on each access. IsOnline, IsBattle and Name all go through it, so they
        // need the friend to still exist.
        get { return FriendInfoMgr.Instance.GetItemByPid(mPid); }
    }

    public bool IsOnline
    {
        get { return Config.IsOnline; }
    }

    public bool IsBattle
    {
        get { return Config.IsBattle; }
    }

    public string Name
    {
        get { return Config.Name; }
    }

    protected override void Awake()
    {
        base.Awake();

        onClickButtonDelete = DeleteFriend;

        spriteFrame = transform.FindChild("Frame").GetComponent<UISprite>();
        // The frame starts hidden, and ProcUpdateView shows it only for offline friends.
        spriteFrame.enabled = false;
        spritePortrait = transform.FindChild("Portrait").GetComponent<UISprite>();
        UIEventListener.Get(spritePortrait.gameObject).onClick = OnClickPortrait;

        labelState = transform.FindChild("State").GetComponent<UILabel>();
        btnChallenge = transform.FindChild("BtnChallenge").GetComponent<UIButton>();
        labelNewMsg = transform.FindChild("New").GetComponent<UILabel>();

        UIEventListener.Get(btnChallenge.gameObject).onClick = OnClickButtonChallenge;
    }

    public void UpdateNewMsgCount()
    {
        ChatInfo chatInfo = ChatInfoMgr.Instance.TryGetInfoByPid(mPid);
        if (chatInfo == null)
        {
            labelNewMsg.gameObject.SetActive(false);
            return;
        }

        int newMsgCount = chatInfo.GetNewMsgCount();
		labelNewMsg.text = newMsgCount.ToString();
        
        // The count label text is set even when the count is zero, but the label is shown only for
        // a positive count. No chat info hides it.
        labelNewMsg.gameObject.SetActive((newMsgCount > 0));
    }

    public override void ProcUpdateView()
    {
        FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(mPid);
        if (friendInfo == null)
        {
            return;
        }

        string picName=friendInfo.PhotoPath;

		spritePortrait.spriteName = friendInfo.PhotoPath;
        // Keeps the button's normal sprite in step with the portrait so the button does not
        // restore an old image.
        if (spritePortrait.GetComponent<UIButton>() != null)
        {
            spritePortrait.GetComponent<UIButton>().normalSprite = picName;
        }
        
        labelName.text = friendInfo.Name;

        if (friendInfo.IsOnline)
        {
            // Both the localization key and the displayed value are set so the label text changes
            // right away.
            string tkey = friendInfo.IsBattle ? "Label_306" : "Label_62";
            btnChallenge.GetComponentInChildren<UILocalize>().key = tkey;
            btnChallenge.GetComponentInChildren<UILocalize>().value = Localization.Get(tkey);
            if (friendInfo.IsBattle)
            {
                labelState.text = GameConfig.Prop.GetText(14119);
                btnChallenge.GetComponent<UIButton>().normalSprite = "button_watch";
            }
            else
            {
                labelState.text = GameConfig.Prop.GetText(14117);
                btnChallenge.GetComponent<UIButton>().normalSprite = "button_challenge";
            }

            spriteFrame.enabled = false;
            btnChallenge.isEnabled = true;
        }
        else
        {
            labelState.text = GameConfig.Prop.GetText(14118);

            btnChallenge.isEnabled = false;
            spriteFrame.enabled = true;
        }

        UpdateNewMsgCount();
    }

    public override bool IsValid()
    {
        FriendInfo friendInfo = FriendInfoMgr.Instance.GetItemByPid(mPid);
        if (friendInfo == null)
        {
            return false;
        }

        return true;
    }

    public override void ProcInvalid()
    {
        mContainer.DestroyShortcut(this);
    }

    void OnClickButtonChallenge(GameObject go)
    {
        FriendInfo info = FriendInfoMgr.Instance.GetItemByPid(mPid);
        if (info == null) { return;}

        if (!info.IsOnline) { return;}
        
        if (info.IsBattle)
        {
            // A negative Fighting value shows a hint instead of offering to watch. Otherwise the
            // confirm dialog queries that battle.
            if(info.Fighting < 0)
            {
                HintContainer.Create(GameConfig.Prop.GetText(11784));
            }
            else
            {
                ConfirmBox.Create(GameConfig.Prop.GetText(11782), () => { Battle.Instance.QueryViewBattle(info.Fighting); });
            }
        }
        else
        {
            // A challenge is refused while the player is already in PvP matching or is signed in
            // with FameMgr. Only when neither holds is the server asked to start a friend match.
            if (MainContainer.pvpMatching)
            {
                HintContainer.Create(GameConfig.Prop.GetText(14123));
                return;
            }

            if (FameMgr.Instance.CheckIsSignIn(PlayerData.Pid))
            {
                HintContainer.Create(GameConfig.Prop.GetText(11606));
                return;
            }

            Server.Send(NetProtocol.Server.queryFriendMatch(mPid));
        }
    }

    void OnClickPortrait(GameObject go)
    {
        Server.Send(NetProtocol.Server.queryOtherInfo(mPid));
    }

    void DeleteFriend()
    {
        ConfirmBox.Create(GameConfig.Prop.GetText(14111, Name), OnDeleteFriend);
    }

    private void OnDeleteFriend()
    {
        Server.Send(NetProtocol.Server.delFriend(mPid));
    }
}

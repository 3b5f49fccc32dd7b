//using Config;
using UnityEngine;

public class FriendListContainer : MonoBehaviour
{
    private UIButton btnSearch;
    private UIButton btnAddLastOpponent;
    private UILabel labelLastOpponent;
    private UIShortcutContainerFriendList mShortcutContainer;

    /// <summary>
    /// Reports the panel as shown only when it sits exactly at its TweenPosition target, that is,
    /// once the slide-in tween has finished. Mid-tween it returns false.
    /// </summary>
    public bool IsShow()
    {
        TweenPosition tweenPosition = GetComponent<TweenPosition>();
        return transform.localPosition == tweenPosition.to;
    }

    void Awake()
    {
        mShortcutContainer = GetComponent<UIShortcutContainerFriendList>();

        btnSearch = transform.FindChild("AnchorCenter/Title/BtnSearch").GetComponent<UIButton>();
        btnAddLastOpponent = transform.FindChild("AnchorCenter/LastOpponent/BtnAdd").GetComponent<UIButton>();
        labelLastOpponent = transform.FindChild("AnchorCenter/LastOpponent/Name").GetComponent<UILabel>();

        // The add button starts hidden. UpdateLastOpponent decides whether to show it.
        btnAddLastOpponent.gameObject.SetActive(false);

        UIEventListener.Get(btnSearch.gameObject).onClick = OnClickButtonSearch;
        UIEventListener.Get(btnAddLastOpponent.gameObject).onClick = OnClickButtonAddLastOpponent;

        // Asks the server for the friend list each time this component awakes.
        Server.Send(NetProtocol.Server.loadFriend());
    }

    void OnClickButtonSearch(GameObject go)
    {
        string text = GameConfig.Prop.GetText(14101);
        InputBox.Create(text, SearchByNameOrId, null);
    }

    private void SearchByNameOrId(string text)
    {
        int pid = 0;
        // Any text that parses as an int, such as "1024", is sent as a pid with no name. Any other
        // text is sent as a name with pid 0.
        if (int.TryParse(text, out pid))            // search by pid
        {
            // use pid
            PlayerData.SendMakeFriendRequest(pid, null);
        }
        else
        {
            // use name
            PlayerData.SendMakeFriendRequest(0, text);
        }
    }

    void OnClickButtonAddLastOpponent(GameObject go)
    {
        FriendInfoMgr mgr = FriendInfoMgr.Instance;

        // Only the last opponent's name is known here, so the request goes out with pid 0, and
        // only after FriendInfoMgr.CheckAddFriend approves it.
        int pid = 0;
        string name = PlayerData.Opponent;

        if (mgr.CheckAddFriend(pid, name))
        {
            PlayerData.SendMakeFriendRequest(pid, name);
        }
    }

    public void UpdateView()
    {
        mShortcutContainer.UpdateView();
        UpdateLastOpponent();
    }

    public void UpdateLastOpponent()
    {
        string name = PlayerData.Opponent;
        labelLastOpponent.text = name;

        bool isHasBtn = false;
        // A non-empty opponent name that matches no friend shows the button. An empty name, or one
        // that already belongs to a friend, hides it.
        if (!string.IsNullOrEmpty(name) && (FriendInfoMgr.Instance.GetItemByName(name) == null))
        {
            // show add button
            isHasBtn = true;
        }

        btnAddLastOpponent.gameObject.SetActive(isHasBtn);
    }

    /// <summary>
    /// Builds one request row from the container's request prefab and hands it to the container.
    /// Unlike UpdateView, this adds a single row without rebuilding the list.
    /// </summary>
    public void AddRequest(int pid)
    {
        GameObject go = NGUITools.AddChild(gameObject, mShortcutContainer.PrefabRequest);
        UIShortcutFriendListRequest shortcut = NGUITools.AddMissingComponent<UIShortcutFriendListRequest>(go);
        shortcut.Init(pid);

        mShortcutContainer.PushShortcut(shortcut);
    }

    public void RemoveRequestByPid(int pid)
    {
        UIShortcutFriendListRequest shortcut = mShortcutContainer.GetRequestByPid(pid);
        if (shortcut != null)
        {
            mShortcutContainer.DestroyShortcut(shortcut);
        }
    }

    public void AddFriendInfo(int pid)
    {
        GameObject go = NGUITools.AddChild(gameObject, mShortcutContainer.PrefabInfo);
        UIShortcutFriendListInfo shortcut = NGUITools.AddMissingComponent<UIShortcutFriendListInfo>(go);
        shortcut.Init(pid);

        mShortcutContainer.PushShortcut(shortcut);

        // A new friend may be the last opponent, so the add button is re-evaluated.
        UpdateLastOpponent();
    }

    public void RemoveFriendInfoByPid(int pid)
    {
        UIShortcutFriendListInfo shortcut = mShortcutContainer.GetFriendInfoByPid(pid);
        if (shortcut != null)
        {
            mShortcutContainer.DestroyShortcut(shortcut);
        }

        UpdateLastOpponent();
    }

    public void OnClickShortcut(UIShortcutFriendListInfo shortcut)
    {
        // Opens the chat for the friend behind the clicked row.
        ChatInfo chatInfo = ChatInfoMgr.Instance.GetInfoByFriend(shortcut.Config);

        ChatContainer container = ChatContainer.Instance;
        container.UpdateView(chatInfo.Pid);
    }

    public void OnClickShortcut(UIShortcutFriendListRequest shortcut)
    {
        int pid = shortcut.Pid;
        string name = shortcut.Name;

        // Random.Range with int bounds excludes the upper bound, so the index stays inside
        // AddFriendWords.
        int index = Random.Range(0, GameConfig.DefineValue.AddFriendWords.Length);
        int textID = GameConfig.DefineValue.AddFriendWords[index];

        ConfirmFriendBox.Create(
            GameConfig.Prop.GetText(14120, name),
            GameConfig.Prop.GetText(textID),
            () => { AgreeRequest(pid); },
            () => { RefuseRequest(pid); },
            null,
            null);
    }

    /// <summary>
    /// Agreeing removes only the row; the request entry in FriendInfoMgr is not removed here. The
    /// agree message is sent only if CheckAddFriend allows it.
    /// </summary>
    private void AgreeRequest(int pid)
    {
        FriendInfoMgr friendInfoMgr = FriendInfoMgr.Instance;
        string name = friendInfoMgr.GetRequestNameByPid(pid);
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        RemoveRequestByPid(pid);

        if (friendInfoMgr.CheckAddFriend(pid, name))
        {
            Server.Send(NetProtocol.Server.ackInviteFriend(pid, (int)NetProtocol.FriendInvite.AGREE));
        }
    }

    private void RefuseRequest(int pid)
    {
        FriendInfoMgr friendInfoMgr = FriendInfoMgr.Instance;
        string name = friendInfoMgr.GetRequestNameByPid(pid);
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // Refusing clears both the stored request and its row before telling the server. It then
        // asks MainContainer, if present, to update its new-friend display.
        friendInfoMgr.RemoveRequestById(pid);
        RemoveRequestByPid(pid);

        Server.Send(NetProtocol.Server.ackInviteFriend(pid, (int)NetProtocol.FriendInvite.REFUSE));
        HintContainer.Create(GameConfig.Prop.GetText(14109, name));

        MainContainer main = GameObject.FindObjectOfType<MainContainer>();
        if (main != null)
        {
            main.UpdateNewFriend();
        }
    }
}

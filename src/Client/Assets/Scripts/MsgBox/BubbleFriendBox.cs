/*
 * Bubble box that answers a friend request from the current battle opponent. Both buttons hide the
 * box first, then look up a pending request for the opponent's pid and stop if it has no name.
 */
using UnityEngine;

public class BubbleFriendBox : BubbleBox 
{
    public static BubbleFriendBox Create()
    {
        UIRoot root = NGUIHelper.GetTopRoot();
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/MsgBox/Bubble_Friend_Box");
        GameObject obj = NGUITools.AddChild(root.gameObject, prefab);
        return obj.GetComponent<BubbleFriendBox>();
    }

    public void AgreeRequest()
    {
        this.Hide();

        int pid = Battle.Instance.oppInfo.Pid;
        FriendInfoMgr fm = FriendInfoMgr.Instance;
        string name = fm.GetRequestNameByPid(pid);
        if (string.IsNullOrEmpty(name))
            return;

        // Ack code 0 is sent only when CheckAddFriend accepts the add.
        if (fm.CheckAddFriend(pid, name))
        {
            Server.Send(NetProtocol.Server.ackInviteFriend(pid, 0));
        }
    }

    public void RefuseRequest()
    {
        this.Hide();

        int pId = Battle.Instance.oppInfo.Pid;
        FriendInfoMgr fm = FriendInfoMgr.Instance;
        string name = fm.GetRequestNameByPid(pId);
        if (string.IsNullOrEmpty(name))
            return;

        // Refusing removes the stored request, sends ack code 1 and shows hint 14109 with the
        // requester's name.
        fm.RemoveRequestById(pId);
        Server.Send(NetProtocol.Server.ackInviteFriend(pId, 1));
        HintContainer.Create(GameConfig.Prop.GetText(14109, name));
    }
}

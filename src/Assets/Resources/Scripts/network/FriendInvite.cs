namespace NetProtocol
{
    // Answer to a friend invitation (Server.ackInviteFriend).
    public enum FriendInvite
    {
        REFUSE = 0,
        AGREE = 1,
    }
}

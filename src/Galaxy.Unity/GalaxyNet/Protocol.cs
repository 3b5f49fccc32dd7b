// Protocol constants shared with the server.
public static class Protocol
{
    // MainContainer.pvpMatchingMode: the match a player waits for (as the screens set it).
    public const int PVPMatchModeRandom = 1;   // PVPMain: world match
    public const int PVPMatchModeFriend = 2;   // FriendChallengeContainer
    public const int PVPMatchModeGraded = 3;   // ContestMain: ranked match
    public const int PVPMatchModePrivate = 4;  // PrePareMatchPanel: league room, counts down

    // CountryMineMgr.CheckStateByCountry: 1 while the mine is being extracted.
    public const int MineStateExtracting = 1;
}

public static class ActivityProtocal
{
    // Activity ids of the activity table that the code asks for by name.
    public enum ActivityID
    {
        Particular_event = 12,   // the event shop: the Activity tab of the shop
    }
}

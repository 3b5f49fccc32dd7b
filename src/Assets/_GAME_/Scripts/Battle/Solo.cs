public static class Solo
{
    // First argument of Server.solo in place of a card set: the tutorial fight sends -1
    // (PlayerData.EnterFirstBattle), its easier retry after a loss LOW_HELP.
    public enum Grade
    {
        LOW_HELP = -2,
    }
}

public static class Currency
{
    // Money types as MoneyReward shows them.
    public enum Type
    {
        Coin = 0,
        SkillPoint = 7,
    }
}

// Money types as MoneyReward.GetMoneyType() gives them (an int, so constants, not an enum).
public static class MoneyType
{
    public const int Coin = 0;
    public const int MT_GOLD = 0;    // the coins staked in a battle (BattleGambleCoin)
    public const int Iron = 10;
}

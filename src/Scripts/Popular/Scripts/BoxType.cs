// Currency type given to ExpendBox (a money type, as MoneyReward shows it). The make-card
// change is paid in coins (GoodsMakeCardItem checks PlayerData.Coin).
public static class BoxType
{
    public const int DIAMOND = 0;
}

// Money types of contest and elite rewards, as MoneyReward shows them.
public enum PowerType
{
    COIN = 0,
    INGOT = 1,
    SOUL = 2,
    DIAMOND = 8,     // black diamond
    FRAGMENT = 11,
}

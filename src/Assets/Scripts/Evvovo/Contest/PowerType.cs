// Money types of contest and elite rewards, as MoneyReward shows them.
public enum PowerType
{
    COIN = 0,
    INGOT = 1,
    SOUL = 2,
    SKILLPOINT = 7,
    DIAMOND = 8,     // black diamond
    FRAGMENT = 11,
}

// Money types as MoneyReward.GetMoneyType() gives them (compared with that int, so constants).
public static class PropCost
{
	public const int COST_MONEY = 0;
	public const int COST_INGOT = 1;
	public const int COST_SOUL = 2;
	public const int COST_SKILL_POINT = 7;
	public const int COST_BLACK_DIAMOND = 8;
}

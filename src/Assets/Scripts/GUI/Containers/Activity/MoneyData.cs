public static class MoneyData
{
	// Money types as MoneyReward shows them.
	public enum Type
	{
		Coin = 0,
		Ingot = 1,
		Soul = 2,
		SkillPoint = 7,
		BlackDiamond = 8,
		Iron = 10,
		Fragment = 11,
	}
}

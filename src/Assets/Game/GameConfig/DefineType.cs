namespace GameConfig
{
	public static class DefineType
	{
		// Card colours (CardData.Args.Color, DefineValue.CardColor*): 1..8; E_CC_ALL counts them.
		public enum E_CardColor
		{
			E_CC_ALL = 9,
		}

		// Item colours (ItemData.Color, index of DefineValue.ColorNumber); 0 is no colour.
		public enum E_Color
		{
			E_COLOR_None = 0,
		}

		// A time against now (PropCron.CheckTime / CheckDay / CheckOpenByHours):
		// not yet (< 0), now (0), over (> 0).
		public enum E_Compare
		{
			FUTURE = -1,
			NOW = 0,
			HISORY = 1,
		}
	}
}

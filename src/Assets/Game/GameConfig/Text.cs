namespace GameConfig
{
	// Text ids (Prop.propText) named after their number.
	public static class Text
	{
		public const int TEXT_11508 = 11508;
		public const int TEXT_11514 = 11514;
		public const int TEXT_11703 = 11703;
		public const int TEXT_11704 = 11704;
		public const int TEXT_11705 = 11705;
		public const int TEXT_11709 = 11709;
		public const int TEXT_11713 = 11713;
	}
}

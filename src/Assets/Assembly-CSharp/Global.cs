// Holder of the game-wide modes.
public static class Global
{
	// MainContainer.pvpMatchingMode values.
	public static class PVP_MODE
	{
		public const int ROOM = 4;	// league room match (PrePareMatchPanel)
	}
}

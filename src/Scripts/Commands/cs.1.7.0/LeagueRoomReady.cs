/// <summary>
/// Plain data holder with two settable integer fields, cardsn and xcard.
/// </summary>
public class LeagueRoomReady
{
	public LeagueRoomReady()
  {
  }
  
  public int cardsn { get; set; }
  
  public int xcard { get; set; }
}

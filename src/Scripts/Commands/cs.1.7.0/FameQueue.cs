/// <summary>
/// A queue entry in a ranked player's detail, adding a fight argument and a place.
/// </summary>
public class FameQueue : FameBase
{
	public FameQueue()
    {
    }

    public FameQueueFight arg { get; set; }
    public int place { get; set; }

}

/// <summary>
/// Detail for one ranked player: its entry, challenge queue and fight records.
/// </summary>
public class FameMSG
{
	public FameMSG()
    {
    }
	
	public Fame anode { get; set; }
    public FameQueue[] queue { get; set; }
    public FameVideo[] fights { get; set; }
	
}

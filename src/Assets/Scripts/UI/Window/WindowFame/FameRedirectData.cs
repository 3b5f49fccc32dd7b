/// <summary>
/// Holds fame panel picks, such as card set and leader card, across scene loads.
/// </summary>
public class FameRedirectData
{
    public int fameId;
    public int requestMode;
    public int leaderCardId;
    public int cardSetId;
}

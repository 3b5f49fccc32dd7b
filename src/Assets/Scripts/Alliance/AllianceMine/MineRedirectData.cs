/// <summary>
/// Holds mine panel selections saved across a scene change for restoring.
/// </summary>
public class MineRedirectData
{

    public int country;
    //Extract
    public int mineMode;
    public int timeMode;
    public int leaderCardId;
    public int cardSetId;
}

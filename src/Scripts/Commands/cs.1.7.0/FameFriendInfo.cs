/// <summary>
/// A ranking entry that adds total and weekly points, a queue count and a FameQueueFight to
/// FameBase.
/// </summary>
public class Fame : FameBase
{
    public Fame()
    {
    }

    public int pointTotal { get; set; }	//总积分  {'type':'number','title':'总积分'},
    public int pointWeek { get; set; }	//本周积分 {'type':'number','title':'本周积分'},
    public int queueNum { get; set; }	//排队数 {'type':'number','title':'排队数'},
    public FameQueueFight arg { get; set; }
}

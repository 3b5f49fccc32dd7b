/// <summary>
/// Registration data for a queue entry: fee paid, pid, card team number and leader card.
/// </summary>
public class FameQueueFight
{
	public FameQueueFight()
    {
    }


    public int pay { get; set; }	//已付报名费（猫耳币）{'type':'number','title':'已付报名费（猫耳币）'},
    public int pid { get; set; }	//唯一id
    public int sn { get; set; }	//卡团序号
    public int xcard { get; set; }	//使用骑士团队长
}

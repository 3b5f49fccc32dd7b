/// <summary>
/// One fight record in a ranked player's detail, adding a record number, result and start time to
/// FameBase.
/// </summary>
public class FameVideo : FameBase
{
	public FameVideo()
    {
    }

    public int fsn { get; set; }//: {'type':'number','title':'影像序号'},
    public int win { get; set; }//{'type':'number','title':'1win，0fail'},
    public int tm { get; set; }//: {'type':'number','title':'战斗发起时间'}
}

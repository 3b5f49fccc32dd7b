/*
 * Holds one mine attack log entry from the server plus a client-side flag for whether its reward
 * was claimed. It also formats how long ago the attack happened.
 */
using GalaxyUtility;

public class CountryMineLogData
{	
	public int Sn { get; set; }
	public int Minsn { get; set; }
	public int Aid { get; set; }
	public int Country { get; set;}
	public int Mode { get; set; }
	public int Count { get; set; }
	public int Bid { get; set; }
	public string Bname { get; set; }
	public int TmAtk { get; set; }						//进攻时间
	public int Win { get; set; }
	public int TmReward { get; set; }					//领取时间
	private bool isGetReward;
	
	public string GetPassTiemString()
	{
		var realTime = string.Empty;
		// Uses only the largest nonzero unit among days, hours, minutes and seconds, so 1 day 5
		// hours reads as the day count with its label; with no positive unit the string is empty.
		var passTime = GApplication.ServerDateTime - TmAtk.TimeStampToDateTime();
		if (passTime.Days > 0)
		{
			realTime = string.Concat(passTime.Days, Localization.Get("Label_355"));
		}
		else if (passTime.Hours > 0)
		{
			realTime = string.Concat(passTime.Hours, Localization.Get("Label_353"));
		}
		else if (passTime.Minutes > 0)
		{
			realTime = string.Concat(passTime.Minutes, Localization.Get("Label_354"));
		}
		else if (passTime.Seconds > 0)
		{
			realTime = string.Concat(passTime.Seconds, Localization.Get("Label_356"));
		}
		
		return realTime;
	}
	
	public bool IsGetReward {
		get {
			return this.isGetReward;
		}
		set {
			this.isGetReward = value;
		}
	}
}

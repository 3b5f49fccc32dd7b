/// <summary>
/// One friend as parsed from JSON, with derived display values. PhotoPath falls back to portrait 1
/// when the lookup is null or its Photo is empty. ContestTitle reads the contest table for
/// ContestLevel. IsOnline means Online is above 0 and IsBattle means Fighting is non-zero.
/// ContestWinRate divides wins by count as floats and returns 0 for zero contests, so 3 wins in 4
/// gives 0.75.
/// </summary>
public class FriendInfo
{
	public FriendInfo()
    {
    }

	public int Pid { get; set; }
	
	public string Name { get; set; }
	
	public int ContestLevel { get; set; }
	
	public int Photo { get; set; }
	
	public int Online { get; set; }
	
	public int Fighting { get; set; }

  public int ContestCount { get; set; }

  public int ContestCountWin { get; set; }
  
  public int ContestPoint { get; set; }

  public string PhotoPath {
    get{
      string result = string.Empty;
      GameConfig.PortraitData data = GameConfig.Prop.propPortrait.Get(Photo);
      if (null != data){
        result = data.Photo;
      } 

      if (string.IsNullOrEmpty(result)) {
        result = GameConfig.Prop.propPortrait.Get(1).Photo;
      }
      return result;
    }
  }

  public string ContestTitle {
    get {
      return GameConfig.Prop.propContest.Get(ContestLevel).Title;
    }
  }

	public bool IsOnline{
		get{
			return Online > 0;
		}
	}
	
	public float ContestWinRate {
		get{
			if (ContestCount == 0) return 0;
			return (float)ContestCountWin / (float)ContestCount;
		}
	}

	public bool IsBattle {
		get { return Fighting != 0; }
	}
}

/// <summary>
/// Shared fields for a ranked player entry: name, portrait id, pid and online flag. PhotoPath looks
/// photo up in the portrait table and falls back to entry 1's Photo when the lookup is null or its
/// Photo is empty.
/// </summary>
public class FameBase
{
    public FameBase()
    {
    }

    public string name { get; set; }
    public int photo { get; set; }
    public int pid { get; set; }
    public int online { get; set; }
    public string PhotoPath {
		get{
			string result = string.Empty;
			GameConfig.PortraitData data = GameConfig.Prop.propPortrait.Get(photo);
			if (null != data){
				result = data.Photo;
			}	
			
			if (string.IsNullOrEmpty(result)) {
				result = GameConfig.Prop.propPortrait.Get(1).Photo;
			}
			return result;	
		}
	}
}

using UnityEngine;

/// <summary>
/// 弹幕数据项.
/// </summary>
public class BarrageItem
{
    public BarrageItem()
    {
    }
    #region //属性成员
    /// <summary>
    /// 弹幕内容.
    /// </summary>
    public string content{get;set;}
    /// <summary>
    /// 弹幕出现的时间.
    /// </summary>
    public int time{get;set;}
	/// <summary>
	/// 弹幕显示的颜色.
	/// </summary>
	public int color{get;set;}
	/// <summary>
	/// 弹幕的字体大小.
	/// </summary>
	public int size{get;set;}	
	/// <summary>
	/// 弹幕的字体是否加粗.
	/// </summary>
	public int bold{get;set;}	
    #endregion
    #region //外部接口
	/// <summary>
	/// 获取对应颜色的色值.
	/// </summary>
	public Color GetColor(){
		// Any color code other than 1 to 4, including negative ones, falls through to white, the
		// same as 0.
		Color c = Color.white;
		if (color == 0){
			c = Color.white;
		} else if (color == 1) {
			c = new Color(190.0f/255.0f,206.0f/255.0f,21.0f/255.0f);
		} else if (color == 2) {
			c = new Color(57.0f/255.0f,90.0f/255.0f,1.0f,1.0f);
		} else if (color == 3) {
			c = new Color(171.0f/255.0f,52.0f/255.0f,233.0f/255.0f,1.0f);
		} else if (color == 4) {
			c = new Color(233.0f/255.0f,160.0f/255.0f,32.0f/255.0f,1.0f);
		}
		return c;
	}
	/// <summary>
	/// 获取对应尺寸的大小.
	/// </summary>
	public int GetSize(){
		// Only size 0 gives the small 26; every other value gives 34, not just 1.
		if (size == 0){
			return 26;
		}
		return 34;
	}
	/// <summary>
	/// 是否加粗.
	/// </summary>
	public bool IsBold(){
		// Only exactly 1 means bold; any other nonzero value does not.
		return bold == 1;
	}

    #endregion

}

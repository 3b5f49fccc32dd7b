/*
 * Describes characters: each PortraitData names its art, sounds and noise texture, gives a UV
 * rectangle and a price in two currencies, and PropPortrait keeps the rows keyed by Id. Rows come
 * from JSON or from a Lua table.
 */
using LitJson;

/// <summary>
/// 人物信息配置
/// </summary>
namespace GameConfig
{
	/// <summary>
	/// Rectangle within the art texture; Width and Height may be negative, as the existing range
	/// notes allow.
	/// </summary>
	public class PortraitDataUVRect
	{
		public PortraitDataUVRect()
		{
		}
		
		//x起点[0-1]
		[CreateSetter] public float Left {get; set;}
		//y起点[0-1]
		[CreateSetter] public float Top {get; set;}
		//x宽度[-1~1]
		[CreateSetter] public float Width {get; set;}
		//y高度[-1~1]
		[CreateSetter] public float Height {get; set;}
		//翻转
		[CreateSetter] public int Flip {get; set;}
	}
	
	//人物价格属性
	public class PortraitPrice
	{
		public PortraitPrice()
		{
		}
		//消耗晶钻
		[CreateSetter] public int Coin {get; set;}
		//消耗点券
		[CreateSetter] public int Ingot {get; set;}
	}
	
	//人物基本数据类型
	public class PortraitData
	{
		public PortraitData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//对应随机头像
		[CreateSetter] public string Photo {get; set;}
		//对应立绘名字
		[CreateSetter] public string Art {get; set;}
		//噪音图
		[CreateSetter] public string NoiseTex {get; set;}
		//区域
		[CreateSetter] public PortraitDataUVRect UVRect {get; set;}
		//进场音效
		[CreateSetter] public string VoiceEnter {get; set;}
		//死亡音效
		[CreateSetter] public string VoiceDie {get; set;}
		//人物价格属性
		[CreateSetter] public PortraitPrice Price {get; set;}
		[CreateSetter] public string Name{get;set;}

	}
	
	public class PropPortrait: ConfigProp<PortraitData>
	{
		private const string name = "propPortrait";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			PortraitData[] list = JsonMapper.ToObject<PortraitData[]>(jsonText);
			foreach(PortraitData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Nested UVRect and Price objects are built as part of the row by GenerateNode.
			PortraitData node = GenerateNode(lua, typeof(PortraitData), true) as PortraitData;
			data[node.Id] = node;
		}
	}
}

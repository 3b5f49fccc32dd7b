/*
 * Describes the compose and decompose costs and yields for each rarity, stored by Id in PropRecast
 * from JSON or a Lua table.
 */
using LitJson;

/// <summary>
/// 人物重生配置
/// </summary>
namespace GameConfig
{
	//人物基本数据类型
	public class RecastData
	{
		public RecastData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//稀有度
		[CreateSetter] public int Rate { get; set; }
		//合成所需武魂
		[CreateSetter] public int Compose { get; set; }
		//分解所得武魂
		[CreateSetter] public int Decompose { get; set; }
		//合成所需晶钻
		[CreateSetter] public int ComposeCostCoin { get; set; }
		//分解所需晶钻
		[CreateSetter] public int DecomposeCostCoin { get; set; }
		//分解时直接分解为碎片的数量
		[CreateSetter] public int DecomposeToPiece { get; set; }
		//分解时补偿碎片的数量
		[CreateSetter] public int DecomposeForCompensate { get; set; }
	}
	
	public class PropRecast: ConfigProp<RecastData>
	{
		private const string name = "propRecast";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			RecastData[] list = JsonMapper.ToObject<RecastData[]>(jsonText);
			foreach(RecastData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Rows from Lua overwrite through the indexer, so the last row with a given Id is
			// kept.
			RecastData node = GenerateNode(lua, typeof(RecastData), true) as RecastData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes which cards are played in each round of a stage, stored by Id in PropPutCard from JSON
 * or a Lua table.
 */
using LitJson;

/// <summary>
/// 出牌数据
/// </summary>
namespace GameConfig
{
	//关卡基本数据类型
	public class PutCardData
	{
		public PutCardData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//对应关卡
		[CreateSetter] public int Stage { get; set; }
		
		//第几轮
		[CreateSetter] public int Round {get; set;}
		//第几轮投出哪些牌
		[CreateSetter] public int[] CardId {get; set;}
	}
	
	//关卡
	public class PropPutCard: ConfigProp<PutCardData>
	{
		
		private const string name = "propPutCard";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			PutCardData[] list = JsonMapper.ToObject<PutCardData[]>(jsonText);
			foreach(PutCardData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			PutCardData node = GenerateNode(lua, typeof(PutCardData), true) as PutCardData;
			data[node.Id] = node;
		}

	}
}

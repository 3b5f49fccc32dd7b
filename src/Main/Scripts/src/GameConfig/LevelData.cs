using LitJson;

/// <summary>
/// 玩家等级配置 (player level table)
/// </summary>
namespace GameConfig
{
	public class LevelData
	{
		public LevelData()
		{
		}
		//等级 (level)
		[CreateSetter] public int Id { get; set; }
		//该等级的经验 (experience of the level)
		[CreateSetter] public int Exp { get; set; }
		//该等级牌组的最大费用 (largest card set cost at the level)
		[CreateSetter] public int Cost { get; set; }
	}

	public class PropLevel: ConfigProp<LevelData>
	{
		private const string name = "propLevel";

		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			LevelData[] list = JsonMapper.ToObject<LevelData[]>(jsonText);
			foreach(LevelData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			LevelData node = GenerateNode(lua, typeof(LevelData), true) as LevelData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes the daily activity tabs (title, text and a reward value), stored by Id in PropRoutine
 * from JSON or a Lua table.
 */
using LitJson;

/// <summary>
/// 日常功能标签配置
/// </summary>
namespace GameConfig
{
	//日常活动类型
	public class RoutineData
	{
		public RoutineData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//标签
		[CreateSetter] public string Title {get; set;}
		//内容
		[CreateSetter] public string Description {get; set;}
		//奖励
		[CreateSetter] public int Reward {get; set;}
	}
	
	//日常活动
	public class PropRoutine: ConfigProp<RoutineData>
	{
		private const string name = "propRoutine";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			RoutineData[] list = JsonMapper.ToObject<RoutineData[]>(jsonText);
			foreach(RoutineData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			RoutineData node = GenerateNode(lua, typeof(RoutineData), true) as RoutineData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes random tasks: each TaskData has conditions (country, game mode, number of plays), a
 * reward in three currencies, a rate and its texts. PropTask keeps the rows keyed by Id, loaded
 * from JSON or a Lua table.
 */
using LitJson;

/// <summary>
/// 任务配置
/// </summary>
namespace GameConfig
{
	//随机条件
	public class TaskDataConds
	{
		public TaskDataConds()
		{
		}
		//国家
		[CreateSetter] public int Country { get; set; }
		//游戏模式
		[CreateSetter] public int Mode { get; set; }
		//需要玩几次
		[CreateSetter] public int Times {get; set;}
	}
	
	//随机奖励
	public class TaskDataReward
	{
		public TaskDataReward()
		{
		}
		//奖励晶钻
		[CreateSetter] public int Coin { get; set; }
		//军功
		[CreateSetter] public int SkillPoint { get; set; }
		//奖励楼兰币
		[CreateSetter] public int Ingot {get; set;}
	}
	
	//随机任务
	public class TaskData
	{
		public TaskData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//任务条件
		[CreateSetter] public TaskDataConds Conds { get; set; }
		//任务奖励
		[CreateSetter] public TaskDataReward Reward { get; set; }
		//任务几率
		[CreateSetter] public int Rate {get; set;}
		//任务名字
		[CreateSetter] public string Name {get; set;}
		//任务文本
		[CreateSetter] public string Comments {get; set;}
		//准备关卡地图
		[CreateSetter] public string Scenes {get; set;}
	}
	
	//随机任务
	public class PropTask: ConfigProp<TaskData>
	{
		private const string name = "propTask";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			TaskData[] list = JsonMapper.ToObject<TaskData[]>(jsonText);
			foreach(TaskData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Nested Conds and Reward objects are built as part of the row by GenerateNode.
			TaskData node = GenerateNode(lua, typeof(TaskData), true) as TaskData;
			data[node.Id] = node;
		}
	}
}

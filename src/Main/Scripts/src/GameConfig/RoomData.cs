/*
 * Describes rooms: each RaceData ties an entry stage and a stage range to a name, a scene and four
 * reward bundles, and PropRoom2 keeps the rows keyed by Id. Rows come from JSON or from a Lua
 * table.
 */
using System;
using LitJson;

/// <summary>
/// 房间变更
/// </summary>
namespace GameConfig
{
	//房间数据
	public class RaceData
	{
		public RaceData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//对应关卡
		[CreateSetter] public int Entry { get; set; }
		//关卡范围取值
		[CreateSetter] public int[] Range { get; set; }
		//房间名字
		[CreateSetter] public string Name { get; set; }
		//奖励
		[CreateSetter] public StageDataReward Reward0 { get; set; }
		//机会奖励
		[CreateSetter] public StageDataReward Reward1 { get; set; }	
		[CreateSetter] public StageDataReward Reward2 { get; set; }	
		[CreateSetter] public StageDataReward Reward3 { get; set; }	
		[CreateSetter] public string TexScene {get; set;}
		[CreateSetter] public string Field {get; set;}
	}
	
	//房间变更
	public class PropRoom2: ConfigProp<RaceData>
	{
		private const string name = "propRoom2";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			RaceData[] list = JsonMapper.ToObject<RaceData[]>(jsonText);
			foreach(RaceData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			RaceData node = GenerateNode(lua, typeof(RaceData), true) as RaceData;
			data[node.Id] = node;
		}
	}
}

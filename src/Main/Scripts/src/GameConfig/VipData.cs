/*
 * Describes VIP levels: the experience each one needs, its patrol multipliers, its free mine
 * refreshes and a reward bundle, kept in PropVip keyed by Id. Rows come from JSON or from a Lua
 * table.
 */
using LitJson;

/// <summary>
/// Vip信息配置
/// </summary>
namespace GameConfig
{
	public class VipDataReward
	{
		public VipDataReward()
		{
		}
		//奖励点券
		[CreateSetter] public int Ingot {get; set;}
		//奖励筹码
		[CreateSetter] public int ItemID {get; set;}
		//筹码数量
		[CreateSetter] public int ItemCount {get; set;}
		//掉落卡牌
		[CreateSetter] public int CardID {get; set;}
		//卡牌数量
		[CreateSetter] public int CardCount {get; set;}
	}
	
	//等级基本数据类型
	public class VipData
	{
		public VipData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//Vip等级
		[CreateSetter] public int Lv { get; set; }
		//vip对应经验点
		[CreateSetter] public int Exp { get; set; }
		//每天巡逻增加的经验系数
		[CreateSetter] public int ExpPD {get; set;}
		//单次巡逻增加的金币系数
		[CreateSetter] public int CoinPD {get; set;}
		//vip奖励
		[CreateSetter] public VipDataReward Reward {get; set;}
		//每个工程相关说明
		[CreateSetter] public string Comments {get; set;}
		//vip每日免费刷新数量
		[CreateSetter] public int FreeMineQueryNum{ get; set; }
	}
	
	//vip等级
	public class PropVip: ConfigProp<VipData>
	{
		private const string name = "propVip";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			VipData[] list = JsonMapper.ToObject<VipData[]>(jsonText);
			foreach(VipData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Rows from Lua overwrite through the indexer, so the last row with a given Id is
			// kept.
			VipData node = GenerateNode(lua, typeof(VipData), true) as VipData;
			data[node.Id] = node;
		}
	}
}

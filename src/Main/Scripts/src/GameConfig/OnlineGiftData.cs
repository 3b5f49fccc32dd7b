/*
 * Describes idle rewards: each OnlineGiftData pairs a RewardData bundle with a period length, and
 * PropOnlineGift keeps the rows keyed by Id from JSON or a Lua table.
 */
using LitJson;

/// <summary>
/// 自动挂机奖励
/// </summary>
namespace GameConfig
{
	//奖励内容
	public class RewardData
	{
		public RewardData()
		{
		}
		//晶钻
		[CreateSetter] public int Coin { get; set; }
		//点券
		[CreateSetter] public int Ingot { get; set; }
		//灵魂
		[CreateSetter] public int Soul { get; set; }
		//钢铁
		[CreateSetter] public int Iron { get; set; }
		//黑曜石碎片
		[CreateSetter] public int Fragment { get; set; }
	}

	//自动挂机奖励类型
	public class OnlineGiftData
	{
		public OnlineGiftData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//奖励
		[CreateSetter] public RewardData reward { get; set; }
		//挂机的时间周期，单位秒
		[CreateSetter] public int second { get; set; }
	}
	
	//自动挂机奖励
	public class PropOnlineGift: ConfigProp<OnlineGiftData>
	{
		private const string name = "propOnlineGift";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Unlike most config tables, this JSON load assigns through the indexer, so a repeated
			// Id replaces the earlier row instead of failing.
			OnlineGiftData[] list = JsonMapper.ToObject<OnlineGiftData[]>(jsonText);
			foreach(OnlineGiftData node in list)
			{
				data[node.Id] = node;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// The Lua path follows the same rule: the last row with a given Id wins.
			OnlineGiftData node = GenerateNode(lua, typeof(OnlineGiftData), true) as OnlineGiftData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes single-purchase recharge rewards, each a title plus a StageDataReward bundle, kept in
 * PropSingleRecharge keyed by Id.
 */
using LitJson;

/// <summary>
/// 单笔充值配置
/// </summary>
namespace GameConfig
{
	public class SingleRechargeData
	{
		public SingleRechargeData()
		{
		}
		//id
	    [CreateSetter] public int Id { get; set; }
		//标题名称
		[CreateSetter] public string Title {get; set;}
		//奖励
		[CreateSetter] public StageDataReward Reward { get; set; }

	}
	
	//启动界面配置
	public class PropSingleRecharge: ConfigProp<SingleRechargeData>
	{
		private const string name = "propSingleRecharge";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// This JSON load assigns through the indexer, so a repeated Id replaces the earlier
			// row instead of failing.
			SingleRechargeData[] list = JsonMapper.ToObject<SingleRechargeData[]>(jsonText);
			foreach(SingleRechargeData node in list)
			{
				data[node.Id] = node;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			SingleRechargeData node = GenerateNode(lua, typeof(SingleRechargeData), true) as SingleRechargeData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes the timed mineral entries and their speed-up costs, stored by Id in PropMineral. Rows
 * come from JSON or from a Lua table.
 */
using LitJson;

namespace GameConfig
{
	public class MineralDate
	{
		//id
		[CreateSetter] public int Id { get; set; }
		//类型名称
		[CreateSetter] public string Name { get; set; }
		//小时数
		[CreateSetter] public float Hour {get; set;}
		//兵种类型
		[CreateSetter] public int  Mode { get; set; }
		//用晶钻提速的花费
		[CreateSetter] public int  SpeedUpByCoin { get; set; }
		//考核力速度系数
		[CreateSetter] public float  SpeedUpByCoinRate { get; set; }
		//楼兰币提速的花费
		[CreateSetter] public int  SpeedUpByIngot { get; set; }
		//点券速度系数
		[CreateSetter] public float  SpeedUpByIngotRate { get; set; }
		[CreateSetter] public int  OperatorOfSpeed1 { get; set; }
		[CreateSetter] public int  OperatorOfSpeed2 { get; set; }
	}
	
	public class PropMineral: ConfigProp<MineralDate>
	{
		private const string name = "propMineral";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add is used here, so two JSON rows with the same Id stop the load.
			MineralDate[] list = JsonMapper.ToObject<MineralDate[]>(jsonText);
			foreach(MineralDate node in list)
			{
				data.Add(node.Id, node);
			}
		}
		
		protected override void AddItem(SLua.LuaState lua)
		{
			// The Lua path overwrites through the indexer, so the last row with a given Id is the
			// one kept.
			MineralDate node= GenerateNode(lua, typeof(MineralDate), true) as MineralDate;
			data[node.Id] = node;
		}
	}
}

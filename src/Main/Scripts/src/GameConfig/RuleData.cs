/*
 * Describes the entries of the rules screen, each with a type code and an optional picture placed
 * left or right, kept in PropRule keyed by Id from JSON or a Lua table.
 */
using System;
using LitJson;

/// <summary>
/// 规则说明配置
/// </summary>
namespace GameConfig
{
	public class RuleDataPicture
	{
		public RuleDataPicture()
		{
		}
		//图片路径
		[CreateSetter] public string Path {get; set;}
		//当前图片所在的位置0左边1右边
		[CreateSetter] public int Pos {get; set;}
	}
	
	//启动界面配置
	public class RuleData
	{
		public RuleData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//类型0标题说明1规则图2统计3奖励说明
		[CreateSetter] public int Type {get; set;}
		//标题名称
		[CreateSetter] public string Title {get; set;}
		//相关说明
		[CreateSetter] public string Comment {get; set;}
		//相关图片属性
		[CreateSetter] public RuleDataPicture Picture {get; set;}
	}
	
	//启动界面配置
	public class PropRule: ConfigProp<RuleData>
	{
		private const string name = "propRule";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			RuleData[] list = JsonMapper.ToObject<RuleData[]>(jsonText);
			foreach(RuleData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Rows from Lua overwrite through the indexer, so the last row with a given Id is
			// kept.
			RuleData node = GenerateNode(lua, typeof(RuleData), true) as RuleData;
			data[node.Id] = node;
		}
	}
}

/*
 * Describes text lines, each with a type, a message and an optional voice clip, stored by Id in
 * PropText from JSON or a Lua table.
 */
using System;
using LitJson;

/// <summary>
/// 启动界面配置
/// </summary>
namespace GameConfig
{
	//启动界面基本数据类型
	public class TextData
	{
		public TextData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//类型形象
		[CreateSetter] public int Type {get; set;}
		//文本
		[CreateSetter] public string Msg {get; set;}
		//音频
		[CreateSetter] public string Voice {get; set;}
	}
	
	//启动界面配置
	public class PropText: ConfigProp<TextData>
	{
		private const string name = "propText";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			TextData[] list = JsonMapper.ToObject<TextData[]>(jsonText);
			foreach(TextData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			TextData node = GenerateNode(lua, typeof(TextData), true) as TextData;
			data[node.Id] = node;
		}
	}
}

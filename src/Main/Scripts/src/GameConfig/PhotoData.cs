/*
 * Describes the avatars a player can unlock and keeps them in PropPhoto keyed by Id, from JSON or
 * a Lua table.
 */
using System;
using LitJson;

/// <summary>
/// 随机头像信息配置
/// </summary>
namespace GameConfig
{
	//随机头像基本数据类型
	public class PhotoData
	{
		public PhotoData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//头像
		[CreateSetter] public int Art {get; set;}
		//类型	0：闯关奖励.1：登录奖励.2：活动
		[CreateSetter] public int Type {get; set;}
		//提示文字
		[CreateSetter] public int Msg {get; set;}
		//关卡ID
		[CreateSetter] public int StageID {get; set;}
		//成就ID
		[CreateSetter] public int AchievementID {get; set;}
	}
	
	//随机头像信息
	public class PropPhoto: ConfigProp<PhotoData>
	{
		private const string name = "propPhoto";
		
		public override string GetName()
		{
			return name;
		}
		
		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			PhotoData[] list = JsonMapper.ToObject<PhotoData[]>(jsonText);
			foreach(PhotoData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			PhotoData node = GenerateNode(lua, typeof(PhotoData), true) as PhotoData;
			data[node.Id] = node;
		}
	}
}

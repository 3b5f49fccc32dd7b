using System;
using System.Reflection;
using SLua;
using LuaInterface;

/// <summary>
/// 字符串表: the game's fixed word lists (Prop.stringTable), loaded by Prop.ParseProp from the
/// Data table's "stringTable" entry, one Lua array per property (first letter lower case:
/// cardTitleName = {...}). Not a row table, so not counted in Prop.JobCount.
/// </summary>
namespace GameConfig
{
	public class StringTable
	{
		private const string name = "stringTable";

		public StringTable()
		{
		}

		//称号名 (card titles, by CardData.Args.Title)
		public string[] CardTitleName { get; set; }
		//兵种名 (support names, by CardData.Args.Support)
		public string[] SupportName { get; set; }
		//成就类型标题 (achievement type titles)
		public string[] AchievementTypeTitle { get; set; }
		//兵种模式名 (army mode names, by CardData.Args.Mode)
		public string[] ArmyModeName { get; set; }
		//卡牌筛选标题 (card book filter titles)
		public string[] CardFilterTitle { get; set; }
		//卡牌筛选子标题 (sub titles per filter)
		public string[][] CardFilterSubTitles { get; set; }
		//中文符号 (punctuation)
		public string[] ChineseSymbol { get; set; }
		//技能阶段名 (skill stage names)
		public string[] CardSkillStageName { get; set; }
		//时间用字 (words of cron times)
		public string[] ChineseTime { get; set; }
		//中文数字 (numbers 0..10)
		public string[] ChineseNumber { get; set; }
		//国家名 (country names)
		public string[] CountryName { get; set; }

		// The Data table is on the top of the stack.
		public void Load(LuaState lua)
		{
			IntPtr L = lua.L;
			LuaDLL.lua_getfield(L, -1, name);
			if(!LuaDLL.lua_istable(L, -1))
			{
				throw new Exception(string.Format("prop {0} not found!", name));
			}
			foreach(PropertyInfo pi in GetType().GetProperties())
			{
				string field = pi.Name.Substring(0, 1).ToLower() + pi.Name.Substring(1);
				LuaDLL.lua_getfield(L, -1, field);
				if(LuaDLL.lua_istable(L, -1))
				{
					pi.SetValue(this, ReadArray(L, pi.PropertyType.GetElementType()), null);
				}
				LuaDLL.lua_pop(L, 1);
			}
			LuaDLL.lua_pop(L, 1);
		}

		// The Lua array on the top of the stack, as string[] or string[][].
		static Array ReadArray(IntPtr L, Type type)
		{
			int count = 0;
			while(true)
			{
				LuaDLL.lua_rawgeti(L, -1, count + 1);
				bool nil = LuaDLL.lua_isnil(L, -1);
				LuaDLL.lua_pop(L, 1);
				if(nil)
				{
					break;
				}
				++count;
			}
			Array arr = Array.CreateInstance(type, count);
			for(int i = 0; i < count; ++i)
			{
				LuaDLL.lua_rawgeti(L, -1, i + 1);
				if(type.IsArray)
				{
					arr.SetValue(LuaDLL.lua_istable(L, -1) ? ReadArray(L, type.GetElementType()) : null, i);
				}
				else
				{
					arr.SetValue(LuaDLL.lua_tostring(L, -1), i);
				}
				LuaDLL.lua_pop(L, 1);
			}
			return arr;
		}
	}
}

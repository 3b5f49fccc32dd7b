/*
 * Describes skills and the pieces they may use: conditions, per-stage effects and the slots hidden
 * while a skill is in use. PropSkill keeps SkillData rows keyed by Id, loaded from JSON or a Lua
 * table.
 */
using LitJson;

/// <summary>
/// 技能配置
/// </summary>
namespace GameConfig
{
	//技能条件
	public class SkillDataEffectCond
	{
		/// <summary>
		/// condA and condB are plain public fields rather than [CreateSetter] properties like the
		/// other types here.
		/// </summary>
		public uint[] condA;
		public uint[] condB;
	}
	
	//技能检查
	public class SkillDataEffects
	{
		public SkillDataEffects()
		{
		}
		//对应第某个关卡有效
		[CreateSetter] public int Stage { get; set; }
		//对谁
		[CreateSetter] public int Target { get; set; }
		//效果
		[CreateSetter] public int Effect { get; set; }
		//效果对应的值
		[CreateSetter] public int Value { get; set; }
	}
	
	//技能数据
	public class SkillData
	{
		public SkillData()
		{
		}
		//id
		[CreateSetter] public int Id { get; set; }
		//独有技能指定对象
		[CreateSetter] public int Solo {get; set;}
		//模式
		[CreateSetter] public int Mode {get; set;}
		//文字说明
		[CreateSetter] public string Comment {get; set;}
		//条件限定
		[CreateSetter] public int[] Cond {get; set;}
		//技能使用的时候隐藏哪些栏位
		[CreateSetter] public int[] SlotHide {get; set;}
		//优化的技能名称
		[CreateSetter] public string SkillName {get; set;}
	}
	
	//技能配置
	public class PropSkill: ConfigProp<SkillData>
	{
		private const string name = "propSkill";
		
		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			// Add rejects a repeated Id in the JSON, while AddItem replaces an earlier row with
			// the same Id.
			SkillData[] list = JsonMapper.ToObject<SkillData[]>(jsonText);
			foreach(SkillData node in list)
			{
				data.Add(node.Id, node);
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// Rows from Lua overwrite through the indexer, so the last row with a given Id is
			// kept.
			SkillData node = GenerateNode(lua, typeof(SkillData), true) as SkillData;
			data[node.Id] = node;
		}
	}
}

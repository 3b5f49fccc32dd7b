/*
 * Holds achievement configuration records and the table that stores them by Id. Each
 * AchievementData nests a Cond block, a Finish block and a StageDataReward. PropAchievement fills
 * its inherited hashtable in one of two ways: Load parses a JSON array with LitJson, and AddItem
 * builds one record at a time from the Lua state. Both paths key records by Id, so a later record
 * with the same Id replaces an earlier one.
 */
namespace GameConfig
{
    public class AchievementDataCond
    {
        public int Parent { get; set;}
        public int Level { get; set; }
        public int Stage { get; set; }
        public int VipLevel { get; set; }
        public int Hide { get; set; }

    }

    public class AchievementDataFinish
    {
        public int Level { get; set;}
        public int Stage { get; set; }
        public int VipLevel { get; set; }
        public int ContestLevel { get; set; }
        public int ContestWin { get; set; }
        public int Coin { get; set; }
        public int Ingot { get; set; }
        public int Soul { get; set; }
        public int Num { get; set; }
        public int[] Args { get; set; }
    }

    public class AchievementData
    {
        public int Id { get; set; }
        public int BootcampStep { get; set; }
        public int Ignore { get; set; } //跳过编号
        public string Title { get; set; }
        public string ClassName { get; set; }
        public string Description { get; set; }
        public int Root { get; set; }
        public int Index { get; set; }
        public int Type { get; set; }
        public string Subtypetitle { get; set; }
        public int Submark { get; set; }
        public string Sumdescription { get; set; }
        public AchievementDataCond Cond { get; set; }
        public AchievementDataFinish Finish { get; set; }
        public StageDataReward Reward { get; set; }
    }

    public class PropAchievement : ConfigProp<AchievementData>
    {
        private const string name = "propAchievement";
        public PropAchievement(){}

		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			AchievementData[] dataArray = LitJson.JsonMapper.ToObject<AchievementData[]>(jsonText);
			foreach(AchievementData config in dataArray)
			{
				// The table is not cleared first. Ids that are not in this text keep their old
				// records, so calling Load twice merges the two sets.
				data[config.Id] = config;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			// GenerateNode is asked for an AchievementData and the result is cast back. Whatever
			// Id the record carries becomes its key, including 0.
			AchievementData dataAchievement = (AchievementData)GenerateNode(lua, typeof(AchievementData), true);
			data[dataAchievement.Id] = dataAchievement;
		}
    }
}

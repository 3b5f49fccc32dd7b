/*
 * Defines activity configuration records and PropActivity, the table that holds them keyed by Id.
 * Records arrive either as a JSON array parsed by LitJson in Load, or one at a time from Lua
 * through AddItem. Both paths write into the hashtable inherited from ConfigProp, where the last
 * record seen for an Id wins.
 */
namespace GameConfig
{
    public class ActivityData
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string TimeDesc { get; set; }
        public string ClassName { get; set; }
        public string Comment { get; set; }
        public int Static { get; set; }
        public string RuleDesc { get; set; }
        public int[] DelAche { get; set; }
        public int StartTm { get; set; }
        public int StopTm { get; set; }
        public int StartId { get; set; }
        public int OverId { get; set; }
        public string Art { get; set; }
        public PortraitDataUVRect UVRect { get;set; }
        public int Index { get; set; }
        public int Show { get; set; }
    }

    public class PropActivity : ConfigProp<ActivityData>
    {
        private const string name = "propActivity";

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            ActivityData[] dataArray = LitJson.JsonMapper.ToObject<ActivityData[]>(jsonText);
            foreach(ActivityData config in dataArray)
            {
                // Load does not clear the table first, so ids absent from this text keep their
                // earlier records.
                data[config.Id] = config;
            }
        }

        protected override void AddItem(SLua.LuaState lua)
        {
            ActivityData dataActivity = (ActivityData)GenerateNode(lua, typeof(ActivityData), true);
            data[dataActivity.Id] = dataActivity;
        }
    }
}

/*
 * Describes bootcamp records and the table that holds them by Id. A BootcampData groups a Cond
 * block of integer thresholds with Notify and Block blocks, and each of those two pairs a message
 * id and dialog ids with arrays of names. PropBootcamp only stores these records and never reads
 * their fields. Records come from a JSON array in Load or from Lua through AddItem, and a repeated
 * Id replaces the earlier record.
 */
namespace GameConfig
{
    public class BootcampDataBlock
    {
        public int Msg { get; set; }
        public int[] Dialog { get; set; }
        public string[] Disable { get; set; }
        public string[] Invisible { get; set; }
    }

    public class BootcampDataNotify
    {
        public int Msg { get; set; }
        public int[] Dialog { get; set; }
        public string[] Enable { get; set; }
        public string[] Visible { get; set; }
    }

    public class BootcampDataCond
    {
        public int Stage { get; set; }
        public int VipLevel { get; set; }
        public int ContestLevel { get; set; }
        public int Level { get; set; }
    }

    public class BootcampData
    {
        public int Id { get; set; }
        public string Desc { get; set; }
        public int Value { get; set; }
        public string ClassName { get; set; }
        public BootcampDataCond Cond { get; set; }
        public BootcampDataNotify Notify { get; set; }
        public BootcampDataBlock Block { get; set; }
    }

    public class PropBootcamp : ConfigProp<BootcampData>
    {
        private const string name = "propBootcamp";
        public PropBootcamp(){}

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            BootcampData[] dataArray = LitJson.JsonMapper.ToObject<BootcampData[]>(jsonText);
            foreach(BootcampData config in dataArray)
            {
                // Entries already in the table stay unless this text carries the same Id.
                data[config.Id] = config;
            }
        }

        protected override void AddItem(SLua.LuaState lua)
        {
            BootcampData dataBootcamp = (BootcampData)GenerateNode(lua, typeof(BootcampData), true);
            data[dataBootcamp.Id] = dataBootcamp;
        }
    }
}

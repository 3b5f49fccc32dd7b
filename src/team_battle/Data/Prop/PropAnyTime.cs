/*
 * Defines AnyTimeData, a flat record of integer settings, and PropAnyTime, which stores such
 * records by Id. Load deserializes a JSON array with LitJson, and AddItem builds a single record
 * from the Lua state. Either way the record lands in the inherited hashtable, and Get returns the
 * default value for an Id that was never stored.
 */
namespace GameConfig
{
    public class AnyTimeData
    {
        public int Id { get; set; }
        public int Time { get; set; }
        public int GeniusCostIngot { get; set; }
        public int CardSetCostIngot { get; set; }
        public int FrameCostIngot { get; set; }
        public int TaskCostIngot { get; set; }
        public int SwapCardCoin { get; set; }
        public int DrillCostIngot { get; set; }
        public int RefreshGoodsX { get; set; }
        public int BuyMakeCardPoint { get; set; }
        public int BuyElitePoint { get; set; }
        public int BuyEliteNum { get; set; }
        public int UpgradeSkillEquip { get; set; }
        public int UpgradeSkillTips { get; set; }
        public int BuyMinePower { get; set; }
        public int ContestLvProtect { get; set; }
    }

    public class PropAnyTime : ConfigProp<AnyTimeData>
    {
        private const string name = "propAnyTime";

        public PropAnyTime()
        {
        }

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            AnyTimeData[] dataArray = LitJson.JsonMapper.ToObject<AnyTimeData[]>(jsonText);
            foreach(AnyTimeData config in dataArray)
            {
                // A duplicate Id in the array is not rejected; the later element silently
                // overwrites the earlier one.
                data[config.Id] = config;
            }
        }

        protected override void AddItem(SLua.LuaState lua)
        {
            AnyTimeData dataAnyTime = (AnyTimeData)GenerateNode(lua, typeof(AnyTimeData), true);
            data[dataAnyTime.Id] = dataAnyTime;
        }
    }
}

/*
 * Defines BoxData records, each with an Id, a Rate and a reward of coin, ingot and item amounts,
 * and PropBox, which stores them by Id from a JSON array or from Lua.
 */
namespace GameConfig
{
    public class BoxDataReward
    {
        public int Coin { get; set; }
        public int Ingot { get; set; }
        public int ItemID { get; set; }
        public int ItemCount { get; set; }
    }

    public class BoxData
    {
        public int Id { get; set; }
        public int Rate { get; set; }
        public BoxDataReward Reward { get; set; }
    }

    public class PropBox : ConfigProp<BoxData>
    {
        private const string name = "propBox";
        public PropBox() { }

		public override string GetName()
		{
			return name;
		}

		public override void Load(string jsonText)
		{
			BoxData[] dataArray = LitJson.JsonMapper.ToObject<BoxData[]>(jsonText);
			foreach(BoxData config in dataArray)
			{
				// A repeated Id overwrites the earlier box.
				data[config.Id] = config;
			}
		}

		protected override void AddItem(SLua.LuaState lua)
		{
			BoxData dataBox = (BoxData)GenerateNode(lua, typeof(BoxData), true);
			data[dataBox.Id] = dataBox;
		}
    }
}

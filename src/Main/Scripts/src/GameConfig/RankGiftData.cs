/*
 * Holds ranking reward tiers in two parallel tables, PropRankGift and PropRankGiftNew, each keyed
 * by Id and loaded from JSON or from a Lua table. RankGiftDataNew and RankGiftDataRewardNew repeat
 * the fields of RankGiftData and RankGiftDataReward one for one. They are separate types with no
 * shared base, so code written against one pair cannot take the other, and a field added to one
 * pair must be added to the other by hand to keep them alike.
 */
using LitJson;

/// <summary>
/// 自动挂机奖励
/// </summary>
namespace GameConfig
{
    //奖励
    public class RankGiftDataReward
    {
        public RankGiftDataReward()
        {
        }

        //头像
        [CreateSetter]
        public int Photo { get; set; }

        //奖励卡牌ID
        [CreateSetter]
        public int CardID { get; set; }

        //奖励卡牌数量
        [CreateSetter]
        public int CardCount { get; set; }

        //奖励道具ID
        [CreateSetter]
        public int ItemID { get; set; }

        //道具数量
        [CreateSetter]
        public int ItemCount { get; set; }

        //晶钻
        [CreateSetter]
        public int Coin { get; set; }

        //点券
        [CreateSetter]
        public int Ingot { get; set; }

        //军功
        [CreateSetter]
        public int SkillPoint { get; set; }
		
        //黑钻
        [CreateSetter]
        public int BlackDiamond { get; set; }
    }

    //自动挂机奖励类型
    public class RankGiftData
    {
        public RankGiftData()
        {
        }

        //id
        [CreateSetter]
        public int Id { get; set; }

        [CreateSetter]
        public int[] Rank { get; set; }

        //奖励
        [CreateSetter]
        public RankGiftDataReward Reward { get; set; }
    }

    //自动挂机奖励
    public class PropRankGift : ConfigProp<RankGiftData>
    {
        private const string name = "propRankGift";

        public override string GetName()
        {
            return name;
        }

		public override void Load(string jsonText)
		{
			// The JSON load assigns through the indexer, so a repeated Id replaces the earlier row
			// instead of failing; the last row with that Id is kept.
			RankGiftData[] list = JsonMapper.ToObject<RankGiftData[]>(jsonText);
			foreach(RankGiftData node in list)
			{
				data[node.Id] = node;
			}
		}

        protected override void AddItem(SLua.LuaState lua)
        {
            // Lua rows follow the same rule: the last row with a given Id wins.
            RankGiftData node = GenerateNode(lua, typeof (RankGiftData), true) as RankGiftData;
            data[node.Id] = node;
        }
    }

    //奖励
    public class RankGiftDataRewardNew
    {
        public RankGiftDataRewardNew()
        {
        }

        //头像
        [CreateSetter]
        public int Photo { get; set; }

        //奖励卡牌ID
        [CreateSetter]
        public int CardID { get; set; }

        //奖励卡牌数量
        [CreateSetter]
        public int CardCount { get; set; }

        //奖励道具ID
        [CreateSetter]
        public int ItemID { get; set; }

        //道具数量
        [CreateSetter]
        public int ItemCount { get; set; }

        //晶钻
        [CreateSetter]
        public int Coin { get; set; }

        //点券
        [CreateSetter]
        public int Ingot { get; set; }

        //军功
        [CreateSetter]
        public int SkillPoint { get; set; }
		
        //黑钻
        [CreateSetter]
        public int BlackDiamond { get; set; }
    }

    //自动挂机奖励类型
    public class RankGiftDataNew
    {
        public RankGiftDataNew()
        {
        }

        //id
        [CreateSetter]
        public int Id { get; set; }

        [CreateSetter]
        public int[] Rank { get; set; }

        //奖励
        [CreateSetter]
        public RankGiftDataRewardNew Reward { get; set; }
    }

    //自动挂机奖励
    public class PropRankGiftNew : ConfigProp<RankGiftDataNew>
    {
        /// <summary>
        /// GetName returns this value, so the two tables are told apart by name even though their
        /// row shapes match.
        /// </summary>
        private const string name = "propRankGiftNew";

        public override string GetName()
        {
            return name;
        }

		public override void Load(string jsonText)
		{
			// As in PropRankGift, the indexer makes the last row with a repeated Id win.
			RankGiftDataNew[] list = JsonMapper.ToObject<RankGiftDataNew[]>(jsonText);
			foreach(RankGiftDataNew node in list)
			{
				data[node.Id] = node;
			}
		}

        protected override void AddItem(SLua.LuaState lua)
        {
            // GenerateNode is given RankGiftDataNew here; handing it the other row type would put
            // rows of the wrong shape into this table.
            RankGiftDataNew node = GenerateNode(lua, typeof (RankGiftDataNew), true) as RankGiftDataNew;
            data[node.Id] = node;
        }
    }
}

/*
 * Describes a contest row: level and experience values, a nested reward of item, card and currency
 * amounts, two int arrays of fail tips, and a tactics block that reuses StageDataTactics. Rows are
 * loaded into a table keyed by Id. The JSON path rejects repeated ids, while the Lua path lets the
 * last row with an id win.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class ContestData
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Art { get; set; }
        public int LevelUp { get; set; }
        public int LockCost { get; set; }
        public int WinExp { get; set; }
        public int LoseExp { get; set; }
        public ContestDataReward Reward { get; set; }
        public int[] FailTip { get; set; }
        public int[] FailTip2 { get; set; }
        public StageDataTactics Tactics { get; set; }
    }
    public class ContestDataReward
    {
        public int ItemID { get; set; }
        public int ItemCount { get; set; }
        public int CardID { get; set; }
        public int CardCount { get; set; }
        public int Coin { get; set; }
        public int Ingot { get; set; }
        public int BlackDiamond { get; set; }
    }

    public class PropContest : ConfigProp<ContestData>
    {
        private const string name = "propContest";
        public override string GetName()
        {
            return name;
        }
        public override void Load(string jsonText)
        {
            ContestData[] values = JsonMapper.ToObject<ContestData[]>(jsonText);
            foreach (ContestData item in values)
            {
                // Add throws an ArgumentException when two JSON rows share an Id; rows before the
                // duplicate stay stored.
                data.Add(item.Id, item);
            }
        }
        protected override void AddItem(LuaState lua)
        {
            ContestData contestData = (ContestData)GenerateNode(lua, typeof(ContestData), true);
            // Overwrites any row already stored under this Id.
            data[contestData.Id] = contestData;
        }
    }
}

/*
 * Defines a lottery row, an id and a day, and loads the rows keyed by Id. A repeated Id throws
 * when read from JSON and overwrites when added through Lua.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class LotteryData
    {
        public int Id { get; set; }
        public int Day { get; set; }
    }

    public class PropLottery : ConfigProp<LotteryData>
    {
        private const string name = "propLottery";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            LotteryData[] values = JsonMapper.ToObject<LotteryData[]>(jsonText);
            foreach (LotteryData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            LotteryData lotteryData = (LotteryData)GenerateNode(lua, typeof(LotteryData), true);
            data[lotteryData.Id] = lotteryData;
        }
    }
}

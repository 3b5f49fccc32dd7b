/*
 * Defines a gift row (type, title and a reward) and loads the rows keyed by Id; the JSON path
 * throws on a repeated Id, while the Lua path overwrites.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class GiftData
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Reuses StageDataReward, so gift rewards share the stage reward shape.
        /// </summary>
        public StageDataReward Reward { get; set; }
    }

    public class PropGift : ConfigProp<GiftData>
    {

        private const string name = "propGift";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            GiftData[] values = JsonMapper.ToObject<GiftData[]>(jsonText);
            foreach (GiftData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            GiftData giftData = (GiftData)GenerateNode(lua, typeof(GiftData), true);
            data[giftData.Id] = giftData;
        }
    }


}

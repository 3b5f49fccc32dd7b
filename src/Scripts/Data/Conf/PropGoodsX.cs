/*
 * Defines a goods row with one item entry and one card entry, reusing GoodsDataGoods, plus coin
 * and ingot prices, a rate and a discount. Rows are loaded keyed by Id; the JSON path throws on a
 * repeated Id and the Lua path keeps the last row.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class GoodsDataX
    {
        public int Id { get; set; }
        public GoodsDataGoods Item { get; set; }
        public GoodsDataGoods Card { get; set; }
        public int Coin { get; set; }
        public int Ingot { get; set; }
        public int Rate { get; set; }
        public int Discount { get; set; }
    }

    public class PropGoodsX : ConfigProp<GoodsDataX>
    {
        private const string name = "propGoodsX";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            GoodsDataX[] values = JsonMapper.ToObject<GoodsDataX[]>(jsonText);
            foreach (GoodsDataX item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            GoodsDataX goodsData = (GoodsDataX)GenerateNode(lua, typeof(GoodsDataX), true);
            data[goodsData.Id] = goodsData;
        }
    }
}

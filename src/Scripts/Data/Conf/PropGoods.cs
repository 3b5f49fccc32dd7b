/*
 * Defines a goods row holding an array of goods entries (id and number), coin and ingot prices and
 * a discount, and loads the rows keyed by Id. hasPresent checks whether the second entry carries a
 * present.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class GoodsDataGoods
    {
        public int Id { get; set; }
        public int Num { get; set; }
    }
    public class GoodsData
    {
        public int Id { get; set; }
        public GoodsDataGoods[] Goods { get; set; }
        public int Coin { get; set; }
        public int Ingot { get; set; }
        public int Discount { get; set; }

        /// <summary>
        /// Reads the second entry, so Goods must hold at least two entries; an Id above zero there
        /// counts as a present.
        /// </summary>
        public bool hasPresent()
        {
            return Goods[1].Id > 0;
        }
    }

    public class PropGoods : ConfigProp<GoodsData>
    {
        private const string name = "propGoods";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            GoodsData[] values = JsonMapper.ToObject<GoodsData[]>(jsonText);
            foreach (GoodsData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            GoodsData goodsData = (GoodsData)GenerateNode(lua, typeof(GoodsData), true);
            data[goodsData.Id] = goodsData;
        }
    }
}

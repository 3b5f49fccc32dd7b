/*
 * Loads the same GoodsData rows as PropGoods under the separate table name "propGoodsNew", keyed
 * by Id. In the JSON path a repeated id throws; in the Lua path it overwrites.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class PropGoodsNew : ConfigProp<GoodsData>
    {
        private const string name = "propGoodsNew";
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

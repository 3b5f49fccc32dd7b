/*
 * Describes a goods-rank row, holding one card entry (id and number) and a black-diamond amount,
 * and loads the rows keyed by Id. Both loaders assign through the indexer, so a repeated Id keeps
 * the last row.
 */
using LitJson;
using GameConfig;
using SLua;
using UnityEngine;

namespace GameConfig
{
    public class GoodsRankDataCard
    {
        public int Id { get; set; }
        public int Num { get; set; }
    }
    public class GoodsRankData
    {
        public int Id { get; set; }
        public GoodsRankDataCard Card { get; set; }
        public int BlackDiamond { get; set; }
    }

    public class PropGoodsRank : ConfigProp<GoodsRankData>
    {
        private const string name = "propGoodsRank";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            GoodsRankData[] values = JsonMapper.ToObject<GoodsRankData[]>(jsonText);
            foreach (GoodsRankData item in values)
            {
                data[item.Id] = item;
            }
        }

        protected override void AddItem(LuaState lua)
        {
            GoodsRankData goodsData = (GoodsRankData)GenerateNode(lua, typeof(GoodsRankData), true);
            data[goodsData.Id] = goodsData;
        }
    }
}

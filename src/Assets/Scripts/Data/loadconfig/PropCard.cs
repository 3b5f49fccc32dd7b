/*
 * Holds the card table keyed by card id, loaded either from a JSON array or through the Lua
 * loader. While Lua rows are added, it also tallies a count per cid and static per-color totals
 * for visible cards. Load(LuaState) zeroes those tallies before calling the base load, so they
 * reflect only the latest load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class PropCard : ConfigProp<CardData>
    {
        private const string name = "propCard";
        //按cid分类 数量
        private Dictionary<int, int> mCount = new Dictionary<int, int>();

        /// <summary>
        /// Returns the count recorded for the first card loaded with this cid; an unknown cid gives
        /// 0 because TryGetValue leaves count at its default.
        /// </summary>
        public int GetCountByCid(int cid)
        {
            int count = 0;
            mCount.TryGetValue(cid, out count);
            return count;
        }

        //颜色比例
        private static int[] mColorCollector = new int[(int)DefineType.E_CardColor.E_CC_ALL];
        /// <summary>
        /// Static, so every PropCard instance shares it. Each slot, indexed by card color, holds
        /// the summed Count of visible, color-showing cards. Divide a slot by TotalColor to get
        /// that color's share: counts of 3 in color 1 and 1 in color 2 give color 1 a share of 3
        /// out of 4.
        /// </summary>
        public static int[] ColorCollector { get { return mColorCollector; } }

        private static int mTotalColor = 0;
        public static int TotalColor { get { return mTotalColor; } }

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            CardData[] values = JsonMapper.ToObject<CardData[]>(jsonText);
            foreach (CardData item in values)
            {
                // Add throws on a repeated Id in the JSON, unlike AddItem, which overwrites the
                // earlier row.
                data.Add(item.Id, item);
            }
        }

        /// <summary>
        /// Clears the color slots, the color total and the cid counts before handing over to the
        /// base loader, so counts from an earlier load are not added onto.
        /// </summary>
        public override void Load(LuaState lua)
        {
            //统计清零
            for (int i = 0; i < mColorCollector.Length; ++i)
            {
                mColorCollector[i] = 0;
            }
            mTotalColor = 0;
            mCount.Clear();
            
            base.Load(lua);
        }

        protected override void AddItem(LuaState lua)
        {
            CardData card = (CardData)GenerateNode(lua, typeof(CardData), true);
            // A card without art is only logged in red; it is still stored and counted.
            if (card.Art == 0)
            {
                GLog.Log(string.Format("<color=red>no art for card {0}</color>", card.Id));
            }
            data[card.Id] = card;

            // Only the first card seen for a cid sets its count; later cards sharing that cid
            // leave it unchanged.
            if (!mCount.ContainsKey(card.Args.Cid))
            {
                mCount.Add(card.Args.Cid, card.Count);
            }
            
            //非隐藏卡片, 颜色
            if (!card.IsHide() && card.ShowColor())
            {
                // Args.Color must lie between 0 and E_CC_ALL minus 1, the range of the array.
                mColorCollector[card.Args.Color] += card.Count;
                mTotalColor += card.Count;
            }
        }

        public int GetCardCostById(int id)
        {
            CardData card = Get(id);
            return card.Args.Cost;
        }

        public int GetCardCountryById(int id)
        {
            CardData card = Get(id);
            return card.Args.Country;
        }

        public void AddData(CardData cardData)
        {
            // Inserts or replaces by Id and leaves the cid and color tallies untouched.
            data[cardData.Id] = cardData;
        }

        /// <summary>
        /// Drops every entry whose id is negative and keeps the rest. The ids are gathered into
        /// delList first, so the dictionary is not changed while it is being enumerated.
        /// </summary>
        public void Reset()
        {
            List<int> delList = new List<int>();
            foreach (DictionaryEntry entry in data)
            {
                int id = (int)entry.Key;
                if (id < 0)
                {
                    delList.Add(id);
                }
            }
            foreach (int id in delList)
            {
                Remove(id);
            }
        }
        
    }
}

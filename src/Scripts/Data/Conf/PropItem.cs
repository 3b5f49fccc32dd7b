/*
 * Describes an item row: cap, material count, color, a per-color int breakdown, comment text,
 * icon, name and sort order. Rows are loaded keyed by Id. ColoredName turns the name into a
 * color-tagged string whenever the item has a color code.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class ItemDataColors
    {
        public int Hong { get; set; }
        public int Cheng { get; set; }
        public int Zi { get; set; }
        public int Lan { get; set; }
        public int Lv { get; set; }
    }

    public class ItemData
    {
        public int Id { get; set; }
        /// <summary>
        /// 上限数量
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 对应的材料数量，目前只对角色进阶的材料有效，其他数量都为0；
        /// </summary>
        public int Lvnum { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public int Color { get; set; }
        public ItemDataColors Colors { get; set; }
        public string Comments { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Wraps Name as "[code]Name[-]", where code is ColorNumber[Color]; with code "X" and Name
        /// "Bow" the result is "[X]Bow[-]". A Color at or below E_COLOR_None, or one whose code is
        /// empty, returns Name unchanged. Once Color passes the first test, it must be a valid
        /// index into ColorNumber.
        /// </summary>
        public string ColoredName
        {
            get 
            {
                string coloredName = Name;
                int color = Color;
                if (color > (int)DefineType.E_Color.E_COLOR_None
                    && string.IsNullOrEmpty(DefineValue.ColorNumber[color]) == false)
                {
                    coloredName = string.Format("[{0}]{1}[-]", DefineValue.ColorNumber[color], coloredName);
                }
                return coloredName;
            }
        }
    }

    public class PropItem : ConfigProp<ItemData>
    {

        private const string name = "propItem";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            ItemData[] values = JsonMapper.ToObject<ItemData[]>(jsonText);
            foreach (ItemData item in values)
            {
                // Throws on a repeated Id; rows read before the duplicate stay stored.
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            ItemData item = (ItemData)GenerateNode(lua, typeof(ItemData), true);
            data[item.Id] = item;
        }
    }
}

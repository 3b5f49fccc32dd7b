/*
 * Defines an equipment-making row (card id, needed iron and needed skill) and loads the rows keyed
 * by CardID rather than Id. Look rows up by the card they make; two rows for one card throw from
 * JSON or leave the last one from Lua.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class MakeEquipData
    {
        public int Id { get; set; }
        public int CardID { get; set; }
        public int NeedsIron { get; set; }
        public int NeedsSkill { get; set; }
    }

    public class PropMakeEquip : ConfigProp<MakeEquipData>
    {
        private const string name = "propMakeEquip";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            MakeEquipData[] values = JsonMapper.ToObject<MakeEquipData[]>(jsonText);
            foreach (MakeEquipData item in values)
            {
                data.Add(item.CardID, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            MakeEquipData equip = (MakeEquipData)GenerateNode(lua, typeof(MakeEquipData), true);
            data[equip.CardID] = equip;
        }
    }
}

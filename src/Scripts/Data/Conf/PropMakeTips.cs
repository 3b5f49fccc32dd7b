/*
 * Defines a making-tips row (card id, needed fragments and needed skill) and loads the rows keyed
 * by CardID rather than Id. Look rows up by card; two rows for one card throw from JSON or leave
 * the last one from Lua.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class MakeTipsData
    {
        public int Id { get; set; }
        public int CardID { get; set; }
        public int NeedsFragment { get; set; }
        public int NeedsSkill { get; set; }
    }

    public class PropMakeTips : ConfigProp<MakeTipsData>
    {
        private const string name = "propMakeTips";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            MakeTipsData[] values = JsonMapper.ToObject<MakeTipsData[]>(jsonText);
            foreach (MakeTipsData item in values)
            {
                data.Add(item.CardID, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            MakeTipsData tips = (MakeTipsData)GenerateNode(lua, typeof(MakeTipsData), true);
            data[tips.CardID] = tips;
        }
    }
}

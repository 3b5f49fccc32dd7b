/*
 * Describes a drill row: country, level, a single card-set id, field and photo names, and a reward
 * of currencies, skill points and one item. It also holds a tactics block with an int array
 * SelfCardSets and the ChgAche coefficient. Rows are loaded keyed by Id; the Lua path keeps the
 * last row for each id.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class DrillReward
    {
        public int Ingot { get; set; }
        public int Coin { get; set; }
        public int SkillPoint { get; set; }
        public int ItemID { get; set; }
        public int ItemCount { get; set; }
    }
    public class DrillDataTactics
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public int[] SelfCardSets { get; set; }
    }

    public class DrillData
    {
        public int Id { get; set; }
        public int Country { get; set; }
        public int Level { get; set; }
        public int Cardset { get; set; }
        public string Field { get; set; }
        public string Photo { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public DrillReward Reward { get; set; }
        public DrillDataTactics Tactics { get; set; }
        //角色升级经验值系数
        public int ChgAche { get; set; }
    }

    public class PropDrill : ConfigProp<DrillData>
    {
        private const string name = "propDrill";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            DrillData[] values = JsonMapper.ToObject<DrillData[]>(jsonText);
            foreach (DrillData item in values)
            {
                // Throws on a repeated Id, so a JSON file with duplicate ids fails partway, with
                // the earlier rows already stored.
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            DrillData drill = (DrillData)GenerateNode(lua, typeof(DrillData), true);
            data[drill.Id] = drill;
        }
    }
}

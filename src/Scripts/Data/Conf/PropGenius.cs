/*
 * Describes a genius row: cost, two int-array conditions, a mutex list, art and comment, an Hp
 * argument, per-phase int arrays of skills, and group, level-chain, depth and child fields. Rows
 * are loaded keyed by Id. Both loaders assign through the indexer, so a repeated Id keeps the last
 * row rather than throwing.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class GeniusDataArgs
    {
        public int Hp { get; set; }
    }

    public class GeniusDataSkills
    {
        /// <summary>
        /// Each phase has its own int array, which LitJson fills from the JSON key matching the
        /// property name.
        /// </summary>
        public int[] Ready { get; set; }
        public int[] PreFight { get; set; }
        public int[] Fight { get; set; }
        public int[] Win { get; set; }
        public int[] Dead { get; set; }
    }

    public class GeniusData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Cost { get; set; }
        public int[] CondOfGenius1 { get; set; }
        public int[] CondOfGenius2 { get; set; }
        public int[] Mutex { get; set; }
        public string Art { get; set; }
        public string Comment { get; set; }
        public GeniusDataArgs Args { get; set; }
        public GeniusDataSkills Skills { get; set; }
        public int GroupId { get; set; }
        public int PrevLevel { get; set; }
        public int NextLevel { get; set; }
        public int Depth { get; set; }
        public int Level { get; set; }
        public bool HasChild { get; set; }
    }

    public class PropGenius : ConfigProp<GeniusData>
    {

        private const string name = "propGenius";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            GeniusData[] values = JsonMapper.ToObject<GeniusData[]>(jsonText);
            foreach (GeniusData item in values)
            {
                data[item.Id] = item;
            }
        }

        protected override void AddItem(LuaState lua)
        {
            GeniusData geniusData = (GeniusData)GenerateNode(lua, typeof(GeniusData), true);
            data[geniusData.Id] = geniusData;
        }
    }
}

/*
 * Describes a league row (outcome, four entry-fee tiers from First to Forth, a float weight and a
 * coin reward) and loads the rows keyed by Id. The JSON path throws on a repeated Id; the Lua path
 * overwrites.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class LeagueDataEntryfee
    {
        public int First { get; set; }
        public int Second { get; set; }
        public int Third { get; set; }
        public int Forth { get; set; }
    }
    public class LeagueDateRewardChampion
    {
        public int Coin { get; set; }
    }
    public class LeagueData
    {
        public int Id { get; set; }
        public int Outcome { get; set; }
        public LeagueDataEntryfee Entryfee { get; set; }
        public float Weight { get; set; }
        public LeagueDateRewardChampion Rewardchampion { get; set; }

    }

    public class PropLeague : ConfigProp<LeagueData>
    {
        private const string name = "propLeague";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            LeagueData[] values = JsonMapper.ToObject<LeagueData[]>(jsonText);
            foreach (LeagueData item in values)
            {
                // When a duplicate throws, the rows read before it stay in the table.
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            LeagueData league = (LeagueData)GenerateNode(lua, typeof(LeagueData), true);
            data[league.Id] = league;
        }
    }
}

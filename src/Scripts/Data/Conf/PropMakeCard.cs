/*
 * Defines a card-making row (target card id, needed pieces and a rate) and loads the rows keyed by
 * the row's own Id, not by CardID. A repeated Id throws in the JSON path and overwrites in the Lua
 * path.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class MakeCardData
    {
        public int Id { get; set; }
        public int CardID { get; set; }
        public int NeedsPiece { get; set; }
        public int Rate { get; set; }
    }

    public class PropMakeCard : ConfigProp<MakeCardData>
    {
        private const string name = "propMakeCard";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            MakeCardData[] values = JsonMapper.ToObject<MakeCardData[]>(jsonText);
            foreach (MakeCardData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            MakeCardData makeCard = (MakeCardData)GenerateNode(lua, typeof(MakeCardData), true);
            data[makeCard.Id] = makeCard;
        }
    }
}

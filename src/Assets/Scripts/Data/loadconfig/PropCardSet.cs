/*
 * Defines the card-set row (id, country, name, an int array Cards, title and content text) and
 * loads the rows into a table keyed by Id, from either a JSON array or the Lua loader.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class CardSetData
    {
        public int Id { get; set; }
        public int Country { get; set; }
        public string Name { get; set; }
        public int[] Cards { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }

    public class PropCardSet : ConfigProp<CardSetData>
    {
        private const string name = "propCardSet";

        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            CardSetData[] values = JsonMapper.ToObject<CardSetData[]>(jsonText);
            foreach (CardSetData item in values)
            {
                // The indexer lets a later row with a repeated Id replace the earlier one instead
                // of throwing.
                data[item.Id] = item;
            }
        }

        protected override void AddItem(LuaState lua)
        {
            CardSetData cardSet = (CardSetData)GenerateNode(lua, typeof(CardSetData), true);
            data[cardSet.Id] = cardSet;
        }


    }
}

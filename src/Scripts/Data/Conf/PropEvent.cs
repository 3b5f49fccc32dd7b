/*
 * Defines an event row (cost, limit, a card reward given as id and count, and a message) and loads
 * the rows keyed by Id from a JSON array or the Lua loader.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class EventData
    {
        public int Id { get; set; }
        public int Cost { get; set; }
        public int Limit { get; set; }
        public EventDataReward Reward { get; set; }
        public string Msg { get; set; }
    }

    public class EventDataReward
    {
        public int CardID { get; set; }
        public int CardCount { get; set; }
    }

    public class PropEvent : ConfigProp<EventData>
    {

        private const string name = "propEvent";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            EventData[] values = JsonMapper.ToObject<EventData[]>(jsonText);
            foreach (EventData item in values)
            {
                // The indexer means a repeated Id in the JSON replaces the earlier row instead of
                // throwing.
                data[item.Id] = item;
            }
        }

        protected override void AddItem(LuaState lua)
        {
            EventData eventData = (EventData)GenerateNode(lua, typeof(EventData), true);
            data[eventData.Id] = eventData;
        }
    }
}

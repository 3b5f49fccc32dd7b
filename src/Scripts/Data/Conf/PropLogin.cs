/*
 * Defines a login reward row: a day number and a reward of ingots, coins and one item with its
 * count. Rows are loaded keyed by Id. A repeated Id throws in the JSON path and overwrites in the
 * Lua path.
 */
using UnityEngine;
using SLua;
using LitJson;

namespace GameConfig
{
    public class LoginDataReward
    {
        public int Ingot { get; set; }
        public int Coin { get; set; }
        public int ItemID { get; set; }
        public int ItemCount { get; set; }
    }
    
    public class LoginData
    {
        public int Id { get; set; }
        public int Day { get; set; }
        public LoginDataReward Reward { get; set; }
    }
    
    public class PropLogin : ConfigProp<LoginData>
    {
        private const string name = "propLogin";
        public override string GetName()
        {
            return name;
        }

        public override void Load(string jsonText)
        {
            LoginData[] values = JsonMapper.ToObject<LoginData[]>(jsonText);
            foreach (LoginData item in values)
            {
                data.Add(item.Id, item);
            }
        }

        protected override void AddItem(LuaState lua)
        {
            LoginData loginData = (LoginData)GenerateNode(lua, typeof(LoginData), true);
            data[loginData.Id] = loginData;
        }
    }
}

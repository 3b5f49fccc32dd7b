/*
 * Holds the name pools for random character names and builds one name from them. The pools are
 * filled either by the static Load from JSON or by TraverseTable from a Lua table, where each
 * table key that matches an array property is turned into that array. MakeName then joins one
 * random pick from FirstName with one from the pool chosen by gender.
 */
using System;
using LitJson;

namespace GameConfig
{
	public class RandName : AbstractPropData
	{
		private const string name = "randName";
		
		//名字前缀
		public string[] FirstName { get; set; }
		//男性名字
		public string[] MaleLastName { get; set; }
		//女性名字
		public string[] FemaleLastName { get; set; }
		
		public override string GetName()
		{
			return name;
		}

		//从json文本生成
		public static RandName Load(string jsonText)
		{
			// LitJson fills the public properties whose names match the JSON keys; pools missing
			// from the text stay null.
			RandName randName = JsonMapper.ToObject<RandName>(jsonText);
			return randName;
		}

		//生成名字
		public string MakeName(int gender)
		{
			// UnityEngine.Random.Range with int bounds excludes the upper bound, so the index runs
			// from 0 to Length - 1; an empty pool gives index 0 and the lookup throws.
			string firstName = FirstName[UnityEngine.Random.Range(0, FirstName.Length)];
			string lastName = string.Empty;
			
			// Only gender 1 selects the male pool; 0 and every other value fall to the female
			// pool.
			if(gender == 1)
			{
				lastName = MaleLastName[UnityEngine.Random.Range(0, MaleLastName.Length)];
			}
			else
			{
				lastName = FemaleLastName[UnityEngine.Random.Range(0, FemaleLastName.Length)];
			}
			
			// The two parts are joined with no separator between them.
			return firstName + lastName;
		}
		
		protected override void AddItem(SLua.LuaState lua)
		{

		}

        public override void TraverseTable(SLua.LuaState lua, int index)
        {
            IntPtr l = lua.L;

            // pushnil first.
            LuaInterface.LuaDLL.lua_pushnil(l);
            Type thisType = GetType();

            Array arr = null;

            // Usual lua_next walk: the nil pushed above acts as the first key, each pass leaves
            // the key at -2 and the value at -1, and popping only the value keeps the key for the
            // next call. Keys naming no property, or a property that is not an array, are skipped.
            while(LuaInterface.LuaDLL.lua_next(l, index) != 0)
            {
                // key = -2
                if (!LuaInterface.LuaDLL.lua_istable(l, -1))
                    throw new Exception(string.Format("prop {0} not found!", name));

                string key = LuaInterface.LuaDLL.lua_tostring(l, -2);
                System.Reflection.PropertyInfo property = thisType.GetProperty(key);

                if(property != null)
                {
                    Type propType = property.PropertyType;

                    if (propType.IsArray)
                    {
                        arr = GenerateArray(lua, propType.GetElementType());
                        property.SetValue(this, Convert.ChangeType(arr, propType), null);
                    }
                }
                LuaInterface.LuaDLL.lua_pop(l, 1);
            }
        }
	}
}

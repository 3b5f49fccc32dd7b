using System;
using SLua;
using LuaInterface;

namespace GameConfig
{
    public abstract class AbstractPropData
    {
        public AbstractPropData()
        {
            string name = GetName();
            Prop.RegisterProp(name);
        }
        
        public abstract string GetName();
        
        public virtual void Load(LuaState Lua)
        {
            IntPtr LuaState = Lua.L;
            string name = GetName();            
            LuaDLL.lua_getfield(LuaState, -1, name);
            if(!LuaDLL.lua_istable(LuaState, -1))
            {
                throw new Exception(string.Format("prop {0} not found!", name));
            }                        
            TraverseTable(Lua, -2);
            LuaDLL.lua_pop(LuaState, 1);            
        }

        string LuaGetString(LuaState Lua)
        {
            return LuaDLL.lua_tostring(Lua.L, -1);
        }

        protected abstract void AddItem(LuaState L);
        public virtual void TraverseTable(LuaState Lua, int index)
        {            
            IntPtr LuaState = Lua.L;
            string name = GetName();
            LuaDLL.lua_pushnil(LuaState);
            while(LuaDLL.lua_next(LuaState, index) != 0)
            {   
                if(!LuaDLL.lua_istable(LuaState, -1))
                {
                    throw new Exception(string.Format("prop {0} not found!", name));
                }
                AddItem(Lua);
                LuaDLL.lua_pop(LuaState, 1);
            }
        }

        public virtual System.Array GenerateArray(LuaState Lua, Type type)
        {
            IntPtr LuaState = Lua.L;
            
            object node = null;
            System.Array array = null;
            bool is_number = false;
            double num_val;
            string str_val;
            int count = 0;
            int i = 0;
            while(true)
            {
                LuaDLL.lua_rawgeti(LuaState, -1, i+1);
                if(LuaDLL.lua_isnil(LuaState, -1))
                {
                    LuaDLL.lua_pop(LuaState, 1);
                    break;
                }
                ++count;
                LuaDLL.lua_pop(LuaState, 1);
                ++i;
            }
            Array arr = Array.CreateInstance(type, count);
            int j = 0;
            while(true)
            {
                LuaDLL.lua_rawgeti(LuaState, -1, j+1);
                if(LuaDLL.lua_isnil(LuaState, -1))
                {
                    LuaDLL.lua_pop(LuaState, 1);
                    break;
                }

                is_number = LuaDLL.lua_isnumber(LuaState, -1);
                if(is_number)
                {
                    num_val = LuaDLL.lua_tonumber(LuaState, -1);
                    arr.SetValue(Convert.ChangeType(num_val, type), j);
                }
                else if(LuaDLL.lua_isstring(LuaState, -1))
                {
                    str_val = LuaDLL.lua_tostring(LuaState, -1);
                    arr.SetValue(Convert.ChangeType(str_val, type), j);
                }
                else if(LuaDLL.lua_istable(LuaState, -1))
                {            
                    if(type.IsArray)
                    {
                        array = GenerateArray(Lua, type.GetElementType());
                        arr.SetValue(Convert.ChangeType(array, type), j);
                    }
                    else if(type.IsClass)
                    {
                        node = GenerateNode(Lua, type, false);
                        arr.SetValue(Convert.ChangeType(node, type), j);
                    }
                    else
                    {            
                        throw new Exception(string.Format("has a table!: {0}", type.ToString()));
                    }
                }
                else
                {
                    throw new Exception(string.Format("unknow property type: {0}", type.ToString()));
                }

                LuaDLL.lua_pop(LuaState, 1);
                ++j;
            }
            return arr;
        }

        public virtual object GenerateNode(LuaState Lua, Type protocol, bool toLower = false)
        {
            IntPtr LuaState = Lua.L;

            System.Reflection.PropertyInfo[] pis = protocol.GetProperties();
            object inst = Activator.CreateInstance(protocol);
            
            object node = null;
            System.Array array = null;
            bool is_number = false;
            double num_val;
            string str_val;
            foreach(var pi in pis)
            {
                System.Type type = pi.PropertyType;                
                string name = pi.Name;
                if(toLower)
                {
                    string firstName = name.Substring(0, 1);                    
                    name = string.Format("{0}{1}", firstName.ToLower(), name.Substring(1, name.Length-1));
                }                    

                LuaDLL.lua_getfield(LuaState, -1, name);
                if(!LuaDLL.lua_isnil(LuaState, -1))
                {
                    is_number = LuaDLL.lua_isnumber(LuaState, -1);
                    if(is_number)
                    {
                        num_val = LuaDLL.lua_tonumber(LuaState, -1);                        
                        pi.SetValue(inst, Convert.ChangeType(num_val, type), null);
                    }
                    else if(LuaDLL.lua_istable(LuaState, -1))
                    {            
                        if(type.IsArray)
                        {
                            array = GenerateArray(Lua, type.GetElementType());
                            pi.SetValue(inst, Convert.ChangeType(array, type), null);
                        }
                        else if(type.IsClass)
                        {
                            node = GenerateNode(Lua, type, false);
                            pi.SetValue(inst, Convert.ChangeType(node, type), null);
                        }
                        else
                        {            
                            throw new Exception(string.Format("unknow type for property: {0}", name));
                        }
                    }
                    else if(LuaDLL.lua_isstring(LuaState, -1))
                    {
                        str_val = LuaGetString(Lua);
                        pi.SetValue(inst, str_val, null);
                    }
                    else
                    {
                        throw new Exception(string.Format("unknow property type: {0}", name));
                    }
                }
                LuaDLL.lua_pop(LuaState, 1);
            
            }
            return inst;
        }    
    }    
}

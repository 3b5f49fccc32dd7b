/*
 * Exposes the nested GameConfig.Loading type to Lua under its dotted name, with a constructor and
 * three static calls. Each binding returns the count of values it leaves on the Lua stack, and
 * exceptions become Lua errors.
 */
using UnityEngine;
using System;

using SLua;
using LuaInterface;
public class Lua_GameConfig_Loading : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {

			{
				GameConfig.Loading o;
				o=new GameConfig.Loading();
				pushValue(l,o);
				return 1;
			}
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Forward_s(IntPtr l) {
		try {
			GameConfig.Loading.Forward();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int PropLoad_s(IntPtr l) {
		try {
			string a1;
			checkType(l,1,out a1);
			// PropLoad's result is pushed back, so the Lua caller receives it as its single return
			// value.
			var ret=GameConfig.Loading.PropLoad(a1);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int ParseProp_s(IntPtr l) {
		try {
			GameConfig.Loading.ParseProp();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"GameConfig.Loading");
		addMember(l,Forward_s);
		addMember(l,PropLoad_s);
		addMember(l,ParseProp_s);
		// Only the type itself is passed, so no base-type members are chained in.
		createTypeMetatable(l,constructor, typeof(GameConfig.Loading));
	}
}

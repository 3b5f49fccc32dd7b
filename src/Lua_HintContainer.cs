/*
 * Exposes HintContainer, a MonoBehaviour, to Lua: a static Create taking one string, plus the
 * read-write fields maxCount and moveDuration. Getters push the field of the object at stack slot
 * 1. Setters read the new value from slot 2 and write it straight through. Exceptions, including a
 * wrong argument type, become Lua errors.
 */
using UnityEngine;
using System;

using SLua;
using LuaInterface;
public class Lua_HintContainer : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Create_s(IntPtr l) {
		try {
			string a1;
			checkType(l,1,out a1);
			HintContainer.Create(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_maxCount(IntPtr l) {
		try {
			HintContainer self=(HintContainer)checkSelf(l);
			pushValue(l,self.maxCount);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_maxCount(IntPtr l) {
		try {
			HintContainer self=(HintContainer)checkSelf(l);
			int v;
			// Slot 2 carries the new value, which is converted to int before it is stored.
			checkType(l,2,out v);
			self.maxCount=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_moveDuration(IntPtr l) {
		try {
			HintContainer self=(HintContainer)checkSelf(l);
			pushValue(l,self.moveDuration);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_moveDuration(IntPtr l) {
		try {
			HintContainer self=(HintContainer)checkSelf(l);
			float v;
			checkType(l,2,out v);
			self.moveDuration=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"HintContainer");
		addMember(l,Create_s);
		// Passing true marks these as per-object properties, read and written through the instance
		// at slot 1.
		addMember(l,"maxCount",get_maxCount,set_maxCount,true);
		addMember(l,"moveDuration",get_moveDuration,set_moveDuration,true);
		// The constructor is null, so Lua cannot build a HintContainer directly and must go
		// through Create.
		createTypeMetatable(l,null, typeof(HintContainer),typeof(MonoBehaviour));
	}
}

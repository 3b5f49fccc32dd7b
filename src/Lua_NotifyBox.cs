/*
 * Exposes NotifyBox to Lua through four bindings: an instance Hide, a static Create taking a
 * string, a callback and a string, a read-write msgFmt field, and a read-only static Instance.
 * Each binding pops its arguments by stack position. Each binding returns the number of values
 * pushed, and any exception surfaces in Lua as an error.
 */
using UnityEngine;
using System;

using SLua;
using LuaInterface;
public class Lua_NotifyBox : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Hide(IntPtr l) {
		try {
			NotifyBox self=(NotifyBox)checkSelf(l);
			self.Hide();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Create_s(IntPtr l) {
		try {
			string a1;
			checkType(l,1,out a1);
			NotifyBox.NotifyBoxFunc a2;
			// The Lua function at slot 2 is wrapped as a NotifyBoxFunc delegate before Create
			// receives it.
			LuaDelegation.checkDelegate(l,2,out a2);
			string a3;
			checkType(l,3,out a3);
			NotifyBox.Create(a1,a2,a3);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_msgFmt(IntPtr l) {
		try {
			NotifyBox self=(NotifyBox)checkSelf(l);
			pushValue(l,self.msgFmt);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_msgFmt(IntPtr l) {
		try {
			NotifyBox self=(NotifyBox)checkSelf(l);
			string v;
			checkType(l,2,out v);
			self.msgFmt=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_Instance(IntPtr l) {
		try {
			pushValue(l,NotifyBox.Instance);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"NotifyBox");
		addMember(l,Hide);
		addMember(l,Create_s);
		addMember(l,"msgFmt",get_msgFmt,set_msgFmt,true);
		// A null setter leaves Instance read-only from Lua, and false matches its being read from
		// the type rather than from a self object.
		addMember(l,"Instance",get_Instance,null,false);
		// With a null constructor, Lua obtains boxes through Create or Instance, not by calling
		// the type.
		createTypeMetatable(l,null, typeof(NotifyBox),typeof(MonoBehaviour));
	}
}

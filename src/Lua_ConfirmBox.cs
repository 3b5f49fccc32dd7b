/*
 * Exposes ConfirmBox to Lua. Each binding reads its arguments from the Lua stack by position,
 * calls the C# member, and returns how many values it pushed. Any exception is raised in Lua as an
 * error carrying the exception text.
 */
using UnityEngine;
using System;

using SLua;
using LuaInterface;
public class Lua_ConfirmBox : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {

			{
				ConfirmBox o;
				o=new ConfirmBox();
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
	static public int SetCommit(IntPtr l) {
		try {
			ConfirmBox self=(ConfirmBox)checkSelf(l);
			NotifyBox.NotifyBoxFunc a1;
			// Stack slot 1 holds the box itself, so the Lua callback is read from slot 2.
			LuaDelegation.checkDelegate(l,2,out a1);
			self.SetCommit(a1);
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
			// There is no self here, so the five arguments sit in slots 1 to 5.
			checkType(l,1,out a1);
			NotifyBox.NotifyBoxFunc a2;
			LuaDelegation.checkDelegate(l,2,out a2);
			NotifyBox.NotifyBoxFunc a3;
			LuaDelegation.checkDelegate(l,3,out a3);
			string a4;
			checkType(l,4,out a4);
			string a5;
			checkType(l,5,out a5);
			ConfirmBox.Create(a1,a2,a3,a4,a5);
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
			pushValue(l,ConfirmBox.Instance);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
		}
		return 0;
	}
	static public void reg(IntPtr l) {
		getTypeTable(l,"ConfirmBox");
		addMember(l,SetCommit);
		addMember(l,Create_s);
		addMember(l,"Instance",get_Instance,null,false);
		// NotifyBox is given as the parent type, so NotifyBox bindings such as Hide also reach
		// ConfirmBox objects.
		createTypeMetatable(l,constructor, typeof(ConfirmBox),typeof(NotifyBox));
	}
}

// Replacement for SLua's LuaInterface (LuaDLL, LuaCSFunction, MonoPInvokeCallback), handing on to
// the real Lua 5.4 of KeraLua. Only the functions the game calls, with SLua's signatures.
using System;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int LuaCSFunction(IntPtr luaState);

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}

	public static class LuaDLL
	{
		static Lua StateOf(IntPtr l) { return Lua.FromIntPtr(l); }

		// Lua's own luaL_error long-jumps, which must not cross .NET frames: the message is kept
		// and raised as a Lua error by the runtime when the calling C# function returns.
		public static int luaL_error(IntPtr l, string message)
		{
			Lua lua = StateOf(l);
			lua.Where(2);
			string where = lua.ToString(-1, false);
			lua.Pop(1);
			SLua.LuaObject.pendingError = where + message;
			return 0;
		}

		public static void lua_getfield(IntPtr l, int idx, string k) { StateOf(l).GetField(idx, k); }
		public static void lua_getglobal(IntPtr l, string name) { StateOf(l).GetGlobal(name); }
		public static int lua_gettop(IntPtr l) { return StateOf(l).GetTop(); }
		public static bool lua_isnil(IntPtr l, int idx) { return StateOf(l).IsNil(idx); }
		public static bool lua_isnumber(IntPtr l, int idx) { return StateOf(l).IsNumber(idx); }
		public static bool lua_isstring(IntPtr l, int idx) { return StateOf(l).IsStringOrNumber(idx); }
		public static bool lua_istable(IntPtr l, int idx) { return StateOf(l).IsTable(idx); }
		public static int lua_next(IntPtr l, int idx) { return StateOf(l).Next(idx) ? 1 : 0; }
		public static void lua_pop(IntPtr l, int n) { StateOf(l).Pop(n); }
		public static void lua_pushnil(IntPtr l) { StateOf(l).PushNil(); }
		public static void lua_rawgeti(IntPtr l, int tableIndex, int index) { StateOf(l).RawGetInteger(tableIndex, index); }
		public static double lua_tonumber(IntPtr l, int idx) { return StateOf(l).ToNumber(idx); }
		public static string lua_tostring(IntPtr l, int idx) { return StateOf(l).ToString(idx, false); }
	}
}

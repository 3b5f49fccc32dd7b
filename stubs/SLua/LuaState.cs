// Replacement for SLua's LuaState / LuaVar / LuaFunction / LuaTable, handing on to a real Lua 5.4
// state of KeraLua. LuaState.main is created on first use (or by the first `new LuaState()`).
using System;
using System.IO;
using System.Text;
using KeraLua;

namespace SLua
{
	public class LuaState : IDisposable
	{
		static LuaState mainState;

		public static LuaState main
		{
			get { if (mainState == null) new LuaState(); return mainState; }
		}

		public IntPtr L;
		internal Lua lua;

		public LuaState()
		{
			lua = new Lua(true);
			lua.Encoding = Encoding.UTF8;
			L = lua.Handle;
			LuaObject.init(lua);
			if (mainState == null)
				mainState = this;
		}

		// Runs a chunk; returns its result (null, a value, or object[] for several). A Lua error throws.
		public object doString(string str, string chunkname = "chunk")
		{
			int top = lua.GetTop();
			lua.GetGlobal("debug");
			lua.GetField(-1, "traceback");
			lua.Remove(-2);
			if (lua.LoadString(str, chunkname) != LuaStatus.OK || lua.PCall(0, -1, top + 1) != LuaStatus.OK)
			{
				string err = lua.ToString(-1, false);
				lua.SetTop(top);
				throw new Exception(err);
			}
			object ret = LuaObject.results(lua, top + 1);
			lua.SetTop(top);
			return ret;
		}

		public object doFile(string fn)
		{
			return doString(File.ReadAllText(fn), "@" + fn);
		}

		public void Dispose()
		{
			if (mainState == this)
				mainState = null;
			lua.Close();
		}
	}

	// A Lua value held in the registry.
	public class LuaVar : IDisposable
	{
		internal Lua lua;
		internal int valueref;

		internal LuaVar(Lua lua, int p)
		{
			this.lua = lua;
			lua.PushCopy(p);
			valueref = lua.Ref(LuaRegistry.Index);
		}

		internal void push(Lua l) { l.RawGetInteger(LuaRegistry.Index, valueref); }

		public void Dispose() { lua.Unref(LuaRegistry.Index, valueref); }
	}

	public class LuaFunction : LuaVar
	{
		internal LuaFunction(Lua lua, int p) : base(lua, p) { }

		public object call(params object[] args)
		{
			int top = lua.GetTop();
			push(lua);
			foreach (object a in args)
				LuaObject.pushVar(lua, a);
			if (lua.PCall(args.Length, -1, 0) != LuaStatus.OK)
			{
				string err = lua.ToString(-1, false);
				lua.SetTop(top);
				throw new Exception(err);
			}
			object ret = LuaObject.results(lua, top);
			lua.SetTop(top);
			return ret;
		}
	}

	public class LuaTable : LuaVar
	{
		internal LuaTable(Lua lua, int p) : base(lua, p) { }

		public object this[string key]
		{
			get
			{
				push(lua);
				lua.GetField(-1, key);
				object v = LuaObject.toObject(lua, -1, typeof(object));
				lua.Pop(2);
				return v;
			}
		}
	}
}

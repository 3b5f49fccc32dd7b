// Replacement for SLua's LuaObject (the helpers the generated Lua_* binding classes call), handing on
// to a real Lua 5.4 state of KeraLua. A class registered by a binding's reg() becomes a Lua table at
// its full name (e.g. GameConfig.Loading) holding its static functions, static properties through
// its metatable and its constructor as __call; C# objects are pushed as userdata with one metatable
// per registered type (instance methods, properties, base type chained).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using KeraLua;
using LuaInterface;

namespace SLua
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
	public class CustomLuaClassAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public class DoNotToLuaAttribute : Attribute { }

	public class LuaObject
	{
		const string Bootstrap = @"
local reg, gc, tostr = ...
local ERR, MT = {}, {}
reg['SLua.err'] = ERR
reg['SLua.mt'] = MT
reg['SLua.cache'] = setmetatable({}, { __mode = 'v' })
local function chk(a, ...)
	if rawequal(a, ERR) then error((...), 0) end
	return a, ...
end
reg['SLua.wrap'] = function(cf) return function(...) return chk(cf(...)) end end
tostr = reg['SLua.wrap'](tostr)
local function newmt(tname, bname, methods, iget, iset)
	local mt = { __name = tname, __gc = gc, __tostring = tostr }
	mt.__index = function(self, k)
		local m = methods[k]
		if m ~= nil then return m end
		local g = iget[k]
		if g then return g(self) end
		local b = bname and MT[bname]
		if b then return b.__index(self, k) end
		error('can not find ' .. tostring(k) .. ' in ' .. tname, 2)
	end
	mt.__newindex = function(self, k, v)
		local s = iset[k]
		if s then s(self, v) return end
		local b = bname and MT[bname]
		if b then b.__newindex(self, k, v) return end
		error('can not set ' .. tostring(k) .. ' in ' .. tname, 2)
	end
	MT[tname] = mt
	return mt
end
newmt('System.Object', nil, {}, {}, {})
reg['SLua.define'] = function(path, tname, bname, ctor, statics, sget, sset, methods, iget, iset)
	local t = _G
	for part in string.gmatch(path, '[^%.]+') do
		local n = rawget(t, part)
		if n == nil then n = {} rawset(t, part, n) end
		t = n
	end
	for k, f in pairs(statics) do rawset(t, k, f) end
	setmetatable(t, {
		__call = ctor,
		__index = function(_, k)
			local g = sget[k]
			if g then return g() end
			local b = bname and MT[bname]
			if b and b.__class then return b.__class[k] end
		end,
		__newindex = function(tb, k, v)
			local s = sset[k]
			if s then s(tb, v) else rawset(tb, k, v) end
		end })
	newmt(tname, bname, methods, iget, iset).__class = t
end
";

		class TypeReg
		{
			public string path;
			public Dictionary<string, LuaCSFunction> statics = new Dictionary<string, LuaCSFunction>();
			public Dictionary<string, LuaCSFunction> methods = new Dictionary<string, LuaCSFunction>();
			public Dictionary<string, LuaCSFunction> sget = new Dictionary<string, LuaCSFunction>();
			public Dictionary<string, LuaCSFunction> sset = new Dictionary<string, LuaCSFunction>();
			public Dictionary<string, LuaCSFunction> iget = new Dictionary<string, LuaCSFunction>();
			public Dictionary<string, LuaCSFunction> iset = new Dictionary<string, LuaCSFunction>();
		}

		[ThreadStatic] internal static string pendingError;
		static TypeReg current;

		// Native callbacks and the C# functions behind them stay referenced for the life of the process.
		static readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
		static readonly KeraLua.LuaFunction dispatcher = Dispatch;
		static readonly KeraLua.LuaFunction collector = Collect;
		static readonly LuaCSFunction tostring = ToStringFunction;

		static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		static readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		static int nextHandle;

		internal static void init(Lua lua)
		{
			if (lua.LoadString(Bootstrap, "=SLua") != LuaStatus.OK)
				throw new Exception(lua.ToString(-1, false));
			lua.PushCopy((int)LuaRegistry.Index);
			lua.PushCFunction(collector);
			pushRaw(lua, tostring);
			lua.Call(3, 0);
		}

		static int Dispatch(IntPtr l)
		{
			Lua lua = Lua.FromIntPtr(l);
			LuaCSFunction f = functions[(int)lua.ToInteger(Lua.UpValueIndex(1))];
			pendingError = null;
			int n;
			try { n = f(l); }
			catch (Exception e) { pendingError = e.ToString(); n = 0; }
			if (pendingError == null)
				return n;
			string msg = pendingError;
			pendingError = null;
			lua.GetField(LuaRegistry.Index, "SLua.err");
			lua.PushString(msg);
			return 2;
		}

		static int Collect(IntPtr l)
		{
			Lua lua = Lua.FromIntPtr(l);
			int h = Marshal.ReadInt32(lua.ToUserData(1));
			object o;
			int cur;
			if (objects.Remove(h, out o) && o != null && handles.TryGetValue(o, out cur) && cur == h)
				handles.Remove(o);
			return 0;
		}

		static int ToStringFunction(IntPtr l)
		{
			object o = checkSelf(l);
			pushValue(l, o.ToString());
			return 1;
		}

		static void pushRaw(Lua lua, LuaCSFunction f)
		{
			functions.Add(f);
			lua.PushInteger(functions.Count - 1);
			lua.PushCClosure(dispatcher, 1);
		}

		// Pushes a C# function as a Lua function (errors it reports become Lua errors).
		internal static void pushFunction(Lua lua, LuaCSFunction f)
		{
			lua.GetField(LuaRegistry.Index, "SLua.wrap");
			pushRaw(lua, f);
			lua.Call(1, 1);
		}

		// --- registration, as the generated reg(IntPtr l) calls it ---

		public static void getTypeTable(IntPtr l, string t)
		{
			current = new TypeReg { path = t };
		}

		// Name ending in _s: static function of the class table; otherwise an instance method.
		public static void addMember(IntPtr l, LuaCSFunction func)
		{
			string name = func.Method.Name;
			if (name.EndsWith("_s"))
				current.statics[name.Substring(0, name.Length - 2)] = func;
			else
				current.methods[name] = func;
		}

		public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
		{
			if (get != null) (instance ? current.iget : current.sget)[name] = get;
			if (set != null) (instance ? current.iset : current.sset)[name] = set;
		}

		public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent = null)
		{
			Lua lua = Lua.FromIntPtr(l);
			int top = lua.GetTop();
			lua.GetField(LuaRegistry.Index, "SLua.define");
			lua.PushString(current.path);
			lua.PushString(self.FullName);
			if (parent != null) lua.PushString(parent.FullName); else lua.PushNil();
			if (con != null) pushFunction(lua, con); else lua.PushNil();
			foreach (var d in new[] { current.statics, current.sget, current.sset, current.methods, current.iget, current.iset })
			{
				lua.NewTable();
				foreach (var kv in d)
				{
					pushFunction(lua, kv.Value);
					lua.SetField(-2, kv.Key);
				}
			}
			if (lua.PCall(10, 0, 0) != LuaStatus.OK)
			{
				string err = lua.ToString(-1, false);
				lua.SetTop(top);
				throw new Exception(err);
			}
			current = null;
		}

		// --- values ---

		public static void pushValue(IntPtr l, object o)
		{
			pushVar(Lua.FromIntPtr(l), o);
		}

		public static bool checkType<T>(IntPtr l, int p, out T v)
		{
			v = (T)toObject(Lua.FromIntPtr(l), p, typeof(T));
			return true;
		}

		public static object checkSelf(IntPtr l)
		{
			Lua lua = Lua.FromIntPtr(l);
			if (lua.Type(1) != LuaType.UserData)
				throw new Exception("arg 1 expect self, but get " + lua.TypeName(1));
			return toObject(lua, 1, typeof(object));
		}

		internal static void pushVar(Lua lua, object o)
		{
			if (o == null) { lua.PushNil(); return; }
			if (o is LuaVar) { ((LuaVar)o).push(lua); return; }
			if (o is LuaCSFunction) { pushFunction(lua, (LuaCSFunction)o); return; }
			switch (Type.GetTypeCode(o.GetType()))
			{
				case TypeCode.String: lua.PushString((string)o); return;
				case TypeCode.Boolean: lua.PushBoolean((bool)o); return;
				case TypeCode.Char: case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
					lua.PushInteger(Convert.ToInt64(o)); return; // enums too
				case TypeCode.UInt64: lua.PushInteger(unchecked((long)Convert.ToUInt64(o))); return;
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					lua.PushNumber(Convert.ToDouble(o)); return;
			}
			pushObject(lua, o);
		}

		// A C# object as userdata (4 bytes: its handle) with the metatable of its nearest registered type.
		static void pushObject(Lua lua, object o)
		{
			bool byRef = !o.GetType().IsValueType;
			int h;
			if (byRef && handles.TryGetValue(o, out h))
			{
				lua.GetField(LuaRegistry.Index, "SLua.cache");
				if (lua.RawGetInteger(-1, h) == LuaType.UserData) { lua.Remove(-2); return; }
				lua.Pop(2);
			}
			h = ++nextHandle;
			objects[h] = o;
			if (byRef) handles[o] = h;
			Marshal.WriteInt32(lua.NewUserData(4), h);
			lua.GetField(LuaRegistry.Index, "SLua.mt");
			for (Type t = o.GetType(); ; t = t.BaseType)
			{
				if (t == null) { lua.GetField(-1, "System.Object"); break; }
				if (t.FullName != null && lua.GetField(-1, t.FullName) == LuaType.Table) break;
				lua.Pop(1);
			}
			lua.Remove(-2);
			lua.SetMetaTable(-2);
			if (byRef)
			{
				lua.GetField(LuaRegistry.Index, "SLua.cache");
				lua.PushCopy(-2);
				lua.RawSetInteger(-2, h);
				lua.Pop(1);
			}
		}

		internal static object toObject(Lua lua, int p, Type t)
		{
			switch (lua.Type(p))
			{
				case LuaType.None:
				case LuaType.Nil:
					if (t.IsValueType && Nullable.GetUnderlyingType(t) == null)
						throw new Exception(string.Format("arg {0} expect {1}, got nil", p, t.Name));
					return null;
				case LuaType.Number:
					object n = lua.IsInteger(p) ? (object)lua.ToInteger(p) : lua.ToNumber(p);
					return changeType(n, t);
				case LuaType.String:
					return changeType(lua.ToString(p, false), t);
				case LuaType.Boolean:
					return lua.ToBoolean(p);
				case LuaType.UserData:
					return objects[Marshal.ReadInt32(lua.ToUserData(p))];
				case LuaType.Function:
					LuaFunction f = new LuaFunction(lua, p);
					return typeof(Delegate).IsAssignableFrom(t) ? makeDelegate(t, f) : f;
				case LuaType.Table:
					if (!t.IsArray)
						return new LuaTable(lua, p);
					int len = (int)lua.RawLen(p);
					Array arr = Array.CreateInstance(t.GetElementType(), len);
					int ap = lua.AbsIndex(p);
					for (int i = 0; i < len; i++)
					{
						lua.RawGetInteger(ap, i + 1);
						arr.SetValue(toObject(lua, -1, t.GetElementType()), i);
						lua.Pop(1);
					}
					return arr;
			}
			throw new Exception(string.Format("arg {0} expect {1}, got {2}", p, t.Name, lua.TypeName(p)));
		}

		internal static object changeType(object v, Type t)
		{
			if (v == null || t == typeof(object) || t.IsInstanceOfType(v))
				return v;
			Type u = Nullable.GetUnderlyingType(t) ?? t;
			if (u.IsEnum)
				return Enum.ToObject(u, Convert.ToInt64(v));
			return Convert.ChangeType(v, u);
		}

		// Results of a call from index `from` to the top: null, one value, or object[].
		internal static object results(Lua lua, int from)
		{
			int n = lua.GetTop() - from;
			if (n <= 0) return null;
			if (n == 1) return toObject(lua, from + 1, typeof(object));
			object[] r = new object[n];
			for (int i = 0; i < n; i++)
				r[i] = toObject(lua, from + 1 + i, typeof(object));
			return r;
		}

		// A delegate of type t that calls the Lua function.
		internal static Delegate makeDelegate(Type t, LuaFunction f)
		{
			var invoke = t.GetMethod("Invoke");
			var ps = invoke.GetParameters().Select(x => Expression.Parameter(x.ParameterType, x.Name)).ToArray();
			Expression call = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("call"),
				Expression.NewArrayInit(typeof(object), ps.Select(x => (Expression)Expression.Convert(x, typeof(object)))));
			if (invoke.ReturnType != typeof(void))
				call = Expression.Convert(Expression.Call(typeof(LuaObject).GetMethod("changeType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static),
					call, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
			return Expression.Lambda(t, call, ps).Compile();
		}
	}

	// The delegate conversions SLua generates per delegate type, done here for any delegate type.
	public class LuaDelegation : LuaObject
	{
		public static int checkDelegate<T>(IntPtr l, int p, out T ua) where T : Delegate
		{
			ua = (T)toObject(Lua.FromIntPtr(l), p, typeof(T));
			return 1;
		}
	}
}

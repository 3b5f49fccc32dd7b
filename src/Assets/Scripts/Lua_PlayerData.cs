/*
 * Exposes the static members of PlayerData to Lua scripts through SLua. Every Lua-callable wrapper
 * reads its arguments from the Lua stack with checkType, calls or assigns the matching PlayerData
 * member, and pushes any result back with pushValue. Each wrapper returns how many values it left
 * on the stack. Any exception becomes a Lua error carrying the exception text. The reg method runs
 * last in the flow: it opens the PlayerData type table, adds each wrapper under a Lua name, and
 * seals the table with a metatable whose constructor builds a new PlayerData, so no wrapper can be
 * reached from Lua until reg has run on that Lua state.
 */
using System;
using UnityEngine;
using SLua;
using LuaInterface;


/// <summary>
/// Holds no state of its own; every wrapper forwards to PlayerData's static members. It derives
/// from SLua.LuaObject so that checkType, pushValue, addMember, getTypeTable and
/// createTypeMetatable can be called unqualified. A new binding needs both a wrapper method here
/// and a matching addMember line in reg, because a wrapper that reg never registers cannot be
/// reached from Lua.
/// </summary>
public class Lua_PlayerData : SLua.LuaObject {
	public Lua_PlayerData() {
	}
	/// <summary>
	/// The MonoPInvokeCallback attribute marks each wrapper as a target that native Lua code calls
	/// through a LuaCSFunction delegate. Ahead-of-time compiled platforms need this marking for
	/// such reverse calls, so it has to stay on every wrapper that reg registers, including this
	/// constructor.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(IntPtr l) {
		// Each Lua-callable method in this class has the same shape: the real work sits inside
		// try, and the catch turns any .NET exception into a Lua error. An exception must not
		// unwind across the native Lua frames that called in.
		try {
			// Builds a fresh PlayerData object even though every other member bound here is
			// static; createTypeMetatable in reg installs this method as the Lua-side constructor
			// for the type.
			PlayerData o = new PlayerData();
			// Pushes the new object onto the Lua stack, so the Lua caller receives it as its
			// single return value.
			SLua.LuaObject.pushValue(l,o);
			// By the Lua C-function convention, the returned int is the count of values pushed.
			// One value was pushed here, so Lua sees exactly one result.
			return 1;
		}
		catch(Exception e) {
			// e.ToString() carries the exception type, message and .NET stack trace into the Lua
			// error text, which is more than e.Message alone would give. In standard Lua,
			// luaL_error raises the error and does not return normally.
			LuaDLL.luaL_error(l, e.ToString());
			// Gives the catch path a return value for the C# compiler; on this path nothing is
			// pushed, so the count is zero.
			return 0;
		}
	}
	/// <summary>
	/// Lua-side static call taking one integer id. Static wrappers start reading at stack slot 1
	/// because there is no receiver object. Calling with colon syntax
	/// (PlayerData:GetMakeCardPieceById(5)) would put the table in slot 1 and the id in slot 2, so
	/// checkType would fail on slot 1.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int GetMakeCardPieceById_s(IntPtr l) {
		try {
			System.Int32 a1;
			// checkType converts the Lua value in slot 1 into a .NET Int32. If the value cannot be
			// converted, the resulting exception reaches the catch below and surfaces in Lua as an
			// error, so PlayerData is never called with a bad value.
			checkType(l,1,out a1);
			// The var result takes the static return type of PlayerData.GetMakeCardPieceById, and
			// C# picks the pushValue overload from that type at compile time. Changing that
			// method's return type therefore changes how Lua receives the value.
			var ret=PlayerData.GetMakeCardPieceById(a1);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Two-argument static call: slot 1 is read as an Int32 and slot 2 as a Boolean, in that order.
	/// A Lua call NextStage(3, true) reaches PlayerData.NextStage(3, true). Swapped arguments fail
	/// in checkType rather than being coerced.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int NextStage_s(IntPtr l) {
		try {
			System.Int32 a1;
			checkType(l,1,out a1);
			System.Boolean a2;
			checkType(l,2,out a2);
			// The arguments are passed positionally in the order they were read, so slot order on
			// the Lua side must match the parameter order of PlayerData.NextStage.
			var ret=PlayerData.NextStage(a1,a2);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads one integer from slot 1, forwards it to PlayerData.getElite, and pushes the single
	/// result back. Lua keys are case-sensitive, so scripts must use the lower-case name exactly as
	/// reg registers it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int getElite_s(IntPtr l) {
		try {
			System.Int32 a1;
			checkType(l,1,out a1);
			var ret=PlayerData.getElite(a1);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads an EliteData value from slot 1 and hands it to PlayerData.addElite. The value must
	/// already be something checkType can turn into EliteData, such as an object that earlier
	/// crossed from .NET into Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int addElite_s(IntPtr l) {
		try {
			EliteData a1;
			checkType(l,1,out a1);
			PlayerData.addElite(a1);
			// PlayerData.addElite produces nothing for Lua, so nothing is pushed and the count
			// returned is zero; a Lua caller that assigns the result gets nil.
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes no Lua arguments; the stack is never inspected, so any extra arguments a script passes
	/// are ignored rather than rejected.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int refreshElite_s(IntPtr l) {
		try {
			PlayerData.refreshElite();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads slot 1 as a whole EliteData array and passes it to PlayerData.loadElite in one call.
	/// The conversion from the Lua value into the .NET array is left to checkType, and a value it
	/// cannot convert raises a Lua error before loadElite runs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int loadElite_s(IntPtr l) {
		try {
			EliteData[] a1;
			checkType(l,1,out a1);
			PlayerData.loadElite(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Argument-free getter-style call: it pushes whatever PlayerData.GetLeaderCardMaterial returns
	/// as the one Lua result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int GetLeaderCardMaterial_s(IntPtr l) {
		try {
			var ret=PlayerData.GetLeaderCardMaterial();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads a string from slot 1 and passes it to PlayerData.Load. Nothing is pushed back, so a
	/// script cannot read a result from this call. Whatever Load changes can only be seen later
	/// through the property bindings, such as IsLoaded.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int Load_s(IntPtr l) {
		try {
			System.String a1;
			checkType(l,1,out a1);
			PlayerData.Load(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the result of PlayerData.TodayBuyCoinCount; the value is computed on the .NET side at
	/// each call rather than cached in Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int TodayBuyCoinCount_s(IntPtr l) {
		try {
			var ret=PlayerData.TodayBuyCoinCount();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The only wrapper here that chooses between overloads. It picks by argument count, because
	/// both overloads share one Lua name and Lua cannot tell them apart any other way.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int BuyCoinCost_s(IntPtr l) {
		try {
			// lua_gettop gives the number of values on the stack, which here is the number of
			// arguments the script passed. An explicit trailing nil still counts, so
			// BuyCoinCost(nil) takes the one-argument branch and then fails the Int32 check.
			int count = LuaDLL.lua_gettop(l);
			// With no arguments, for example PlayerData.BuyCoinCost(), the count is 0 and the
			// parameterless overload runs.
			if(count==0){
				var ret=PlayerData.BuyCoinCost();
				pushValue(l,ret);
				return 1;
			}
			else if(count==1){
				System.Int32 a1;
				checkType(l,1,out a1);
				var ret=PlayerData.BuyCoinCost(a1);
				pushValue(l,ret);
				return 1;
			}
			else {
				LuaDLL.luaL_error(l, "No matched override function to call");
				return 0;
			}
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// This group of argument-free queries, running through HasMonthCardReward below, forwards to a
	/// PlayerData member and pushes one result. Each takes no input from Lua, so its answer depends
	/// only on state that PlayerData already holds.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int IsTodaySigned_s(IntPtr l) {
		try {
			var ret=PlayerData.IsTodaySigned();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Same pattern: PlayerData.TodaySigninCount is evaluated at call time and its value is pushed
	/// as the single result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int TodaySigninCount_s(IntPtr l) {
		try {
			var ret=PlayerData.TodaySigninCount();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Forwards to PlayerData.IsTodayVipSigned and pushes its value; the stack is not inspected for
	/// arguments.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int IsTodayVipSigned_s(IntPtr l) {
		try {
			var ret=PlayerData.IsTodayVipSigned();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Forwards to PlayerData.IsTodayMonthCardSigned; any exception it throws reaches Lua as an
	/// error instead of a result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int IsTodayMonthCardSigned_s(IntPtr l) {
		try {
			var ret=PlayerData.IsTodayMonthCardSigned();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Forwards to PlayerData.IsTodayRankContestRewarded with no arguments and returns one value to
	/// Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int IsTodayRankContestRewarded_s(IntPtr l) {
		try {
			var ret=PlayerData.IsTodayRankContestRewarded();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the value of PlayerData.GetTodayQuestCount; extra Lua arguments are ignored.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int GetTodayQuestCount_s(IntPtr l) {
		try {
			var ret=PlayerData.GetTodayQuestCount();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the value of PlayerData.HasFreeQuestToday as the single Lua result.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int HasFreeQuestToday_s(IntPtr l) {
		try {
			var ret=PlayerData.HasFreeQuestToday();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the value of PlayerData.MonthCardDaysLeft; as with its neighbours, nothing is read
	/// from the stack first.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int MonthCardDaysLeft_s(IntPtr l) {
		try {
			var ret=PlayerData.MonthCardDaysLeft();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Last of the argument-free queries: it pushes the value of PlayerData.HasMonthCardReward.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int HasMonthCardReward_s(IntPtr l) {
		try {
			var ret=PlayerData.HasMonthCardReward();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Two arguments of different types: slot 1 must convert to Int32 and slot 2 to String. Both
	/// are read before the call, so a bad second argument stops the request before
	/// PlayerData.SendMakeFriendRequest runs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int SendMakeFriendRequest_s(IntPtr l) {
		try {
			System.Int32 a1;
			checkType(l,1,out a1);
			System.String a2;
			checkType(l,2,out a2);
			PlayerData.SendMakeFriendRequest(a1,a2);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Method binding for PlayerData.EnterFirstBattle. It is separate from the enterFirstBattle
	/// property registered further down: Lua table keys are case-sensitive, so the two names do not
	/// collide. Scripts must pick the right casing.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int EnterFirstBattle_s(IntPtr l) {
		try {
			PlayerData.EnterFirstBattle();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads three arguments in order: an Int32, a UnityEngine.GameObject and another Int32. Slot 2
	/// must hold a GameObject that has been pushed to Lua before. One result is pushed back from
	/// PlayerData.CheckIngot.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int CheckIngot_s(IntPtr l) {
		try {
			System.Int32 a1;
			checkType(l,1,out a1);
			UnityEngine.GameObject a2;
			checkType(l,2,out a2);
			System.Int32 a3;
			checkType(l,3,out a3);
			var ret=PlayerData.CheckIngot(a1,a2,a3);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Forwards to PlayerData.ClearChachedValue with the name spelled as it is on the .NET side;
	/// Lua scripts must use that same spelling, since reg registers it unchanged.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int ClearChachedValue_s(IntPtr l) {
		try {
			PlayerData.ClearChachedValue();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads a BattleStageCountData value from slot 1 and passes it to
	/// PlayerData.SetBattleStageCount. This is the write half of a pair with GetBattleStageCount
	/// below.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int SetBattleStageCount_s(IntPtr l) {
		try {
			BattleStageCountData a1;
			checkType(l,1,out a1);
			PlayerData.SetBattleStageCount(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads an Int32 from slot 1 and pushes what PlayerData.GetBattleStageCount returns for it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int GetBattleStageCount_s(IntPtr l) {
		try {
			System.Int32 a1;
			checkType(l,1,out a1);
			var ret=PlayerData.GetBattleStageCount(a1);
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Calls PlayerData.AddHourRecoverTimer with no arguments. Each Lua call makes one more call on
	/// the .NET side; this wrapper does nothing to block a repeated call.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int AddHourRecoverTimer_s(IntPtr l) {
		try {
			PlayerData.AddHourRecoverTimer();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the result of PlayerData.CheckNovice; no input is read from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int CheckNovice_s(IntPtr l) {
		try {
			var ret=PlayerData.CheckNovice();
			pushValue(l,ret);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Calls PlayerData.LoadExtraTab and returns nothing to Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadExtraTab_s(IntPtr l) {
		try {
			PlayerData.LoadExtraTab();
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads a string from slot 1 for PlayerData.ChangeExtraTab; nothing is returned.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int ChangeExtraTab_s(IntPtr l) {
		try {
			System.String a1;
			checkType(l,1,out a1);
			PlayerData.ChangeExtraTab(a1);
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// From here on, each get_ method backs a Lua property read. It pushes the current value of the
	/// PlayerData static member it names and reads no arguments. The value is fetched on every
	/// access, never stored in Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_newStage(IntPtr l) {
		try {
			pushValue(l,PlayerData.newStage);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Each set_ method backs a Lua property write. The new value is read from slot 2, not slot 1,
	/// unlike the static calls above, so copying a setter body into a call wrapper, or the other
	/// way round, would read the wrong slot.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_newStage(IntPtr l) {
		try {
			System.Int32 v;
			// The declared type of v must match PlayerData.newStage. A non-integer Lua value fails
			// this check and becomes a Lua error, so the field keeps its old value.
			checkType(l,2,out v);
			PlayerData.newStage=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_newStageGroup(IntPtr l) {
		try {
			pushValue(l,PlayerData.newStageGroup);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_newStageGroup(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.newStageGroup=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Property read for the enterFirstBattle Boolean; it is distinct from the EnterFirstBattle
	/// method bound above.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_enterFirstBattle(IntPtr l) {
		try {
			pushValue(l,PlayerData.enterFirstBattle);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads a Boolean from slot 2. A Lua number or string fails checkType here instead of being
	/// treated as truthy.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_enterFirstBattle(IntPtr l) {
		try {
			System.Boolean v;
			checkType(l,2,out v);
			PlayerData.enterFirstBattle=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the inElite Boolean so scripts can read it as a plain Lua property.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_inElite(IntPtr l) {
		try {
			pushValue(l,PlayerData.inElite);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Writes inElite from slot 2; like the other setters, it assigns directly and runs no other
	/// PlayerData logic in this wrapper.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_inElite(IntPtr l) {
		try {
			System.Boolean v;
			checkType(l,2,out v);
			PlayerData.inElite=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The BeforeBattle properties that follow are plain integer read/write pairs. Each getter
	/// pushes the stored value and each setter overwrites it from slot 2, so this wrapper does no
	/// ordering between them.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleLevel(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleLevel=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleExp(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleExp);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleExp(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleExp=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleContestLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleContestLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleContestLevel(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleContestLevel=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleContestPoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleContestPoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleContestPoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleContestPoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleCoin(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleCoin);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleCoin(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleCoin=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BeforeBattleBlackDiamond(IntPtr l) {
		try {
			pushValue(l,PlayerData.BeforeBattleBlackDiamond);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BeforeBattleBlackDiamond(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BeforeBattleBlackDiamond=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the firstLogin Boolean; its setter below is registered too, so Lua can both read and
	/// clear it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_firstLogin(IntPtr l) {
		try {
			pushValue(l,PlayerData.firstLogin);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_firstLogin(IntPtr l) {
		try {
			System.Boolean v;
			checkType(l,2,out v);
			PlayerData.firstLogin=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes PlayerData.Instance. No set_Instance exists, and reg passes null for its setter, so
	/// scripts can read Instance but cannot replace it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Instance(IntPtr l) {
		try {
			pushValue(l,PlayerData.Instance);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes IsLoaded. Unlike Instance it is writable from Lua through the setter below, so
	/// scripts can change it without going through Load.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_IsLoaded(IntPtr l) {
		try {
			pushValue(l,PlayerData.IsLoaded);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_IsLoaded(IntPtr l) {
		try {
			System.Boolean v;
			checkType(l,2,out v);
			PlayerData.IsLoaded=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// CreateTime is bound as a plain integer read/write pair; the setter below reads it from slot
	/// 2 as an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_CreateTime(IntPtr l) {
		try {
			pushValue(l,PlayerData.CreateTime);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_CreateTime(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.CreateTime=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pid read/write pair; the setter replaces the value with whatever Int32 a script supplies.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Pid(IntPtr l) {
		try {
			pushValue(l,PlayerData.Pid);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Pid(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Pid=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Atype read/write pair over an Int32, following the same get/set pattern.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Atype(IntPtr l) {
		try {
			pushValue(l,PlayerData.Atype);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Atype(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Atype=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Soul read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Soul(IntPtr l) {
		try {
			pushValue(l,PlayerData.Soul);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Soul(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Soul=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Exp read/write pair; writing it from Lua only assigns the value, and no other member is
	/// touched by this wrapper.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Exp(IntPtr l) {
		try {
			pushValue(l,PlayerData.Exp);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Exp(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Exp=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Level read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Level(IntPtr l) {
		try {
			pushValue(l,PlayerData.Level);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Level(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Level=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Genius read/write pair; its relative TotalGenius below is read-only.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Genius(IntPtr l) {
		try {
			pushValue(l,PlayerData.Genius);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Genius(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Genius=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes TotalGenius. No setter exists and reg passes null for it, so it can only be read from
	/// Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TotalGenius(IntPtr l) {
		try {
			pushValue(l,PlayerData.TotalGenius);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// SkillPoint read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SkillPoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.SkillPoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SkillPoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.SkillPoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BlackDiamond read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BlackDiamond(IntPtr l) {
		try {
			pushValue(l,PlayerData.BlackDiamond);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BlackDiamond(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BlackDiamond=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Ingot read/write pair; the CheckIngot method above is bound separately.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Ingot(IntPtr l) {
		try {
			pushValue(l,PlayerData.Ingot);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Ingot(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Ingot=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Coin read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Coin(IntPtr l) {
		try {
			pushValue(l,PlayerData.Coin);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Coin(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Coin=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Stone read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Stone(IntPtr l) {
		try {
			pushValue(l,PlayerData.Stone);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Stone(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Stone=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// CardSet read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_CardSet(IntPtr l) {
		try {
			pushValue(l,PlayerData.CardSet);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_CardSet(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.CardSet=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Xcard read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Xcard(IntPtr l) {
		try {
			pushValue(l,PlayerData.Xcard);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Xcard(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Xcard=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MineXcard read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MineXcard(IntPtr l) {
		try {
			pushValue(l,PlayerData.MineXcard);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MineXcard(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MineXcard=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ResetXcardCount read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ResetXcardCount(IntPtr l) {
		try {
			pushValue(l,PlayerData.ResetXcardCount);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ResetXcardCount(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ResetXcardCount=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Name is a string property; the getter pushes it as a Lua string, and the setter below takes
	/// a String from slot 2.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Name(IntPtr l) {
		try {
			pushValue(l,PlayerData.Name);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Name(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.Name=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Photo is an integer property, distinct from the string property Photos further down.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Photo(IntPtr l) {
		try {
			pushValue(l,PlayerData.Photo);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Photo(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Photo=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// SingleRecharge is a string property with a setter. The related SingleRechargeList gets only
	/// a getter and a null setter in reg, so Lua can write the string but only read the list.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SingleRecharge(IntPtr l) {
		try {
			pushValue(l,PlayerData.SingleRecharge);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SingleRecharge(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.SingleRecharge=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Read-only from Lua: pushes SingleRechargeList in whatever form pushValue uses for its static
	/// type.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SingleRechargeList(IntPtr l) {
		try {
			pushValue(l,PlayerData.SingleRechargeList);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Photos is a writable string property; its companion CanUsePhotoList below is read-only.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Photos(IntPtr l) {
		try {
			pushValue(l,PlayerData.Photos);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Photos(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.Photos=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes CanUsePhotoList; reg registers no setter for it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_CanUsePhotoList(IntPtr l) {
		try {
			pushValue(l,PlayerData.CanUsePhotoList);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BattleStageCountJson is bound as a plain string pair. Assigning it from Lua replaces the
	/// string as given: this wrapper checks only that the value is a string, not its content.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BattleStageCountJson(IntPtr l) {
		try {
			pushValue(l,PlayerData.BattleStageCountJson);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BattleStageCountJson(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.BattleStageCountJson=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// VipLevel read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_VipLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.VipLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_VipLevel(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.VipLevel=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// VipPoint read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_VipPoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.VipPoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_VipPoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.VipPoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The Contest properties from here through ContestCountWin are all integer read/write pairs
	/// with the same get/set shape; ContestTitle and ContestWinRate further down are read-only.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestLevel(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestLevel=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestPoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestPoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestPoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestPoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ContestLevelLock read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestLevelLock(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestLevelLock);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestLevelLock(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestLevelLock=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BuyContestLockNum read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BuyContestLockNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.BuyContestLockNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BuyContestLockNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BuyContestLockNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ContestGiftTm read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestGiftTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestGiftTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestGiftTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestGiftTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ContestWin read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestWin(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestWin);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestWin(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestWin=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ContestCount read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestCount(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestCount);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestCount(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestCount=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ContestCountWin read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestCountWin(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestCountWin);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ContestCountWin(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ContestCountWin=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// VipGiftLevel read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_VipGiftLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.VipGiftLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_VipGiftLevel(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.VipGiftLevel=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Getter for VipGiftTm. Its setter sits after the OnlineGift members. Position in the class
	/// does not matter, because reg pairs getter and setter by passing both delegates in one
	/// addMember call.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_VipGiftTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.VipGiftTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// OnlineGiftNum, OnlineGiftTm and OnlineGiftDura are three independent integer read/write
	/// pairs; this wrapper ties none of them to another.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_OnlineGiftNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.OnlineGiftNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_OnlineGiftNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.OnlineGiftNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_OnlineGiftTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.OnlineGiftTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_OnlineGiftTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.OnlineGiftTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_OnlineGiftDura(IntPtr l) {
		try {
			pushValue(l,PlayerData.OnlineGiftDura);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_OnlineGiftDura(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.OnlineGiftDura=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Setter half of VipGiftTm, paired with get_VipGiftTm in reg's addMember line for that name.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_VipGiftTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.VipGiftTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BuyCoinNum read/write pair; it is separate from the TodayBuyCoinCount and BuyCoinCost
	/// methods, which compute their values on the .NET side.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BuyCoinNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.BuyCoinNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BuyCoinNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BuyCoinNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BuyCoinTm read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BuyCoinTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.BuyCoinTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BuyCoinTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BuyCoinTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// TaskNum read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TaskNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.TaskNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_TaskNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.TaskNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// TaskTime read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TaskTime(IntPtr l) {
		try {
			pushValue(l,PlayerData.TaskTime);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_TaskTime(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.TaskTime=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Stage read/write pair. The read-only FightStage further down is a different member with no
	/// setter.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Stage(IntPtr l) {
		try {
			pushValue(l,PlayerData.Stage);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Stage(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Stage=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// StageReward read/write pair; FightStageReward below is its read-only counterpart name.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_StageReward(IntPtr l) {
		try {
			pushValue(l,PlayerData.StageReward);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_StageReward(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.StageReward=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// EliteStage, EliteStageReward, ElitePoint and ElitePointBuy are integer read/write pairs,
	/// separate from the elite methods near the top.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_EliteStage(IntPtr l) {
		try {
			pushValue(l,PlayerData.EliteStage);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_EliteStage(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.EliteStage=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_EliteStageReward(IntPtr l) {
		try {
			pushValue(l,PlayerData.EliteStageReward);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_EliteStageReward(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.EliteStageReward=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ElitePoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.ElitePoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ElitePoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ElitePoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ElitePointBuy(IntPtr l) {
		try {
			pushValue(l,PlayerData.ElitePointBuy);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ElitePointBuy(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ElitePointBuy=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Fragment read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Fragment(IntPtr l) {
		try {
			pushValue(l,PlayerData.Fragment);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Fragment(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Fragment=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// SignInNum and SignInTm are integer pairs. The computed queries IsTodaySigned and
	/// TodaySigninCount are bound as methods instead.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SignInNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.SignInNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SignInNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.SignInNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SignInTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.SignInTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SignInTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.SignInTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MonthCardEnd and MonthCardTm are integer pairs, alongside the MonthCardDaysLeft and
	/// HasMonthCardReward methods.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MonthCardEnd(IntPtr l) {
		try {
			pushValue(l,PlayerData.MonthCardEnd);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MonthCardEnd(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MonthCardEnd=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MonthCardTm(IntPtr l) {
		try {
			pushValue(l,PlayerData.MonthCardTm);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MonthCardTm(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MonthCardTm=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Opponent is a string property; the setter takes a String from slot 2.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Opponent(IntPtr l) {
		try {
			pushValue(l,PlayerData.Opponent);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Opponent(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.Opponent=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Token is a string read/write pair. Its value is pushed to and taken from Lua as is, and this
	/// wrapper applies no formatting or checks.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Token(IntPtr l) {
		try {
			pushValue(l,PlayerData.Token);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Token(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.Token=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// BootcampStep read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_BootcampStep(IntPtr l) {
		try {
			pushValue(l,PlayerData.BootcampStep);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_BootcampStep(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.BootcampStep=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ShowCardNum read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ShowCardNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.ShowCardNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ShowCardNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.ShowCardNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// ShowCard has only this setter. reg passes null as its getter, so reading ShowCard from Lua
	/// goes through no getter, while ShowCardList below offers a read-only view.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ShowCard(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.ShowCard=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// TrainBuy, TrainLv and TrainNum are independent integer read/write pairs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TrainBuy(IntPtr l) {
		try {
			pushValue(l,PlayerData.TrainBuy);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_TrainBuy(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.TrainBuy=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TrainLv(IntPtr l) {
		try {
			pushValue(l,PlayerData.TrainLv);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_TrainLv(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.TrainLv=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_TrainNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.TrainNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_TrainNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.TrainNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// RefreshBuyGoods read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_RefreshBuyGoods(IntPtr l) {
		try {
			pushValue(l,PlayerData.RefreshBuyGoods);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_RefreshBuyGoods(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.RefreshBuyGoods=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Lottery read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Lottery(IntPtr l) {
		try {
			pushValue(l,PlayerData.Lottery);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Lottery(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Lottery=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MakeCard is write-only from Lua: this string setter exists, but reg registers no getter.
	/// Scripts read the related MakeCardList instead, which has only a getter.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MakeCard(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.MakeCard=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes MakeCardList; reg gives it no setter.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MakeCardList(IntPtr l) {
		try {
			pushValue(l,PlayerData.MakeCardList);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MakeCardChip is write-only from Lua, like MakeCard; the readable side is MakeCardChipList
	/// below.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MakeCardChip(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			PlayerData.MakeCardChip=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Recruiter read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Recruiter(IntPtr l) {
		try {
			pushValue(l,PlayerData.Recruiter);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Recruiter(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Recruiter=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes MakeCardChipList; it has no setter.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MakeCardChipList(IntPtr l) {
		try {
			pushValue(l,PlayerData.MakeCardChipList);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MakeCardPoint and MakeCardBuy are integer read/write pairs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MakeCardPoint(IntPtr l) {
		try {
			pushValue(l,PlayerData.MakeCardPoint);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MakeCardPoint(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MakeCardPoint=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MakeCardBuy(IntPtr l) {
		try {
			pushValue(l,PlayerData.MakeCardBuy);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MakeCardBuy(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MakeCardBuy=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes CardSetMaxCardCost, registered read-only.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_CardSetMaxCardCost(IntPtr l) {
		try {
			pushValue(l,PlayerData.CardSetMaxCardCost);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// SkillEquip and SkillTips are integer read/write pairs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SkillEquip(IntPtr l) {
		try {
			pushValue(l,PlayerData.SkillEquip);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SkillEquip(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.SkillEquip=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_SkillTips(IntPtr l) {
		try {
			pushValue(l,PlayerData.SkillTips);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_SkillTips(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.SkillTips=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MinePower and MinePowerBuy are integer read/write pairs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MinePower(IntPtr l) {
		try {
			pushValue(l,PlayerData.MinePower);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MinePower(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MinePower=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MinePowerBuy(IntPtr l) {
		try {
			pushValue(l,PlayerData.MinePowerBuy);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MinePowerBuy(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MinePowerBuy=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Iron read/write pair over an Int32.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_Iron(IntPtr l) {
		try {
			pushValue(l,PlayerData.Iron);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_Iron(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.Iron=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// MineQuery and MineQueryNum are integer read/write pairs.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MineQuery(IntPtr l) {
		try {
			pushValue(l,PlayerData.MineQuery);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MineQuery(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MineQuery=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_MineQueryNum(IntPtr l) {
		try {
			pushValue(l,PlayerData.MineQueryNum);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int set_MineQueryNum(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			PlayerData.MineQueryNum=v;
			return 0;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// From here to the end, each getter has no setter: reg passes null for NextCardSetCostLevel,
	/// ShowCardList, ArtPath, PhotoPath, ContestTitle, ContestWinRate, IsInBattle, FightStage and
	/// FightStageReward.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_NextCardSetCostLevel(IntPtr l) {
		try {
			pushValue(l,PlayerData.NextCardSetCostLevel);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ShowCardList(IntPtr l) {
		try {
			pushValue(l,PlayerData.ShowCardList);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes ArtPath; read-only from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ArtPath(IntPtr l) {
		try {
			pushValue(l,PlayerData.ArtPath);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes PhotoPath; read-only from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_PhotoPath(IntPtr l) {
		try {
			pushValue(l,PlayerData.PhotoPath);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes ContestTitle; read-only from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestTitle(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestTitle);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes ContestWinRate; read-only from Lua, and the value comes straight from the .NET member
	/// at each read.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ContestWinRate(IntPtr l) {
		try {
			pushValue(l,PlayerData.ContestWinRate);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes IsInBattle; read-only from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_IsInBattle(IntPtr l) {
		try {
			pushValue(l,PlayerData.IsInBattle);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes FightStage; this is not the writable Stage property.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_FightStage(IntPtr l) {
		try {
			pushValue(l,PlayerData.FightStage);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes FightStageReward; read-only from Lua.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static public int get_FightStageReward(IntPtr l) {
		try {
			pushValue(l,PlayerData.FightStageReward);
			return 1;
		}
		catch(Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Registers every wrapper above on the given Lua state. It must run before any script touches
	/// PlayerData. The order is fixed: the type table is opened first, members are added, and the
	/// metatable is created last.
	/// </summary>
	static public void reg(IntPtr l) {
		// Opens the Lua table named PlayerData that the following addMember calls fill; every
		// member must be added after this line and before createTypeMetatable.
		getTypeTable(l,"PlayerData");
		// Method entries are passed as delegates without an explicit Lua name, so the name Lua
		// sees follows from the wrapper method itself. Renaming a wrapper therefore changes what
		// scripts must call.
		addMember(l,new LuaCSFunction(GetMakeCardPieceById_s));
		addMember(l,new LuaCSFunction(NextStage_s));
		addMember(l,new LuaCSFunction(getElite_s));
		addMember(l,new LuaCSFunction(addElite_s));
		addMember(l,new LuaCSFunction(refreshElite_s));
		addMember(l,new LuaCSFunction(loadElite_s));
		addMember(l,new LuaCSFunction(GetLeaderCardMaterial_s));
		addMember(l,new LuaCSFunction(Load_s));
		addMember(l,new LuaCSFunction(TodayBuyCoinCount_s));
		// BuyCoinCost is added once even though PlayerData has two overloads; the single wrapper
		// picks between them by argument count.
		addMember(l,new LuaCSFunction(BuyCoinCost_s));
		addMember(l,new LuaCSFunction(IsTodaySigned_s));
		addMember(l,new LuaCSFunction(TodaySigninCount_s));
		addMember(l,new LuaCSFunction(IsTodayVipSigned_s));
		addMember(l,new LuaCSFunction(IsTodayMonthCardSigned_s));
		addMember(l,new LuaCSFunction(IsTodayRankContestRewarded_s));
		addMember(l,new LuaCSFunction(GetTodayQuestCount_s));
		addMember(l,new LuaCSFunction(HasFreeQuestToday_s));
		addMember(l,new LuaCSFunction(MonthCardDaysLeft_s));
		addMember(l,new LuaCSFunction(HasMonthCardReward_s));
		addMember(l,new LuaCSFunction(SendMakeFriendRequest_s));
		addMember(l,new LuaCSFunction(EnterFirstBattle_s));
		addMember(l,new LuaCSFunction(CheckIngot_s));
		addMember(l,new LuaCSFunction(ClearChachedValue_s));
		addMember(l,new LuaCSFunction(SetBattleStageCount_s));
		addMember(l,new LuaCSFunction(GetBattleStageCount_s));
		addMember(l,new LuaCSFunction(AddHourRecoverTimer_s));
		addMember(l,new LuaCSFunction(CheckNovice_s));
		addMember(l,new LuaCSFunction(LoadExtraTab_s));
		addMember(l,new LuaCSFunction(ChangeExtraTab_s));
		// Property entries give the Lua name, the getter, the setter and a flag. The same false
		// flag is passed on every property line here; a null getter or setter makes the property
		// write-only or read-only.
		addMember(l,"newStage",get_newStage,set_newStage,false);
		addMember(l,"newStageGroup",get_newStageGroup,set_newStageGroup,false);
		addMember(l,"enterFirstBattle",get_enterFirstBattle,set_enterFirstBattle,false);
		addMember(l,"inElite",get_inElite,set_inElite,false);
		addMember(l,"BeforeBattleLevel",get_BeforeBattleLevel,set_BeforeBattleLevel,false);
		addMember(l,"BeforeBattleExp",get_BeforeBattleExp,set_BeforeBattleExp,false);
		addMember(l,"BeforeBattleContestLevel",get_BeforeBattleContestLevel,set_BeforeBattleContestLevel,false);
		addMember(l,"BeforeBattleContestPoint",get_BeforeBattleContestPoint,set_BeforeBattleContestPoint,false);
		addMember(l,"BeforeBattleCoin",get_BeforeBattleCoin,set_BeforeBattleCoin,false);
		addMember(l,"BeforeBattleBlackDiamond",get_BeforeBattleBlackDiamond,set_BeforeBattleBlackDiamond,false);
		addMember(l,"firstLogin",get_firstLogin,set_firstLogin,false);
		// Instance is registered with a null setter, so it is read-only from Lua.
		addMember(l,"Instance",get_Instance,null,false);
		addMember(l,"IsLoaded",get_IsLoaded,set_IsLoaded,false);
		addMember(l,"CreateTime",get_CreateTime,set_CreateTime,false);
		addMember(l,"Pid",get_Pid,set_Pid,false);
		addMember(l,"Atype",get_Atype,set_Atype,false);
		addMember(l,"Soul",get_Soul,set_Soul,false);
		addMember(l,"Exp",get_Exp,set_Exp,false);
		addMember(l,"Level",get_Level,set_Level,false);
		addMember(l,"Genius",get_Genius,set_Genius,false);
		// TotalGenius is registered read-only: the setter slot is null.
		addMember(l,"TotalGenius",get_TotalGenius,null,false);
		addMember(l,"SkillPoint",get_SkillPoint,set_SkillPoint,false);
		addMember(l,"BlackDiamond",get_BlackDiamond,set_BlackDiamond,false);
		addMember(l,"Ingot",get_Ingot,set_Ingot,false);
		addMember(l,"Coin",get_Coin,set_Coin,false);
		addMember(l,"Stone",get_Stone,set_Stone,false);
		addMember(l,"CardSet",get_CardSet,set_CardSet,false);
		addMember(l,"Xcard",get_Xcard,set_Xcard,false);
		addMember(l,"MineXcard",get_MineXcard,set_MineXcard,false);
		addMember(l,"ResetXcardCount",get_ResetXcardCount,set_ResetXcardCount,false);
		addMember(l,"Name",get_Name,set_Name,false);
		addMember(l,"Photo",get_Photo,set_Photo,false);
		addMember(l,"SingleRecharge",get_SingleRecharge,set_SingleRecharge,false);
		// SingleRechargeList is read-only, while the SingleRecharge string above can be both read
		// and written.
		addMember(l,"SingleRechargeList",get_SingleRechargeList,null,false);
		addMember(l,"Photos",get_Photos,set_Photos,false);
		addMember(l,"CanUsePhotoList",get_CanUsePhotoList,null,false);
		addMember(l,"BattleStageCountJson",get_BattleStageCountJson,set_BattleStageCountJson,false);
		addMember(l,"VipLevel",get_VipLevel,set_VipLevel,false);
		addMember(l,"VipPoint",get_VipPoint,set_VipPoint,false);
		addMember(l,"ContestLevel",get_ContestLevel,set_ContestLevel,false);
		addMember(l,"ContestPoint",get_ContestPoint,set_ContestPoint,false);
		addMember(l,"ContestLevelLock",get_ContestLevelLock,set_ContestLevelLock,false);
		addMember(l,"BuyContestLockNum",get_BuyContestLockNum,set_BuyContestLockNum,false);
		addMember(l,"ContestGiftTm",get_ContestGiftTm,set_ContestGiftTm,false);
		addMember(l,"ContestWin",get_ContestWin,set_ContestWin,false);
		addMember(l,"ContestCount",get_ContestCount,set_ContestCount,false);
		addMember(l,"ContestCountWin",get_ContestCountWin,set_ContestCountWin,false);
		addMember(l,"VipGiftLevel",get_VipGiftLevel,set_VipGiftLevel,false);
		addMember(l,"OnlineGiftNum",get_OnlineGiftNum,set_OnlineGiftNum,false);
		addMember(l,"OnlineGiftTm",get_OnlineGiftTm,set_OnlineGiftTm,false);
		addMember(l,"OnlineGiftDura",get_OnlineGiftDura,set_OnlineGiftDura,false);
		// VipGiftTm is paired here even though its getter and setter are far apart in the class;
		// this line is the only place that joins them.
		addMember(l,"VipGiftTm",get_VipGiftTm,set_VipGiftTm,false);
		addMember(l,"BuyCoinNum",get_BuyCoinNum,set_BuyCoinNum,false);
		addMember(l,"BuyCoinTm",get_BuyCoinTm,set_BuyCoinTm,false);
		addMember(l,"TaskNum",get_TaskNum,set_TaskNum,false);
		addMember(l,"TaskTime",get_TaskTime,set_TaskTime,false);
		addMember(l,"Stage",get_Stage,set_Stage,false);
		addMember(l,"StageReward",get_StageReward,set_StageReward,false);
		addMember(l,"EliteStage",get_EliteStage,set_EliteStage,false);
		addMember(l,"EliteStageReward",get_EliteStageReward,set_EliteStageReward,false);
		addMember(l,"ElitePoint",get_ElitePoint,set_ElitePoint,false);
		addMember(l,"ElitePointBuy",get_ElitePointBuy,set_ElitePointBuy,false);
		addMember(l,"Fragment",get_Fragment,set_Fragment,false);
		addMember(l,"SignInNum",get_SignInNum,set_SignInNum,false);
		addMember(l,"SignInTm",get_SignInTm,set_SignInTm,false);
		addMember(l,"MonthCardEnd",get_MonthCardEnd,set_MonthCardEnd,false);
		addMember(l,"MonthCardTm",get_MonthCardTm,set_MonthCardTm,false);
		addMember(l,"Opponent",get_Opponent,set_Opponent,false);
		addMember(l,"Token",get_Token,set_Token,false);
		addMember(l,"BootcampStep",get_BootcampStep,set_BootcampStep,false);
		addMember(l,"ShowCardNum",get_ShowCardNum,set_ShowCardNum,false);
		// ShowCard is write-only: the getter slot is null.
		addMember(l,"ShowCard",null,set_ShowCard,false);
		addMember(l,"TrainBuy",get_TrainBuy,set_TrainBuy,false);
		addMember(l,"TrainLv",get_TrainLv,set_TrainLv,false);
		addMember(l,"TrainNum",get_TrainNum,set_TrainNum,false);
		addMember(l,"RefreshBuyGoods",get_RefreshBuyGoods,set_RefreshBuyGoods,false);
		addMember(l,"Lottery",get_Lottery,set_Lottery,false);
		// MakeCard is write-only, and MakeCardList on the next line is read-only.
		addMember(l,"MakeCard",null,set_MakeCard,false);
		addMember(l,"MakeCardList",get_MakeCardList,null,false);
		// MakeCardChip is write-only, and MakeCardChipList below is read-only.
		addMember(l,"MakeCardChip",null,set_MakeCardChip,false);
		addMember(l,"Recruiter",get_Recruiter,set_Recruiter,false);
		addMember(l,"MakeCardChipList",get_MakeCardChipList,null,false);
		addMember(l,"MakeCardPoint",get_MakeCardPoint,set_MakeCardPoint,false);
		addMember(l,"MakeCardBuy",get_MakeCardBuy,set_MakeCardBuy,false);
		addMember(l,"CardSetMaxCardCost",get_CardSetMaxCardCost,null,false);
		addMember(l,"SkillEquip",get_SkillEquip,set_SkillEquip,false);
		addMember(l,"SkillTips",get_SkillTips,set_SkillTips,false);
		addMember(l,"MinePower",get_MinePower,set_MinePower,false);
		addMember(l,"MinePowerBuy",get_MinePowerBuy,set_MinePowerBuy,false);
		addMember(l,"Iron",get_Iron,set_Iron,false);
		addMember(l,"MineQuery",get_MineQuery,set_MineQuery,false);
		addMember(l,"MineQueryNum",get_MineQueryNum,set_MineQueryNum,false);
		// From here to the end, every property is registered with a null setter, so scripts can
		// read these values but not assign them.
		addMember(l,"NextCardSetCostLevel",get_NextCardSetCostLevel,null,false);
		addMember(l,"ShowCardList",get_ShowCardList,null,false);
		addMember(l,"ArtPath",get_ArtPath,null,false);
		addMember(l,"PhotoPath",get_PhotoPath,null,false);
		addMember(l,"ContestTitle",get_ContestTitle,null,false);
		addMember(l,"ContestWinRate",get_ContestWinRate,null,false);
		addMember(l,"IsInBattle",get_IsInBattle,null,false);
		addMember(l,"FightStage",get_FightStage,null,false);
		addMember(l,"FightStageReward",get_FightStageReward,null,false);
		// Closes the registration by building the metatable. The constructor delegate makes
		// calling PlayerData from Lua create a new object, and typeof(PlayerData) ties the table
		// to the .NET type. It must stay after all addMember calls.
		createTypeMetatable(l,new LuaCSFunction(constructor), typeof(PlayerData));
	}
}

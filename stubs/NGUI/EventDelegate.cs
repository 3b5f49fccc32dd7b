// Stand-in for NGUI's EventDelegate: a call to a method (from a delegate, or a target and a method name,
// invoked by reflection with its 'parameters'), kept in lists that Add/Set/Remove/Execute work on.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public UnityEngine.Object obj;
		public Type expectedType = typeof(void);
		object mValue;
		bool mHasValue;

		public object value
		{
			get
			{
				if (mHasValue) return mValue;
				if (obj == null) return null;
				if (expectedType == typeof(UnityEngine.GameObject) && obj is UnityEngine.Component) return ((UnityEngine.Component)obj).gameObject;
				if (typeof(UnityEngine.Component).IsAssignableFrom(expectedType) && !expectedType.IsInstanceOfType(obj) && obj is UnityEngine.GameObject)
					return ((UnityEngine.GameObject)obj).GetComponent(expectedType);
				return obj;
			}
			set { mValue = value; mHasValue = true; }
		}
	}

	public bool oneShot = false;

	object mTarget;
	MethodInfo mMethod;
	Delegate mDelegate;
	Parameter[] mParameters;

	public EventDelegate () { }
	public EventDelegate (Callback call) { Set(call); }
	// A method group whose method takes (optional) parameters; they are filled from 'parameters' when it runs.
	public EventDelegate (Delegate call) { Set(call); }
	public EventDelegate (UnityEngine.MonoBehaviour target, string methodName) { Set(target, methodName); }

	public bool isValid
	{
		get
		{
			if (mMethod == null) return false;
			UnityEngine.Object uo = mTarget as UnityEngine.Object;
			return ReferenceEquals(uo, null) || uo != null;
		}
	}

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				ParameterInfo[] pis = mMethod != null ? mMethod.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[pis.Length];
				for (int i = 0; i < pis.Length; ++i) mParameters[i] = new Parameter { expectedType = pis[i].ParameterType };
			}
			return mParameters;
		}
	}

	void Set (Delegate call)
	{
		mDelegate = call;
		mTarget = call != null ? call.Target : null;
		mMethod = call != null ? call.Method : null;
		mParameters = null;
	}

	void Set (UnityEngine.MonoBehaviour target, string methodName)
	{
		mDelegate = null;
		mTarget = target;
		mMethod = null;
		mParameters = null;
		for (Type t = target != null ? target.GetType() : null; t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == methodName) { mMethod = mi; break; }
	}

	public bool Execute ()
	{
		if (!isValid) return false;
		if (mDelegate is Callback) { ((Callback)mDelegate)(); return true; }
		ParameterInfo[] pis = mMethod.GetParameters();
		Parameter[] ps = parameters;
		object[] args = new object[pis.Length];
		for (int i = 0; i < pis.Length; ++i)
		{
			object v = ps[i].value;
			if (v == null && pis[i].HasDefaultValue) v = pis[i].DefaultValue;
			else if (v == null && pis[i].ParameterType.IsValueType) v = Activator.CreateInstance(pis[i].ParameterType);
			args[i] = v;
		}
		try
		{
			if (mDelegate != null) mDelegate.DynamicInvoke(args);
			else mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override bool Equals (object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Delegate)
		{
			Delegate d = (Delegate)obj;
			return mMethod == d.Method && Equals(mTarget, d.Target);
		}
		EventDelegate ed = obj as EventDelegate;
		return ed != null && mMethod == ed.mMethod && Equals(mTarget, ed.mTarget);
	}

	public override int GetHashCode () { return mMethod != null ? mMethod.GetHashCode() : 0; }

	// Runs every delegate of the list; one-shot ones are taken out after they ran. The list may change meanwhile.
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	static public bool IsValid (List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	static public EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	static public void Set (List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	static public void Add (List<EventDelegate> list, EventDelegate ev) { if (ev != null) Add(list, ev, ev.oneShot); }

	static public void Add (List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	static public bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	static public bool Remove (List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}

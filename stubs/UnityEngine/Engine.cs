// Stand-in for Unity's player loop: EngineHost (the host's handle on the stand-in), the frame loop,
// lifecycle calls by name, coroutines, Invoke, deferred Destroy, Instantiate, placeholders, scene loading; plus Time
// and the yield instructions (WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation, ResourceRequest).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's handle on the engine stand-in (Player, server and tests use it).</summary>
	public static class EngineHost
	{
		/// <summary>Scene name -> the root MonoBehaviour types; LoadLevel builds one placeholder GameObject per type.</summary>
		public static Func<string, Type[]> SceneTable;
		/// <summary>Called with each new prefab instance and its prefab name, and with each placeholder that gets a script
		/// and the script's name, before the scripts wake: the host adds the content the missing scene or prefab held.</summary>
		public static Action<GameObject, string> PlaceholderContent;
		/// <summary>The scene or prefab did not have that component on the placeholder: asking for it gives null there.</summary>
		public static void Lacks(GameObject go, Type type) => (go.lacks ??= new List<Type>()).Add(type);
		/// <summary>Optional build order of scene names, for Application.LoadLevel(int) / loadedLevel.</summary>
		public static string[] SceneNames = new string[0];
		/// <summary>Seconds that Time advances per Frame().</summary>
		public static float FixedStep = 0.05f;
		/// <summary>Folder of Application.persistentDataPath (PlayerPrefs file). Default: env GAME_DATA_DIR, else ~/.cardgame.</summary>
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0
			? d : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame");
		/// <summary>Folder whose &lt;path&gt;.txt/.json/.bytes/.lua files Resources.Load returns as TextAssets.</summary>
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Exceptions thrown by game code inside engine callbacks (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Set by Application.Quit().</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Clip name -> the methods its animation events call (the clips are not here; the host supplies
		/// them); Animation.Play sends them to the animated object when the clip ends.</summary>
		public static Func<string, string[]> AnimationEvents;
		/// <summary>True while Frame() runs.</summary>
		public static bool InFrame => Engine.inFrame;

		/// <summary>Loads a scene now (destroying all objects not marked DontDestroyOnLoad).</summary>
		public static void LoadScene(string name) => Engine.DoLoad(name);
		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, destroys, level loads.</summary>
		public static void Frame() => Engine.Frame();
		public static void RunFor(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / FixedStep - 1e-4));
			for (int i = 0; i < n && !QuitRequested; i++) Engine.Frame();
		}
		/// <summary>Destroys everything (also DontDestroyOnLoad objects and cached prefabs), time and frame count 0.</summary>
		public static void Reset() => Engine.Reset();
		/// <summary>Every GameObject of the scene (active and inactive), roots' trees depth first.</summary>
		public static IEnumerable<GameObject> AllObjects => Engine.SceneObjects(false);
		/// <summary>A key pressed: Input.GetKeyUp(key) holds in the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.Press(key);
		/// <summary>A tap at that screen point: the left mouse button goes down there in the next frame, up in the one after.</summary>
		public static void Tap(Vector2 screenPosition) => Input.Tap(screenPosition);
		/// <summary>The '/' path of an object from its root.</summary>
		public static string PathOf(GameObject go) => go == null ? null : go.transform.Path;
	}

	public static class Time
	{
		public static float time => (float)Engine.timeD;
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup => (float)Engine.realD;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine; yield it to wait until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal IEnumerator routine; internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait; internal double waitUntil; internal int yieldFrame; internal bool done, endOfFrame;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0f;
	}
	public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

	internal sealed class InvokeItem { internal MonoBehaviour target; internal string method; internal double time; internal float repeat; internal int frame; internal long seq; }

	internal static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeItem> invokes = new List<InvokeItem>();
		/// <summary>Animation clips playing: the events sent to the object when the clip ends.</summary>
		internal static readonly List<(Animation anim, string clip, double end)> clipsPlaying = new List<(Animation, string, double)>();
		static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		static readonly List<(string name, int index, AsyncOperation op, int frame)> asyncLoads = new List<(string, int, AsyncOperation, int)>();
		static string pendingLevel; static int pendingIndex = -1;
		internal static bool inFrame; internal static int frameCount; internal static double timeD, realD;
		static long invokeSeq; static int suspend;
		internal static string loadedLevelName = ""; internal static int loadedLevel = -1;
		const int MaxFillDepth = 2;

		// ---------- frame loop ----------
		internal static void Frame()
		{
			inFrame = true;
			try
			{
				frameCount++;
				float step = EngineHost.FixedStep;
				Time.deltaTime = step;
				timeD += step; realD += step;
				// Those starting this frame start in the order they woke, as in Unity (an instance wakes root first).
				foreach (MonoBehaviour mb in Live().Where(m => !m.started).OrderBy(m => m.woke).ToList())
					if (!mb.started && IsLive(mb)) { mb.started = true; if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null); }
				foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "FixedUpdate");
				foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update");
				RunCoroutines(false);
				RunInvokes();
				RunClipEvents();
				foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "LateUpdate");
				RunCoroutines(true);
				var due = destroyQueue.Where(d => d.time <= timeD + 1e-6).ToList();
				destroyQueue.RemoveAll(d => d.time <= timeD + 1e-6);
				foreach (var d in due) DestroyNow(d.obj);
				if (pendingLevel != null || pendingIndex >= 0)
				{
					string n = pendingLevel; int i = pendingIndex; pendingLevel = null; pendingIndex = -1;
					DoLoad(n ?? NameOf(i));
				}
				foreach (var a in asyncLoads.Where(a => a.frame < frameCount).ToList())
				{
					asyncLoads.Remove(a);
					DoLoad(a.name ?? NameOf(a.index));
					a.op.isDone = true;
				}
			}
			finally { inFrame = false; }
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (IsLive(mb)) yield return mb;
		}
		static bool IsLive(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy;

		internal static void Reset()
		{
			foreach (GameObject g in roots.ToList()) DestroyNow(g);
			foreach (GameObject p in Resources.cache.Values.OfType<GameObject>()) p.destroyed = true;
			Resources.cache.Clear();
			roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); clipsPlaying.Clear(); destroyQueue.Clear(); asyncLoads.Clear();
			calling.Clear(); pendingLevel = null; pendingIndex = -1; frameCount = 0; timeD = realD = 0; Time.deltaTime = 0;
			loadedLevelName = ""; loadedLevel = -1; EngineHost.QuitRequested = false; EngineHost.Errors.Clear(); Input.Clear();
			Random.InitState(Random.DefaultSeed); PlayerPrefs.Unload();
		}

		/// <summary>The scene's objects, roots' trees depth first; only those active in the hierarchy when asked.</summary>
		internal static List<GameObject> SceneObjects(bool activeOnly)
		{
			var all = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) if (!r.destroyed) Collect(r.tr, activeOnly, all);
			return all;
		}
		static void Collect(Transform t, bool activeOnly, List<GameObject> into)
		{
			if (activeOnly && !t.go.activeSelfFlag) return;
			into.Add(t.go);
			for (int i = 0; i < t.children.Count; i++) Collect(t.children[i], activeOnly, into);
		}

		// ---------- calls by name ----------
		sealed class Target { internal MethodInfo method; internal ParameterInfo[] ps; }
		static readonly Dictionary<(Type, string), Target[]> methodCache = new Dictionary<(Type, string), Target[]>();
		static readonly object[] noArgs = new object[0];
		static Target[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition() || SameSig(o, m)))
						list.Add(m);
			return methodCache[(type, name)] = list.Select(m => new Target { method = m, ps = m.GetParameters() }).ToArray();
		}
		static bool SameSig(MethodInfo a, MethodInfo b) =>
			a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));

		/// <summary>Picks the method taking the value (or taking nothing) and calls it.</summary>
		internal static object CallWith(Component target, string name, object value, out bool found)
		{
			found = false;
			Target[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return null;
			Target pick = null; object[] args = null;
			if (value != null) pick = ms.FirstOrDefault(m => m.ps.Length == 1 && m.ps[0].ParameterType.IsInstanceOfType(value));
			if (pick != null) args = new[] { value };
			else
			{
				pick = ms.FirstOrDefault(m => m.ps.Length == 0);
				if (pick != null) args = noArgs;
				else if (value == null)
				{
					pick = ms[0]; var p = pick.ps[0];
					args = new[] { p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null };
				}
			}
			if (pick == null) return null;
			found = true;
			calling.Push(target);
			try { return pick.method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (Exception e) { Report(e); }
			finally { calling.Pop(); }
			return null;
		}

		/// <summary>The components whose code the engine is running now (innermost on top).</summary>
		internal static readonly Stack<Component> calling = new Stack<Component>();

		/// <summary>Where an object that the scene "had" but nobody made belongs: the prefab instance or scene root
		/// around the component whose code is running, else the first scene root (of the loaded scene before a kept one).</summary>
		internal static GameObject PlaceholderHome()
		{
			foreach (Component c in calling)
				if (c.go != null && !c.destroyed)
					for (Transform t = c.go.tr; t != null; t = t.parentTr)
						if ((t.go.instanceRoot || t.go.sceneRoot) && t.go.placeholder && t.go.activeInHierarchy) return t.go;
			return roots.Where(r => r.placeholder && r.sceneRoot && !r.destroyed && r.activeInHierarchy).OrderBy(r => r.dontDestroy).FirstOrDefault();
		}

		internal static object Call(Component target, string name) => CallWith(target, name, null, out _);

		internal static void Report(Exception e)
		{
			EngineHost.Errors.Add(e);
			Debug.LogException(e);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) { CallWith(c, name, value, out bool f); any |= f; }
			return any;
		}

		// ---------- components and activation ----------
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || go.destroyed) return null;
			if (type == typeof(Transform)) return go.tr;
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
			{ Debug.LogError("AddComponent: cannot add " + type.Name); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && go.FindOwn(req) == null && !req.IsAbstract) AddComponent(go, req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			InitSerialized(c, go.placeholder && go.fillDepth < MaxFillDepth);
			if (c is MonoBehaviour && go.placeholder) EngineHost.PlaceholderContent?.Invoke(go, type.Name);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (suspend == 0 && go.activeInHierarchy) Awaken(mb);
			}
			return c;
		}

		/// <summary>GetComponent on a placeholder that lacks the component: the prefab "had" it.</summary>
		internal static Component AddMissing(GameObject go, Type type)
		{
			if (go.destroyed) return null;
			if (type.IsAbstract || type.IsInterface) type = Concrete(type);
			if (type == null || !typeof(Component).IsAssignableFrom(type)) return null;
			if (go.lacks != null && go.lacks.Exists(t => t.IsAssignableFrom(type))) return null;
			// it woke with its prefab instance or scene (before a component added to them later)
			Transform home = go.tr;
			while (home.parentTr != null && !home.go.instanceRoot && !home.go.sceneRoot) home = home.parentTr;
			Component c = AddComponent(go, type);
			if (c is MonoBehaviour mb) mb.woke = home.go.id;
			return c;
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; if (mb.woke == 0) mb.woke = ++Object.nextId; Call(mb, "Awake"); }
			Enable(mb);
		}
		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.enableSent || !mb.awoken || !mb.enabledFlag || mb.destroyed || !mb.go.activeInHierarchy) return;
			mb.enableSent = true;
			Call(mb, "OnEnable");
		}
		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.enableSent) return;
			mb.enableSent = false;
			Call(mb, "OnDisable");
		}

		/// <summary>Calls Awake/OnEnable or OnDisable down a tree whose active-in-hierarchy state may have changed.</summary>
		internal static void HierarchyActiveChanged(GameObject go, bool was)
		{
			if (suspend > 0) return;
			bool now = go.activeInHierarchy;
			if (was == now) return;
			foreach (GameObject g in go.tr.Walk().ToList())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (now) { if (g.activeInHierarchy) Awaken(mb); }
						else if (!g.activeInHierarchy) { Disable(mb); StopCoroutines(mb, co => true); }
					}
					else if (c is Animation anim && now && g.activeInHierarchy && anim.playAutomatically && anim.clip != null) anim.Play();
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
			&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		/// <summary>Serialized fields get what Unity's serializer gives them (empty string/array/list, curves, serializable
		/// classes); on a placeholder, null GameObject/Component fields get placeholder children named after the field,
		/// and asset fields (clips, textures...) blank assets.</summary>
		static void InitSerialized(Component c, bool fill)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				object v = null;
				try
				{
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1)
					{
						var a = Array.CreateInstance(ft.GetElementType(), fill && IsAsset(ft.GetElementType()) ? PlaceholderAssets : 0);
						for (int i = 0; i < a.Length; i++) a.SetValue(BlankAsset(ft.GetElementType(), f.Name + i), i);
						v = a;
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						var l = (IList)Activator.CreateInstance(ft);
						Type et = ft.GetGenericArguments()[0];
						if (fill && IsAsset(et)) for (int i = 0; i < PlaceholderAssets; i++) l.Add(BlankAsset(et, f.Name + i));
						v = l;
					}
					else if (ft == typeof(AnimationCurve)) v = fill ? AnimationCurve.Linear(0, 0, 1, 1) : new AnimationCurve();
					else if (fill && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))) v = FillField(c, f.Name, ft);
					else if (fill && IsAsset(ft)) v = BlankAsset(ft, f.Name);
					else if (!ft.IsValueType && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && (ft.Attributes & TypeAttributes.Serializable) != 0
						&& !ft.IsGenericType && ft.GetConstructor(Type.EmptyTypes) != null && ft.Assembly != typeof(object).Assembly)
						v = Activator.CreateInstance(ft);
				}
				catch (Exception e) { Report(e); }
				if (v != null) f.SetValue(c, v);
			}
		}

		/// <summary>A placeholder's serialized list or array of assets (clips, textures...) holds this many blank ones:
		/// the prefab had some, and the code indexes them.</summary>
		const int PlaceholderAssets = 8;
		static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)
			&& !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			|| t == typeof(Texture);
		static Object BlankAsset(Type t, string name)
		{
			Object o = t == typeof(Texture) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(t, true);
			o.objName = name;
			return o;
		}

		static object FillField(Component c, string field, Type ft)
		{
			if (ft != typeof(GameObject) && ft != typeof(Transform))
			{
				// A prefab cannot point at scene objects (singletons, scene roots), nor is a self-type field a child:
				// leave those for the code to set.
				if (ft.IsAbstract || ft.IsAssignableFrom(c.GetType()) || ft.IsAssignableFrom(typeof(Transform))) return null;
				Transform root = c.go.tr.root;
				bool singleton = ft.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == ft)
					|| ft.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(p => p.PropertyType == ft);
				foreach (GameObject g in singleton ? SceneObjects(false) : roots.ToList())
					if (!g.destroyed && !g.tr.IsChildOf(root) && g.FindOwn(ft) != null) return null;
				// a game script's field of the type of a script it sits under is its link to that container
				if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly && ft.Assembly.GetName().Name != "NGUI")
					for (Transform t = c.go.tr.parentTr; t != null; t = t.parentTr)
						if (t.go.FindOwn(ft) is Component up) return up;
			}
			GameObject child = c.go.tr.Find(field).gameObject;
			child.fillDepth = Math.Max(child.fillDepth, c.go.fillDepth + 1);
			if (ft == typeof(GameObject)) return child;
			if (ft == typeof(Transform)) return child.tr;
			return child.GetComponent(ft);
		}

		internal static GameObject MakePlaceholder(string name, Transform parent)
		{
			var g = new GameObject(name) { placeholder = true };
			if (parent != null) { g.fillDepth = parent.go.fillDepth; g.layer = parent.go.layer; g.tr.SetParent(parent, false); }
			return g;
		}

		// ---------- type lookup ----------
		static int asmCount; static Dictionary<string, Type> byName, byPrefab;
		static void ScanTypes()
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			if (byName != null && asms.Length == asmCount) return;
			asmCount = asms.Length; byName = new Dictionary<string, Type>(); byPrefab = new Dictionary<string, Type>();
			foreach (Assembly a in asms)
			{
				if (a.IsDynamic) continue;
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in ts)
				{
					if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
					byName.TryAdd(t.Name, t);
					if (typeof(MonoBehaviour).IsAssignableFrom(t)) byPrefab.TryAdd(PrefabKey(t.Name), t);
				}
			}
		}
		/// <summary>For an abstract component type (e.g. UITweener) the prefab had some concrete one: the first by name.</summary>
		static Type Concrete(Type abstractType)
		{
			ScanTypes();
			return byName.Values.Where(t => abstractType.IsAssignableFrom(t))
				.OrderBy(t => t.Assembly == abstractType.Assembly ? 0 : 1).ThenBy(t => t.Name, StringComparer.Ordinal).FirstOrDefault();
		}
		static string PrefabKey(string s) => s.Replace("_", "").ToLowerInvariant();
		internal static Type FindComponentType(string name) { ScanTypes(); return byName.TryGetValue(name, out Type t) ? t : null; }
		static Type PrefabScript(string prefabName) { ScanTypes(); return byPrefab.TryGetValue(PrefabKey(prefabName), out Type t) ? t : null; }

		// ---------- Instantiate ----------
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).go;
				var map = new Dictionary<Object, Object>();
				GameObject clone;
				suspend++;
				try
				{
					clone = CloneTree(src, null, map);
					clone.objName = src.objName + "(Clone)";
					clone.instanceRoot = src.isPrefab;
					foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
					// the copy is a root object, as in Unity (not the original's parent's child)
					clone.tr.parentTr = null;
					if (src.isPrefab && src.placeholder && PrefabScript(src.objName) is Type script && clone.FindOwn(script) == null)
						AddComponent(clone, script);
					if (src.isPrefab && src.placeholder) EngineHost.PlaceholderContent?.Invoke(clone, src.objName);
					if (position.HasValue) clone.tr.position = position.Value;
					if (rotation.HasValue) clone.tr.rotation = rotation.Value;
				}
				finally { suspend--; }
				HierarchyActiveChanged(clone, false);
				return original is GameObject ? clone : map[original];
			}
			var copy = (Object)original.MemberwiseCloneObject();
			copy.id = ++Object.nextId; copy.objName = original.objName + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.objName)
			{ activeSelfFlag = src.activeSelfFlag, tag = src.tag, layer = src.layer, placeholder = src.placeholder, fillDepth = src.fillDepth, hideFlags = src.hideFlags };
			if (parent != null) g.tr.SetParent(parent, false);
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			map[src] = g; map[src.tr] = g.tr;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				if (n is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform child in src.tr.children.ToList()) if (!child.go.destroyed) CloneTree(child.go, g.tr, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine ? !f.IsInitOnly : Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		// ---------- Destroy ----------
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj.destroyed) return;
			destroyQueue.Add((obj, timeD + Math.Max(0f, t)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				bool was = go.activeInHierarchy;
				var tree = go.tr.Walk().ToList();
				// deactivated before its OnDestroy calls, as Unity does (a lookup from them no longer finds it)
				if (was) { go.activeSelfFlag = false; HierarchyActiveChanged(go, true); }
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is MonoBehaviour mb) { if (mb.awoken) Call(mb, "OnDestroy"); Forget(mb); }
						c.destroyed = true;
					}
					g.destroyed = true;
				}
				go.activeSelfFlag |= was;
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
				roots.Remove(go);
			}
			else if (obj is Transform t) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject " + t.name); }
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Disable(mb);
					if (mb.awoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
				c.go?.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			behaviours.Remove(mb);
			StopCoroutines(mb, co => true);
			invokes.RemoveAll(i => i.target == mb);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
			{ Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				calling.Push(co.owner);
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); moved = false; co.stack.Clear(); }
				finally { calling.Pop(); }
				if (co.done) return;
				if (!moved)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
					continue;
				}
				object y = top.Current;
				co.wait = null; co.endOfFrame = false; co.waitUntil = 0; co.yieldFrame = frameCount;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.waitUntil = timeD + w.seconds;
				else if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is Coroutine || y is WWW || y is AsyncOperation) co.wait = y;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.wait is Coroutine c) return c.done;
			if (frameCount <= co.yieldFrame) return false;
			if (co.wait is WWW www) return www.isDone;
			if (co.wait is AsyncOperation op) return op.isDone;
			return timeD + 1e-6 >= co.waitUntil;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (endOfFrame ? co.endOfFrame : !co.endOfFrame && Ready(co)) Step(co);
			}
		}

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
			invokes.Add(new InvokeItem { target = target, method = method, time = timeD + Math.Max(0f, time), repeat = repeat, frame = frameCount, seq = invokeSeq++ });

		static void RunClipEvents()
		{
			foreach (var p in clipsPlaying.Where(c => c.end <= timeD + 1e-6).ToList())
			{
				clipsPlaying.Remove(p);
				if (p.anim.destroyed || p.anim.go == null) continue;
				foreach (string method in EngineHost.AnimationEvents?.Invoke(p.clip) ?? new string[0])
					Send(p.anim.go, method, null);
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeItem it in invokes.Where(i => i.time <= timeD + 1e-6 && i.frame < frameCount).OrderBy(i => i.time).ThenBy(i => i.seq).ToList())
			{
				if (!invokes.Contains(it)) continue;
				if (it.target.destroyed) { invokes.Remove(it); continue; }
				if (it.repeat > 0) { it.time += it.repeat; it.frame = frameCount; } else invokes.Remove(it);
				CallWith(it.target, it.method, null, out bool found);
				if (!found) { Debug.LogError("Trying to Invoke method: " + it.target.GetType().Name + "." + it.method + " couldn't be called."); invokes.Remove(it); }
			}
		}

		// ---------- scenes ----------
		static string NameOf(int index) => index >= 0 && index < EngineHost.SceneNames.Length ? EngineHost.SceneNames[index] : null;
		internal static void LoadLevel(string name, int index)
		{
			if (inFrame) { pendingLevel = name; pendingIndex = index; }
			else DoLoad(name ?? NameOf(index));
		}
		internal static AsyncOperation LoadLevelAsync(string name, int index)
		{
			var op = new AsyncOperation();
			asyncLoads.Add((name, index, op, frameCount));
			return op;
		}

		internal static void DoLoad(string name)
		{
			if (name == null) { Debug.LogError("LoadLevel: unknown scene"); return; }
			Type[] types = null;
			try { types = EngineHost.SceneTable?.Invoke(name); } catch (Exception e) { Report(e); }
			// as Unity, an unknown scene is an error and the current scene stays
			if (types == null) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in roots.ToList()) if (!g.dontDestroy && !g.destroyed) DestroyNow(g);
			destroyQueue.RemoveAll(d => d.obj.destroyed);
			loadedLevelName = name;
			loadedLevel = Array.IndexOf(EngineHost.SceneNames, name);
			var made = new List<GameObject>();
			foreach (Type t in types)
			{
				var g = new GameObject(t.Name) { placeholder = true, sceneRoot = true, activeSelfFlag = false };
				AddComponent(g, t);
				made.Add(g);
			}
			// as in Unity, a scene's objects are all active before the first of them wakes
			foreach (GameObject g in made) g.activeSelfFlag = true;
			foreach (GameObject g in made) HierarchyActiveChanged(g, false);
		}
	}

	public partial class Object { internal object MemberwiseCloneObject() => MemberwiseClone(); }
}

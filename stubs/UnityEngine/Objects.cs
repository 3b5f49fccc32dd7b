// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Transform, Behaviour, MonoBehaviour):
// a hierarchy with fake null, components found and added by type, placeholders built on demand,
// and the lifecycle/coroutine/Invoke/SendMessage calls by name that the frame loop in Engine.cs drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		internal static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		internal string objName;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => objName;
		internal virtual void SetName(string v) { objName = v; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() => id;
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if ((object)obj != null) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
		public static T Instantiate<T>(T original) => (T)(object)Engine.Instantiate((Object)(object)original, null, null);

		public static T FindObjectOfType<T>() => (T)(object)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			if (type == typeof(GameObject)) return Engine.SceneObjects(true).FirstOrDefault();
			foreach (GameObject r in Engine.roots.ToArray())
				if (!r.destroyed && FindIn(r.tr, type) is Component c) return c;
			return null;
		}
		static Component FindIn(Transform t, Type type)
		{
			if (!t.go.activeSelfFlag) return null;
			foreach (Component c in t.go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			for (int i = 0; i < t.children.Count; i++) if (FindIn(t.children[i], type) is Component c) return c;
			return null;
		}
		public static T[] FindObjectsOfType<T>() => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return Engine.SceneObjects(true).ToArray();
			var list = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects(true))
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			// the array's element type is the asked type, as Unity's (callers cast it to T[])
			var a = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			list.CopyTo(a);
			return a;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeSelfFlag = true;
		internal bool placeholder, isPrefab, dontDestroy;
		// component types the scene or prefab did not have on this placeholder (EngineHost.Lacks)
		internal List<Type> lacks;
		internal int fillDepth;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool prefab)
		{
			objName = name;
			isPrefab = prefab;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!prefab) Engine.roots.Add(this);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public string tag { get => tagValue; set => tagValue = value ?? "Untagged"; }
		public int layer { get; set; }
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTr)
				{
					if (!t.go.activeSelfFlag) return false;
					if (t.parentTr == null) return !t.go.isPrefab && !t.go.destroyed;
				}
				return false;
			}
		}
		internal bool InScene => !tr.root.gameObject.isPrefab;

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			Engine.HierarchyActiveChanged(this, was);
		}

		// Components
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return placeholder ? Engine.AddMissing(this, type) : null;
		}
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		internal Component FindOwn(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject g in tr.Walk())
				if (includeInactive || g.activeInHierarchy || g == this)
				{
					Component c = g.FindOwn(type);
					if (c != null) return c;
				}
			return placeholder ? Engine.AddMissing(this, type) : null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = tr; t != null; t = t.parentTr)
			{
				Component c = t.go.FindOwn(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject g in tr.Walk())
				if (includeInactive || g.activeInHierarchy || g == this) list.AddRange(g.components.OfType<T>());
			return list.ToArray();
		}

		public T AddComponent<T>() => (T)(object)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Engine.AddComponent(this, type);
		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent: no component type named " + className); return null; }
			return AddComponent(t);
		}

		// Legacy shortcut properties
		public Animation animation => GetComponent<Animation>();
		public Collider2D collider2D => GetComponent<Collider2D>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();

		// Messages
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in tr.Walk().ToList()) any |= Engine.Send(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in tr.Ancestors().ToList()) any |= Engine.Send(g, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver on " + name);
		}

		// Finding
		/// <summary>Active object by name, or by path ("A/B": B whose parent is A). On a miss the path is made as
		/// placeholder children (the scene "had" it) under the prefab instance or scene root whose code is asking,
		/// else under the first scene root.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects(true))
			{
				if (g.objName != parts[parts.Length - 1]) continue;
				Transform t = g.tr; bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentTr; ok = t != null && t.go.objName == parts[i]; }
				if (ok && (!name.StartsWith("/") || t.parentTr == null)) return g;
			}
			GameObject root = Engine.PlaceholderHome();
			return root == null ? null : root.tr.Find(name.Trim('/'))?.gameObject;
		}
		internal bool sceneRoot, instanceRoot;
		public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects(true).FirstOrDefault(g => g.tagValue == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects(true).Where(g => g.tagValue == tag).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal override string GetName() => go?.objName;
		internal override void SetName(string v) { if (go != null) go.objName = v; }

		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public string tag { get => go.tag; set => go.tag = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type, false);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public Animation animation => go.animation;
		public Collider2D collider2D => go.collider2D;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;
		public Camera camera => go.camera;

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) { if (value) Engine.Enable(mb); else Engine.Disable(mb); }
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started, enableSent;
		internal int woke;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Engine.CallWith(this, methodName, value, out bool found);
			if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name); return null; }
			return r is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		public bool IsInvoking() => Engine.invokes.Any(i => i.target == this);
		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.target == this && i.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		// World position is kept simply: parent's position + localPosition.
		public Vector3 position
		{
			get => parentTr == null ? localPos : parentTr.position + localPos;
			set => localPos = parentTr == null ? value : value - parentTr.position;
		}
		public Quaternion rotation
		{
			get => parentTr == null ? localRot : parentTr.rotation * localRot;
			set => localRot = parentTr == null ? value : Inverse(parentTr.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles, Space.Self);
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public Vector3 InverseTransformPoint(Vector3 p) => p - position;
		public Vector3 TransformPoint(Vector3 p) => position + p;

		// Hierarchy
		public Transform parent { get => parentTr; set => SetParent(value, true); }
		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || p == parentTr) return;
			Vector3 world = position;
			bool was = go.activeInHierarchy;
			if (parentTr != null) parentTr.children.Remove(this); else Engine.roots.Remove(go);
			parentTr = p;
			if (p != null) p.children.Add(this); else if (!go.isPrefab) Engine.roots.Add(go);
			if (worldPositionStays) position = world;
			Engine.HierarchyActiveChanged(go, was);
		}
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		internal bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

		/// <summary>Child at a '/' path. Under a placeholder object a missing child is made as a placeholder.</summary>
		public Transform Find(string path)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.objName == part && !c.go.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!t.go.placeholder) return null;
					next = Engine.MakePlaceholder(part, t).tr;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		// Unity's enumerator walks the live child list by index.
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		internal IEnumerable<GameObject> Walk()
		{
			yield return go;
			for (int i = 0; i < children.Count; i++)
				foreach (GameObject g in children[i].Walk()) yield return g;
		}
		internal IEnumerable<GameObject> Ancestors() { for (Transform t = this; t != null; t = t.parentTr) yield return t.go; }
		internal string Path => parentTr == null ? go.objName : parentTr.Path + "/" + go.objName;
	}
}

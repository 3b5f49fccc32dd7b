// Stand-in for Unity's built-in components and assets that the game touches: Camera (plain math), Animation and
// AudioSource (silent, nothing plays), Renderer/Material/TextMesh, colliders (enabled flags), Physics (no hits),
// textures/fonts/clips (blank), lightmaps, Android bridge (inert), attributes and small enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, RGBA4444 = 13, ETC_RGB4 = 34 }
	public enum KeyCode { None = 0, Return = 13 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera; a scene always had one, so one is made when none exists.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects(true))
					if (g.tag == "MainCamera" && g.FindOwn(typeof(Camera)) is Camera c && c.enabled) return c;
				var cam = Engine.MakePlaceholder("Main Camera", null);
				cam.tag = "MainCamera";
				return cam.AddComponent<Camera>();
			}
		}
		public float orthographicSize { get; set; } = 1f;
		// Plain math: screen pixels are world units; viewport is screen divided by its size.
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -10f), Vector3.forward);
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		public Vector3 ViewportToWorldPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray, out hitInfo);
		public static bool Raycast(Vector3 origin, Vector3 direction) => false;
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get => offset; set => offset = value; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float frameRate { get; set; } = 60f;
	}

	/// <summary>Legacy Animation: nothing moves; clips have a length of one second, and the events the host names
	/// for a clip (EngineHost.AnimationEvents) are sent to the object when it ends (Play/Stop cut a clip short).</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }
		/// <summary>The clip plays when the object becomes active (as the scene or prefab starts).</summary>
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying => false;
		public bool IsPlaying(string name) => false;
		public bool Play() => clip == null || Play(clip.name);
		public bool Play(string animation)
		{
			Stop();
			if (animation != null) Engine.clipsPlaying.Add((this, animation, Engine.timeD + GetClip(animation).length));
			return true;
		}
		public void Stop() => Engine.clipsPlaying.RemoveAll(c => c.anim == this);
		public void Stop(string name) => Engine.clipsPlaying.RemoveAll(c => c.anim == this && c.clip == name);
		public AnimationClip GetClip(string name)
		{
			if (name == null) return null;
			if (!clips.TryGetValue(name, out AnimationClip c)) clips[name] = c = new AnimationClip { name = name };
			return c;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Curve evaluated piecewise linearly between its keys (0 when it has none).</summary>
	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> k = new List<Keyframe>();
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { get => k.ToArray(); set { k.Clear(); if (value != null) k.AddRange(value.OrderBy(x => x.time)); } }
		public int length => k.Count;
		public Keyframe this[int index] => k[index];
		public float Evaluate(float time)
		{
			if (k.Count == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Count; i++)
				if (time <= k[i].time)
				{
					float span = k[i].time - k[i - 1].time;
					return span <= 0 ? k[i].value : k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / span;
				}
			return k[k.Count - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => Linear(timeStart, valueStart, timeEnd, valueEnd);
	}

	public class AudioClip : Object
	{
		public float length => 0f;
	}
	/// <summary>Silent: remembers its settings, plays nothing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		protected Texture() { }
		public int width { get => w; set => w = value; }
		public int height { get => h; set => h = value; }
		public WrapMode wrapMode { get; set; }
	}
	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { w = width; h = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public TextureFormat format { get; } = TextureFormat.RGBA32;
	}
	public class Font : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; }
		public Texture mainTexture { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
	}
	public abstract class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
	}
	public class MeshRenderer : Renderer { }
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	/// <summary>Inert Android bridge: calls do nothing, GetStatic of an object gives an inert object.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default(T);
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

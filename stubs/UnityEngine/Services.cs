// Stand-in for Unity's services: Application (levels load through the scene table of EngineHost), Resources
// (real text files or placeholder prefabs), PlayerPrefs (kept in a file), WWW (real HTTP GET), TextAsset, Debug
// (to stderr), Screen and Input (keys and taps the host feeds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string loadedLevelName => Engine.loadedLevelName;
		public static int loadedLevel => Engine.loadedLevel;
		public static void LoadLevel(string name) => Engine.LoadLevel(name, -1);
		public static void LoadLevel(int index) => Engine.LoadLevel(null, index);
		public static AsyncOperation LoadLevelAsync(string levelName) => Engine.LoadLevelAsync(levelName, -1);
		public static AsyncOperation LoadLevelAsync(int index) => Engine.LoadLevelAsync(null, index);
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray()) if (!mb.destroyed) Engine.Call(mb, "OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
		public static void OpenURL(string url) => Console.Error.WriteLine("[Application.OpenURL] " + url);
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { data = bytes; objName = name; }
		public byte[] bytes => data;
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExts = { ".txt", ".json", ".bytes", ".lua", ".xml", ".csv", "" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) => (T)(object)Load(path, typeof(T));
		/// <summary>A TextAsset read from EngineHost.ResourcesPath when such a file exists; else a placeholder prefab
		/// (GameObject, or its component when a component type is asked), or a blank texture/clip/material/font.</summary>
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in textExts)
				{
					string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file), last);
				}
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!cache.TryGetValue(path, out Object o) || o.destroyed)
					cache[path] = o = new GameObject(last, true) { placeholder = true };
				return type == typeof(Object) || type == typeof(GameObject) ? o : ((GameObject)o).GetComponent(type);
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
			string key = type.FullName + ":" + path;
			if (!cache.TryGetValue(key, out Object blank) || blank.destroyed)
			{
				blank = type == typeof(Texture) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(type, true);
				blank.objName = last;
				cache[key] = blank;
			}
			return blank;
		}
		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type), isDone = true };
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	/// <summary>Key/value store kept in EngineHost.PersistentDataPath/playerprefs.txt (written on each change).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string PrefsFile => Path.Combine(EngineHost.PersistentDataPath, "playerprefs.txt");
		internal static void Unload() { values = null; loadedFrom = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == PrefsFile) return values;
				values = new Dictionary<string, object>(); loadedFrom = PrefsFile;
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[k] = i;
						else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[k] = f;
						else if (p[0] == "s") values[k] = v;
					}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(PrefsFile, sb.ToString());
		}
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>A real HTTP GET on a background task; `yield return www` waits until it is done.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await http.GetAsync(url).ConfigureAwait(false))
					{
						data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
				done = true;
			});
		}
		public bool isDone => done;
		public float progress => done ? 1f : 0f;
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => done ? new TextAsset(data, "").text : "";
		public Texture2D texture => done && err == null ? new Texture2D(2, 2) : null;
		public void Dispose() { }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	/// <summary>The device as the host feeds it (EngineHost.PressKey, EngineHost.Tap): a key pressed is released in
	/// the next frame; a tap puts the pointer (the left mouse button) down in the next frame and up in the one after.
	/// No touches.</summary>
	public static class Input
	{
		static Vector3 pointer;
		static int pointerDown = -1, pointerUp = -1, keyUpFrame = -1;
		static KeyCode keyUp;
		public static Vector3 mousePosition => pointer;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => new Touch();
		public static bool GetMouseButtonDown(int button) => button == 0 && Engine.frameCount == pointerDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Engine.frameCount == pointerUp;
		public static bool GetKeyUp(KeyCode key) => key == keyUp && Engine.frameCount == keyUpFrame;
		internal static void Press(KeyCode key) { keyUp = key; keyUpFrame = Engine.frameCount + 1; }
		internal static void Tap(Vector2 screenPosition) { pointer = screenPosition; pointerDown = Engine.frameCount + 1; pointerUp = Engine.frameCount + 2; }
		internal static void Clear() { pointerDown = pointerUp = keyUpFrame = -1; }
	}
}

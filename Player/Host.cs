using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
    // Unity's part of the game: the settings, the Loader scene, the frames, and the typed commands
    // a user plays with: show, click PATH, type PATH TEXT, drag PATH PATH, touch PATH, key NAME,
    // wait SECONDS, scene, quit.
    // PATH is a '/' path of GameObject names from a scene root, e.g. LoaderMain/AnchorBottom/ClickLogin.
    public class Host
    {
        // Real milliseconds slept per frame, so that the server's replies come in between frames.
        public int FrameSleepMs = 2;

        // Frames keep to real time (game time never runs ahead of the clock), so that a typed
        // `wait` leaves the server and the web server their real time to answer.
        public bool RealTime;

        private readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        private double gameSeconds;

        // Frames run after click/type/drag, so that their effects (and quick replies) show.
        public float SettleSeconds = 0.5f;

        private int errorsSeen;

        public bool QuitRequested { get; private set; }

        // Settings: the game server, the sign-in account, the data folder (PlayerPrefs, patches).
        public Host(string host, int port, string account, string dataDir = null, string updateUrl = null)
        {
            Server.address = host;
            Server.port = port;
            Server.updateUrl = updateUrl ?? string.Format("http://{0}:{1}/update/{{0}}?", host, port + 1);
            PlatformBinding.Account = account ?? string.Empty;
            if (!string.IsNullOrEmpty(dataDir))
            {
                EngineHost.PersistentDataPath = dataDir;
            }
            EngineHost.SceneTable = Scenes.Table;
            EngineHost.PlaceholderContent = Prefabs.Build;
            EngineHost.SceneNames = Scenes.Roots.Keys.ToArray();
            EngineHost.AnimationEvents = Animations.Of;
        }

        // Loads the first scene and runs its first frame.
        public void Boot()
        {
            errorsSeen = EngineHost.Errors.Count;
            EngineHost.LoadScene("Loader");
            Step();
        }

        // One frame, then the scene's child scripts.
        public void Step()
        {
            Scenes.Complete(Application.loadedLevelName);
            // what a typed command made since the last frame is wired before its Start, as its prefab was
            Prefabs.Wire();
            EngineHost.Frame();
            Scenes.Complete(Application.loadedLevelName);
            Prefabs.Wire();
            gameSeconds += EngineHost.FixedStep;
            if (RealTime)
            {
                double ahead = gameSeconds - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep((int)(ahead * 1000));
                }
                else if (ahead < -1)
                {
                    gameSeconds = clock.Elapsed.TotalSeconds;
                }
            }
            else if (FrameSleepMs > 0)
            {
                Thread.Sleep(FrameSleepMs);
            }
        }

        public void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / EngineHost.FixedStep - 1e-4));
            for (int i = 0; i < n; ++i)
            {
                Step();
            }
        }

        // Runs frames until the condition holds or the seconds (of game time) have passed.
        public bool RunUntil(Func<bool> done, float seconds)
        {
            float end = Time.time + seconds;
            while (!done())
            {
                if (Time.time >= end)
                {
                    return false;
                }
                Step();
            }
            return true;
        }

        public string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return string.Empty;
            }
            string[] words = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string output;
            try
            {
                output = Run(command, rest);
            }
            catch (ArgumentException e)
            {
                output = "error: " + e.Message;
            }
            return output + Errors();
        }

        private string Run(string command, string rest)
        {
            switch (command)
            {
            case "show":
                return Show();
            case "scene":
                return Application.loadedLevelName;
            case "wait":
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    throw new ArgumentException("wait SECONDS");
                }
                Run(seconds);
                return string.Empty;
            case "click":
                UICamera.Click(Need(rest));
                Run(SettleSeconds);
                return string.Empty;
            case "type":
            {
                // type PATH TEXT (no TEXT: the input is emptied; on a slider, TEXT is its value 0..1);
                // the longest PATH that names an object
                int split = rest.Length;
                while (split > 0 && Find(rest.Substring(0, split)) == null)
                {
                    split = rest.LastIndexOf(' ', split - 1);
                }
                string path = split <= 0 ? rest : rest.Substring(0, split);
                GameObject target = Need(path);
                string text = split <= 0 || split >= rest.Length ? string.Empty : rest.Substring(split + 1);
                UISlider[] sliders = target.GetComponents<UISlider>();
                float number;
                if (sliders.Length > 0 && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    // a slider takes the number (0..1) as its value, firing onChange, as dragging its thumb there does
                    sliders[0].value = number;
                }
                else
                {
                    UICamera.Type(target, text);
                }
                Run(SettleSeconds);
                return string.Empty;
            }
            case "drag":
            {
                // drag PATH PATH: the split where both paths name objects (names may hold spaces)
                int split = rest.IndexOf(' ');
                while (split > 0 && (Find(rest.Substring(0, split)) == null || Find(rest.Substring(split + 1)) == null))
                {
                    split = rest.IndexOf(' ', split + 1);
                }
                if (split <= 0)
                {
                    throw new ArgumentException("drag PATH PATH: no two active objects there");
                }
                UICamera.Drag(Need(rest.Substring(0, split)), Need(rest.Substring(split + 1)));
                Run(SettleSeconds);
                return string.Empty;
            }
            case "key":
            {
                // key NAME: a key pressed and released (scripts that read Input.GetKeyUp see it)
                KeyCode key;
                if (!Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                {
                    throw new ArgumentException("key NAME (" + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")");
                }
                EngineHost.PressKey(key);
                Run(SettleSeconds);
                return string.Empty;
            }
            case "touch":
            {
                // touch PATH: the pointer goes down on the object and up again (what scripts that read
                // the pointer themselves see; click is what NGUI makes of a tap)
                Vector3 p = Need(rest).transform.position;
                EngineHost.Tap(Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(p) : (Vector2)p);
                Run(SettleSeconds);
                return string.Empty;
            }
            case "quit":
                QuitRequested = true;
                return string.Empty;
            default:
                throw new ArgumentException("unknown command " + command + " (show, click PATH, type PATH TEXT, drag PATH PATH, touch PATH, key NAME, wait SECONDS, scene, quit)");
            }
        }

        // Exceptions the game raised in the meantime (logged and swallowed by the engine, as Unity does).
        private string Errors()
        {
            StringBuilder sb = new StringBuilder();
            while (errorsSeen < EngineHost.Errors.Count)
            {
                Exception e = EngineHost.Errors[errorsSeen++];
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                sb.Append("\n! ").Append(e.GetType().Name).Append(": ").Append(e.Message);
                string where = string.Empty;
                foreach (string frame in (e.StackTrace ?? string.Empty).Split('\n'))
                {
                    where = frame.Trim();
                    if (!where.StartsWith("at System."))
                    {
                        break;
                    }
                }
                if (where.Length > 0)
                {
                    sb.Append(" (").Append(where).Append(')');
                }
            }
            return sb.ToString();
        }

        private static GameObject Need(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                throw new ArgumentException("no active object " + path);
            }
            return go;
        }

        public static GameObject FindRoot(string name)
        {
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go != null && go.transform.parent == null && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        // The active object at a '/' path of names from a root (no placeholder is made on the way);
        // "Name#2" is the second active one of same-named siblings, as Show writes it.
        public static GameObject Find(string path)
        {
            string[] names = path.Trim('/').Split('/');
            List<Transform> level = new List<Transform>();
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go != null && go.transform.parent == null && go.activeInHierarchy)
                {
                    level.Add(go.transform);
                }
            }
            Transform found = null;
            for (int i = 0; i < names.Length; ++i)
            {
                string name = names[i];
                int nth = 1, hash = name.LastIndexOf('#');
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
                {
                    name = name.Substring(0, hash);
                }
                found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
                if (found == null)
                {
                    return null;
                }
                level = new List<Transform>();
                for (int c = 0; c < found.childCount; ++c)
                {
                    level.Add(found.GetChild(c));
                }
            }
            return found.gameObject;
        }

        // Every active object's path with what a user sees of it.
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene ").Append(Application.loadedLevelName);
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                sb.Append('\n').Append(PathOf(go.transform));
                string seen = Describe(go);
                if (seen.Length > 0)
                {
                    sb.Append(' ').Append(seen);
                }
            }
            return sb.ToString();
        }

        // The path Find takes: names from the root, "#n" for the n-th of same-named active siblings.
        private static string PathOf(Transform t)
        {
            IEnumerable<Transform> siblings = t.parent == null
                ? EngineHost.AllObjects.Where(g => g != null && g.transform.parent == null).Select(g => g.transform)
                : Enumerable.Range(0, t.parent.childCount).Select(c => t.parent.GetChild(c));
            int nth = siblings.Where(s => s.name == t.name && s.gameObject.activeInHierarchy).TakeWhile(s => s != t).Count() + 1;
            string name = nth > 1 ? t.name + "#" + nth : t.name;
            return t.parent == null ? name : PathOf(t.parent) + "/" + name;
        }

        private static string Describe(GameObject go)
        {
            List<string> parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is UILabel)
                {
                    parts.Add("label=\"" + ((UILabel)c).text + "\"");
                }
                else if (c is UIInput)
                {
                    parts.Add("input=\"" + ((UIInput)c).value + "\"");
                }
                else if (c is UISprite)
                {
                    parts.Add("sprite=" + ((UISprite)c).spriteName);
                }
                else if (c is UIToggle)
                {
                    parts.Add("toggle=" + (((UIToggle)c).value ? "on" : "off"));
                }
                else if (c is UIButton)
                {
                    parts.Add(((UIButton)c).isEnabled ? "button" : "button(disabled)");
                }
            }
            return string.Join(" ", parts);
        }
    }
}

// The host: plays the engine's part. It builds the base scene, registers the scene and prefab builders, steps frames
// of simulated time and carries out the typed commands (show, click, type, drag, wait, back, pause, resume, credit, sample, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public class GameHost
    {
        /// <summary>Frames stepped after every command.</summary>
        public const int FramesPerCommand = 5;

        public string DataDir { get; }
        public bool DebugMode { get; }
        public GameObject BaseRoot { get; private set; }
        /// <summary>The local stand-in server (ads, billing, coupons, time); it outlives a restart of the game.</summary>
        public StandIns.LocalServer Server { get; private set; }

        /// <summary>Whether the game takes its images from asset bundles (baseObj.IsResourceFromBundle), as the shipped
        /// game's base scene sets it (on unless turned off).</summary>
        public bool Bundles { get; set; } = true;

        public GameHost(string dataDir = null, bool debugMode = false)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            DebugMode = debugMode;
        }

        /// <summary>Starts the game as the engine would: a fresh engine, the saved data under DataDir, the base scene.</summary>
        public GameHost Boot()
        {
            StaticState.Restore();
            EngineLoop.Reset();
            Application.ResetState();
            Application.persistentDataPath = Path.Combine(DataDir, "data");
            Application.temporaryCachePath = Path.Combine(DataDir, "cache");
            Application.dataPath = Path.Combine(DataDir, "app");
            Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.Reload();
            System.Globalization.CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Server ??= StandIns.LocalServer.Start(bookFile: Path.Combine(DataDir, "server", "coupons.json"));
            Server.MapHosts();
            BundleManager.cssURL = Server.BaseUrl;
            TimeManager.serverURL = Server.BaseUrl + "/time";
            BundleBuilder.Build(this);
            StandIns.PelraRaLibrary.Register();
            foreach (var layer in new[] { "scene", "tutorial" }) LayerMask.Define(layer);
            foreach (var t in typeof(GameHost).Assembly.GetTypes().Where(t => typeof(IBuilders).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract).OrderBy(t => t.Name))
                ((IBuilders)Activator.CreateInstance(t)).Register();
            BaseRoot = BaseScene.Build(this);
            Step(FramesPerCommand);
            TapjoyUnity.Tapjoy.Connect();
            return this;
        }

        /// <summary>Puts every asset bundle in the download cache (after Boot, before the game checks it), so main's
        /// buttons take the loading popup rather than the resource scene.</summary>
        public void CacheBundles() => BundleBuilder.CacheAll(this);

        /// <summary>Ends the game and stops the local server.</summary>
        public void Stop()
        {
            Server?.Dispose();
            Server = null;
        }

        /// <summary>Ends this run and starts the game again on the same saved data.</summary>
        public GameHost Restart() => Boot();

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.QuitRequested; i++) EngineLoop.Step();
        }

        public void Wait(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameLength)));

        /// <summary>Steps frames until cond holds (true) or maxSeconds of simulated time pass (false).</summary>
        public bool RunUntil(Func<bool> cond, float maxSeconds = 60f)
        {
            for (float t = 0; t < maxSeconds; t += Time.FrameLength)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        // ---- finding objects ----

        static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) parts.Insert(0, t.name);
            return string.Join("/", parts);
        }

        static bool Matches(GameObject go, string name) => go.name == name || PathOf(go).EndsWith("/" + name);

        /// <summary>The active object of that name (or path end) that takes input, newest first; else the newest active one.</summary>
        public GameObject Find(string name)
        {
            var all = EngineLoop.Objects.Where(g => g.activeInHierarchy && Matches(g, name)).Reverse().ToList();
            return all.FirstOrDefault(g => UICamera.CanReceive(g) && CoveredBy(g) == null) ?? all.FirstOrDefault(UICamera.CanReceive) ?? all.FirstOrDefault();
        }

        public T Find<T>(string name) where T : Component => Find(name)?.GetComponent<T>();

        /// <summary>The full-screen background of a popup that lies over go (a newer screen-sized widget with a collider
        /// that takes input, outside go's own popup): a touch on go lands on it instead, as NGUI's raycast would. A popup
        /// of the base UI (the UI layer, whose camera sees over the scenes') covers a scene's objects however old it is, and a
        /// scene's popup never covers the base UI.</summary>
        public static GameObject CoveredBy(GameObject go)
        {
            var all = EngineLoop.Objects.ToList();
            int index = all.IndexOf(go);
            for (int i = all.Count - 1; i >= 0; i--)
            {
                var b = all[i];
                if ((b.layer == Ui.UI) != (go.layer == Ui.UI) ? b.layer != Ui.UI : i <= index) continue;
                var w = b.GetComponent<UIWidget>();
                if (w == null || w.width < Screen.width || w.height < Screen.height || !b.activeInHierarchy || !UICamera.CanReceive(b)) continue;
                var popup = b.transform.parent;
                bool inside = false;
                for (var t = go.transform; t != null; t = t.parent) if (t == popup) inside = true;
                if (!inside) return b;
            }
            return null;
        }

        string Touch(GameObject go, Func<GameObject, bool> send, string verb)
        {
            var cover = CoveredBy(go);
            if (cover != null) return "covered by " + PathOf(cover.transform.parent.gameObject) + ": " + PathOf(go);
            return send(go) ? verb + " " + PathOf(go) : "input blocked: " + PathOf(go);
        }

        public static IEnumerable<GameObject> Visible => EngineLoop.Objects.Where(g => g.activeInHierarchy);

        // ---- commands ----

        public string Execute(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0) return "";
            var parts = line.Split(' ', 2);
            var cmd = parts[0].ToLowerInvariant();
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            string result;
            switch (cmd)
            {
                case "show": return Show();
                case "click": result = Click(arg); break;
                case "press": result = Press(arg, true); break;
                case "release": result = Press(arg, false); break;
                case "type":
                    {
                        var p = arg.Split(' ', 2);
                        result = Type(p[0], p.Length > 1 ? p[1] : "");
                        break;
                    }
                case "drag":
                    {
                        var p = arg.Split(' ');
                        result = p.Length == 2 && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx) ? Drag(p[0], dx) : "usage: drag NAME DX";
                        break;
                    }
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) return "usage: wait SECONDS";
                    Wait(s);
                    return "waited " + s.ToString(CultureInfo.InvariantCulture) + " s";
                case "back": result = Back(); break;
                case "pause": EngineLoop.Broadcast("OnApplicationPause", true); result = "paused"; break;
                case "resume": EngineLoop.Broadcast("OnApplicationPause", false); result = "resumed"; break;
                case "credit":
                    {
                        var p = arg.Split(' ');
                        result = p.Length == 2 && int.TryParse(p[1], out var pts) ? Credit(p[0], pts) : "usage: credit PROVIDER POINTS";
                        break;
                    }
                case "sample": Ui.Add<PelraRaSample>("PelraRaSample", BaseRoot); result = "ad library sample"; break;
                case "quit": Application.Quit(); return "bye";
                default: return "unknown command: " + cmd + " (show, click, press, release, type, drag, wait, back, pause, resume, credit, sample, quit)";
            }
            Step(FramesPerCommand);
            return result;
        }

        public string Click(string name)
        {
            var go = Find(name);
            if (go == null)
            {
                if (GUILayout.Drawn.Contains(name)) { GUILayout.Press(name); return "pressed " + name; }
                return "no such object: " + name;
            }
            var ugui = go.GetComponent<UnityEngine.UI.Button>();
            if (ugui != null) { ugui.Press(); return "clicked " + PathOf(go); }
            return Touch(go, UICamera.Click, "clicked");
        }

        public string Press(string name, bool down)
        {
            var go = Find(name);
            if (go == null) return "no such object: " + name;
            return Touch(go, g => UICamera.Press(g, down), down ? "pressed" : "released");
        }

        public string Type(string name, string text)
        {
            var input = Find<UIInput>(name);
            if (input == null) return "no input: " + name;
            var touched = Touch(input.gameObject, UICamera.Click, "typed into");
            if (!touched.StartsWith("typed")) return touched;
            input.value = text;
            input.Submit();
            return touched;
        }

        public string Drag(string name, float dx)
        {
            var go = Find(name);
            if (go == null) return "no such object: " + name;
            return Touch(go, g => UICamera.Drag(g, new Vector2(dx, 0)), "dragged");
        }

        /// <summary>The device's back key, as the base scene's key binding sends it.</summary>
        public string Back()
        {
            var bm = UnityEngine.Object.FindObjectOfType<baseManager>();
            if (bm == null) return "no base scene";
            if (UICamera.ignoreControllerInput) return "input blocked";
            bm.backBtnClick();
            return "back";
        }

        public string Credit(string provider, int points) => OfferWalls.Credit(provider, points);

        // ---- show ----

        public string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scenes: " + string.Join(" > ", SceneStack()));
            sb.AppendLine("layers: " + string.Join(", ", OpenLayers()));
            sb.AppendLine("gold: " + GoldText());
            sb.AppendLine("texts:");
            foreach (var t in Texts()) sb.AppendLine("  " + t);
            sb.AppendLine("clickable: " + string.Join(", ", Clickable()));
            if (GUILayout.Drawn.Count > 0) sb.AppendLine("gui buttons: " + string.Join(", ", GUILayout.Drawn));
            if (Application.QuitRequested) sb.AppendLine("quit");
            return sb.ToString();
        }

        public static IEnumerable<string> SceneStack() => BCSceneManager.Instance.SceneStack;

        public static IEnumerable<string> OpenLayers()
        {
            var scenes = UnityEngine.Object.FindObjectsOfType<BCScene>();
            return scenes.SelectMany(s => s.Layers).Where(l => l && l.gameObject.activeInHierarchy).Select(l => l.name.Replace("(Clone)", ""));
        }

        public static string GoldText() => DataTable.Instance.Gold.data.ToString("N0", CultureInfo.InvariantCulture);

        public static IEnumerable<string> Texts()
        {
            foreach (var go in Visible)
            {
                var l = go.GetComponent<UILabel>();
                if (l != null && l.enabled && !string.IsNullOrEmpty(l.text)) yield return go.name + ": " + l.text.Replace("\n", " / ");
                var t = go.GetComponent<UnityEngine.UI.Text>();
                if (t != null && !string.IsNullOrEmpty(t.text)) yield return go.name + ": " + t.text.Replace("\n", " / ");
            }
        }

        public static IEnumerable<string> Clickable() =>
            Visible.Where(g => g.GetComponent<Collider2D>() != null && g.name != "blocker"
                && UICamera.CanReceive(g) && CoveredBy(g) == null
                || g.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button b && b.interactable)
                .Select(g => g.name).Distinct();
    }

    /// <summary>Puts the game's static fields back to their first values, as a new process would have them.</summary>
    static class StaticState
    {
        static List<(FieldInfo field, object value)> snapshot;

        static object Copy(object v) => v switch
        {
            IList list when v.GetType().IsGenericType => Activator.CreateInstance(v.GetType(), list),
            IDictionary dict when v.GetType().IsGenericType => Activator.CreateInstance(v.GetType(), dict),
            _ => v,
        };

        public static void Restore()
        {
            if (snapshot == null)
            {
                snapshot = new List<(FieldInfo, object)>();
                foreach (var t in typeof(DataTable).Assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters || (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsInitOnly) continue;
                        try { snapshot.Add((f, Copy(f.GetValue(null)))); } catch (Exception) { }
                    }
                }
                return;
            }
            foreach (var (f, v) in snapshot)
                try { f.SetValue(null, Copy(v)); } catch (Exception) { }
        }
    }
}

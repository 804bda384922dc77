// Stand-in for the Unity engine's player loop: the engine's messages (Awake, OnEnable, Start, Update, ...) found
// by name on the object's type and its base types, coroutines, destruction, and simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int suspend;

        /// <summary>Every exception thrown by a script's message or coroutine, as the engine would log it.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Runs once per frame after the scripts' Update: the host draws its GUI here.</summary>
        public static event Action AfterFrame;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        /// <summary>Forgets every object and resets the clock (a fresh engine, as at a process start).</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            }
            objects.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            Time.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            AfterFrame = null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == args
                        || (args == 0 && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional)));
                if (m == null && args == 1)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message by name; a method that returns IEnumerator for Start runs as a coroutine.</summary>
        internal static object Send(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object[] a = ps.Length == 0 ? null : new[] { hasArg ? arg : Type.Missing };
                return m.Invoke(mb, a);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var r = Send(mb, name);
            // Awake and OnEnable that return IEnumerator also run as coroutines here, whereas
            // Unity lets only Start be a coroutine.
            if (r is IEnumerator e && (name == "Start" || name == "Awake" || name == "OnEnable")) mb.StartCoroutine(e);
        }

        /// <summary>Delivers Awake, OnEnable and OnDisable to the components below go as their state now asks.</summary>
        internal static void Refresh(GameObject go, bool subtree = true)
        {
            if (suspend > 0 || go == null || go.destroyed) return;
            var list = subtree ? go.transform.Walk().Select(t => t.gameObject).ToList() : new List<GameObject> { go };
            foreach (var g in list)
            {
                if (g.destroyed) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                    bool active = g.activeInHierarchy;
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        Message(mb, "Awake");
                    }
                    bool want = g.activeInHierarchy && mb.enabled && !mb.destroyed;
                    if (want && !mb.enabledState)
                    {
                        mb.enabledState = true;
                        Message(mb, "OnEnable");
                    }
                    else if (!want && mb.enabledState)
                    {
                        mb.enabledState = false;
                        Message(mb, "OnDisable");
                    }
                    if (!g.activeInHierarchy) mb.StopAllCoroutines();
                }
                foreach (var c in g.components.ToArray())
                    if (c is Animator a) a.OnActiveChanged(g.activeInHierarchy && a.enabled);
            }
        }

        /// <summary>Runs one frame of simulated time: Start, Update, coroutines, animators, LateUpdate, destroys.</summary>
        public static void Step()
        {
            WWW.Settle();
            Time.Advance();
            var live = objects.Where(o => !o.destroyed && o.activeInHierarchy).ToList();
            var behaviours = live.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
                if (!mb.started && Live(mb)) { mb.started = true; Message(mb, "Start"); }
            foreach (var mb in behaviours)
                if (mb.started && Live(mb)) Send(mb, "Update");
            foreach (var mb in behaviours)
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (var c in mb.coroutines.ToArray())
                {
                    if (c.done || !mb.gameObject.activeInHierarchy) continue;
                    c.Advance();
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
            foreach (var a in live.SelectMany(o => o.components).OfType<Animator>().ToList())
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Tick(Time.deltaTime);
            foreach (var mb in behaviours)
                if (mb.started && Live(mb)) Send(mb, "LateUpdate");
            // OnGUI is sent once per frame, while Unity may call it several times in a frame, once
            // per GUI event.
            foreach (var mb in behaviours)
                if (mb.started && Live(mb)) Send(mb, "OnGUI");
            AfterFrame?.Invoke();
            FlushDestroy();
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Sends a message to every live behaviour (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var mb in objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                if (Live(mb)) Send(mb, message, arg, arg != null);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            pendingDestroy.Add((obj, Time.time + delay));
        }

        static void FlushDestroy()
        {
            var due = pendingDestroy.Where(p => p.at <= Time.time).ToList();
            foreach (var p in due) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.transform.Walk().Select(t => t.gameObject).ToList();
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
                foreach (var g in all)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.awoken) Send(mb, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole game object here, unlike Unity, which
                // refuses and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: nested enumerators run inside it; yields wait by simulated time.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }

        bool Ready()
        {
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt - 1e-4f;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, WaitForEndOfFrame included, resumes at the next frame's
                // coroutine pass, whereas Unity resumes WaitForEndOfFrame late in the same frame.
                default: return true;
            }
        }

        internal void Advance()
        {
            if (done) return;
            if (!Ready()) return;
            waiting = null;
            int guard = 0;
            while (!done)
            {
                // A coroutine that runs 100000 steps without waiting throws here instead of
                // hanging the frame as it would in Unity.
                if (++guard > 100000) throw new InvalidOperationException("coroutine does not yield");
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = cur;
                if (cur is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                if (cur is Coroutine c && c.done) { waiting = null; continue; }
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Operations count as finished from the start, so yielding one resumes at once.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public static class Time
    {
        static int frames;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup => time;
        public static int frameCount => frames;
        /// <summary>The simulated length of one frame, from Application.targetFrameRate (45 when unset).</summary>
        public static float FrameLength => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 45);

        /// <summary>
        /// Each frame advances time by exactly FrameLength, unlike Unity, where deltaTime is
        /// measured from the clock; realtimeSinceStartup likewise follows this simulated time.
        /// </summary>
        internal static void Advance()
        {
            frames++;
            deltaTime = FrameLength;
            time += deltaTime;
        }
        internal static void Reset() { frames = 0; time = 0; deltaTime = 0; }
    }
}

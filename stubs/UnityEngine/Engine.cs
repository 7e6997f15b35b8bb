// Stands in for the Unity engine (UnityEngine): the player loop, driven by the host instead of a device.
//
// Host-facing control API (not Unity API):
//   Engine.Step()               one frame: time advances by FrameStep * Time.timeScale; input edges; pending scene
//                               loads; Start; Update; coroutines; LateUpdate; WaitForEndOfFrame; the destroy queue.
//   Engine.Step(Action)         the same, running the action at the start of the Update phase (a button press).
//   Engine.Run(float seconds)   frames until that much game time has passed (real frames if timeScale is 0),
//                               or until the game asks to quit.
//   Engine.Reset()              destroys every object at once without callbacks (DontDestroyOnLoad ones too),
//                               clears coroutines, prefab/resource caches, registered scenes, time and input,
//                               and reloads PlayerPrefs from the current Application.persistentDataPath.
//   Engine.Pause(bool)          OnApplicationPause(paused) on every active MonoBehaviour (each one also hears
//                               OnApplicationPause(false) right after its Awake, as on a device).
//   Engine.Quit()               OnApplicationQuit on every active MonoBehaviour, then PlayerPrefs.Save().
//   Engine.QuitRequested        set by Application.Quit(); the host stops when it sees it.
//   Engine.Roots                the scene's root objects (active or not), in scene order.
//   SceneManager.RegisterScene(name, build), Input.SetKey/SetMouse, Placeholder.Fill/Prefab: see their files.
// Env: GAME_DATA_PATH (persistentDataPath), GAME_TRACE=1 (full stack traces for exceptions in game code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Roots => roots.Select(t => t.go).ToList();

        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) => roots.ToArray().SelectMany(t => t.go.Walk(includeInactive));

        // ---- player loop ----

        public static void Step() => Step(null);
        /// <summary>
        /// No FixedUpdate, OnGUI or physics phase runs in this frame, unlike Unity's player loop.
        /// </summary>
        public static void Step(Action duringUpdate)
        {
            Time.frames++;
            // deltaTime is always FrameStep times timeScale (1/60 s at scale 1), where Unity
            // measures the real length of each frame.
            Time.dt = FrameStep * Time.timeScale;
            Time.t += Time.dt;
            Time.ut += FrameStep;
            Input.BeginFrame();
            RunSceneLoads();
            behaviours.RemoveAll(m => m.destroyed);
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
            if (duringUpdate != null) Guard(duringUpdate);
            EachActive("Update");
            foreach (var co in coroutines.ToArray())
                if (Alive(co) && Time.frames >= co.frame && co.waitFor switch
                {
                    null => true,
                    WaitForSeconds _ => Time.t >= co.until - 1e-6,
                    AsyncOperation op => op.isDone,
                    _ => false
                }) Advance(co);
            EachActive("LateUpdate");
            foreach (var co in coroutines.ToArray())
                if (Alive(co) && co.waitFor is WaitForEndOfFrame) Advance(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var d in doomed.ToArray())
                if (d.due <= Time.t + 1e-6) { doomed.Remove(d); DestroyNow(d.obj, true); }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double start = Time.t, ustart = Time.ut;
            while (!QuitRequested && Time.t - start < seconds - 1e-6 && (Time.timeScale > 0 || Time.ut - ustart < seconds - 1e-6))
                Step();
        }

        public static void Pause(bool paused) => EachActive("OnApplicationPause", paused);

        public static void Quit()
        {
            EachActive("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyTree(r.go, false);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            loads.Clear();
            SceneManagement.SceneManager.scenes.Clear();
            Resources.Clear();
            Camera.all.Clear();
            Time.Reset();
            Input.Clear();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }

        static void EachActive(string message, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started || message != "Update" && message != "LateUpdate")
                    if (mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, message, args);
        }

        static void RunSceneLoads()
        {
            foreach (var op in loads.ToArray())
            {
                if (op.prog < 0.9f) { op.prog = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                foreach (var r in roots.ToArray()) if (!r.go.keep) DestroyTree(r.go, true);
                Guard(SceneManagement.SceneManager.scenes[op.scene]);
                op.prog = 1;
                op.done = true;
            }
        }

        // ---- components and activation ----

        internal static void Attach(GameObject g, Component c, bool wake)
        {
            c.go = g;
            g.comps.Add(c);
            c.Attached();
            if (c is MonoBehaviour mb && !g.IsAsset)
            {
                Register(mb);
                if (wake && g.activeInHierarchy) Activate(mb);
            }
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            behaviours.Add(mb);
        }

        /// <summary>Raises Awake/OnEnable or OnDisable where an object's activeInHierarchy has changed.</summary>
        internal static void Refresh(GameObject g)
        {
            bool now = g.activeInHierarchy;
            if (now == g.wasActive) return;
            g.wasActive = now;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.registered || mb.destroyed) continue;
                if (now && !g.activeInHierarchy) break;
                if (now) Activate(mb);
                else { Disable(mb); StopCoroutines(mb, _ => true); }
            }
            foreach (var k in g.tr.kids.ToArray()) Refresh(k.go);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                // As on a device, an object that starts also hears OnApplicationPause(false), after Awake.
                if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnApplicationPause", false);
            }
            Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.on && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!Object.Dead(obj)) doomed.Add((obj, Time.t + delay));
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (Object.Dead(obj)) return;
            if (obj is GameObject g) DestroyTree(g, callbacks);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                DestroyComponent(c, callbacks);
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool callbacks)
        {
            if (c is MonoBehaviour mb)
            {
                if (callbacks)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                StopCoroutines(mb, _ => true);
            }
            c.destroyed = true;
        }

        static void DestroyTree(GameObject g, bool callbacks)
        {
            if (g.destroyed) return;
            if (callbacks) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
            foreach (var k in g.tr.kids.ToArray()) DestroyTree(k.go, callbacks);
            foreach (var c in g.comps.ToArray()) DestroyComponent(c, callbacks);
            g.destroyed = true;
            if (g.tr.par is not null) g.tr.par.kids.Remove(g.tr); else roots.Remove(g.tr);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (co.owner == mb && !co.done && which(co)) co.done = true;
        }

        static bool Alive(Coroutine co)
        {
            if (!co.done && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) co.done = true;
            return !co.done;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.frame = Time.frames + 1;
                co.waitFor = null;
                switch (y)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.waitFor = w; co.until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: co.waitFor = y; return;
                    case AsyncOperation _: co.waitFor = y; return;
                    case Coroutine c when !c.done: co.waitFor = c; c.waiters.Add(co); return;
                    default: return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var w in co.waiters.ToArray())
                if (w.waitFor == co && Alive(w)) { w.waitFor = null; Advance(w); }
        }

        // ---- messages by reflection ----

        static MethodInfo Find(Type type, string name, Type arg, bool lifecycle)
        {
            var key = (type, name, arg, lifecycle);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToList();
                if (lifecycle)
                    found = all.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || m.GetParameters()[0].ParameterType == arg));
                else
                    found = all.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsAssignableFrom(arg))
                        ?? all.FirstOrDefault(m => m.GetParameters().Length == 0)
                        ?? all.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null);
            }
            return methods[key] = found;
        }

        static object Call(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), message, args.Length == 1 ? args[0].GetType() : null, true);
            return m == null ? null : Invoke(m, mb, args);
        }

        /// <summary>SendMessage: the named method on each MonoBehaviour of an active object. False when none has it.</summary>
        internal static bool Deliver(GameObject g, string name, object value)
        {
            if (!g.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = Find(mb.GetType(), name, value?.GetType(), false);
                if (m == null) continue;
                any = true;
                Invoke(m, mb, m.GetParameters().Length == 0 ? Array.Empty<object>() : new[] { value });
            }
            return any;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>Like Unity, an exception in game code is logged and the frame goes on.</summary>
        internal static void LogException(Exception e)
        {
            if (Environment.GetEnvironmentVariable("GAME_TRACE") == "1") { Console.Out.WriteLine(e.ToString()); return; }
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.Write(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
        }
    }

    public static class Time
    {
        internal static double t, ut;
        internal static float dt;
        internal static int frames;
        public static float time => (float)t;
        public static float deltaTime => dt;
        /// <summary>Simulated like the other clocks: one FrameStep per frame.</summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float timeScale { get; set; } = 1;
        public static int frameCount => frames;
        internal static void Reset()
        {
            t = ut = 0;
            dt = 0;
            frames = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        /// <summary>One line on standard output per message (line breaks inside it become spaces).</summary>
        internal static void Write(string line) => Console.Out.WriteLine(line.Replace("\r\n", " ").Replace('\n', ' '));
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        /// <summary>
        /// Errors go to standard output with an "Error: " prefix rather than to a separate log type
        /// as in Unity.
        /// </summary>
        public static void LogError(object message) => Write("Error: " + (message ?? "Null"));
    }
}

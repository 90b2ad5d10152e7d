// Stand-in for Unity's player loop: lifecycle calls, coroutines, Invoke, end-of-frame destroys and scene loading.
// Step() runs one frame: posted actions, Start, FixedUpdate per 0.02 s, Update, coroutines, invokes, end of frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float waitUntil;
        internal int frame;
        internal bool done;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedAccumulator;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        static int pendingAsyncIndex;
        static Touch[] touches = new Touch[0];

        class Invocation { public MonoBehaviour owner; public string name; public float time, repeat; }

        // The host's settings.
        public static string ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static string[] SceneNames = { "Loading", "Main", "StartDemo", "Test" };
        public static ScreenOrientation deviceOrientation = ScreenOrientation.Portrait;
        public static bool QuitRequested { get; private set; }
        public static IReadOnlyList<GameObject> RootObjects => roots.Where(g => !g.destroyed).ToList();
        internal static Touch[] Touches => touches;
        internal static bool InFixedUpdate;
        internal static readonly int MainThread = Environment.CurrentManagedThreadId;

        // Runs on the main thread at the start of the next frame; callable from any thread.
        public static void Post(Action action) => posted.Enqueue(action);
        // Touches seen by Input during the next frame only.
        public static void SetTouches(params Touch[] t) => touches = t ?? new Touch[0];

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static void RunSeconds(float s) { float end = Time.time + s; while (Time.time < end - 1e-4f) Step(); }

        public static void Step()
        {
            while (posted.TryDequeue(out Action a)) Guard(a);
            Time.frameCount++;
            // Frame time is fixed at 1/targetFrameRate, or 1/30 when that is unset, instead of
            // Unity's measured time; at 60 each Step adds about 0.0167 s whatever the real time
            // taken.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.isOn && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                InFixedUpdate = true;
                try { Broadcast("FixedUpdate"); } finally { InFixedUpdate = false; }
            }
            // Only FixedUpdate and Update are broadcast; LateUpdate, which Unity calls every frame
            // after Update, never runs in this stub.
            Broadcast("Update");
            ResumeCoroutines(false);
            foreach (Invocation inv in invokes.ToList())
            {
                if (!invokes.Contains(inv) || inv.time > Time.time + 1e-4f) continue;
                if (inv.repeat >= 0) inv.time += Math.Max(inv.repeat, Time.deltaTime); else invokes.Remove(inv);
                Call(inv.owner, inv.name);
            }
            ResumeCoroutines(true);
            if (pendingAsync != null) pendingAsync.progress = 0.9f;
            FlushDestroys();
            touches = new Touch[0];
            // When activation is allowed, an async load finishes at the end of the very Step in
            // which it was requested, even from Update, and reports done; Unity carries such a
            // load on into later frames.
            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                AsyncOperation op = pendingAsync;
                pendingAsync = null;
                LoadScene(pendingAsyncIndex);
                op.progress = 1;
                op.done = true;
            }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.isOn && b.started && !b.destroyed) Call(b, method);
        }

        // ---- lifecycle ----
        internal static void Register(Component c) { if (c is MonoBehaviour b) behaviours.Add(b); }
        internal static void AddRoot(GameObject go) { if (!go.limbo && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        // Brings the object's subtree to its active state: Awake/OnEnable or OnDisable (and coroutines end).
        internal static void RefreshActive(GameObject go)
        {
            foreach (Transform t in go.transform.Descendants(true))
            {
                GameObject g = t.gameObject;
                bool active = g.activeInHierarchy;
                if (active == g.wasActive) continue;
                g.wasActive = active;
                foreach (Component c in g.components.ToList())
                {
                    RefreshComponent(c);
                    if (!active && c is MonoBehaviour b) StopCoroutines(b);
                }
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c is not MonoBehaviour b || b.destroyed) return;
            GameObject g = b.gameObject;
            if (!g.wasActive && !b.isOn) return;
            if (g.wasActive && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool on = g.activeInHierarchy && b.enabled && !b.destroyed;
            if (on == b.isOn) return;
            b.isOn = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            return m == null ? null : Call(b, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }
        static void LogException(Exception e) => Debug.LogException(e);

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more)
            {
                End(co);
                foreach (Coroutine waiter in coroutines.Where(c => c.wait == (object)co).ToList()) Advance(waiter);
                return;
            }
            co.wait = co.routine.Current;
            co.frame = Time.frameCount;
            if (co.wait is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
            else if (co.wait is IEnumerator nested && co.wait is not CustomYieldInstruction) co.wait = StartCoroutine(co.owner, nested);
        }

        static void End(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co) => co.wait switch
        {
            null => co.frame < Time.frameCount,
            WaitForSeconds _ => Time.time >= co.waitUntil - 1e-4f,
            WaitForEndOfFrame _ => true,
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => co.frame < Time.frameCount,
        };

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && (co.wait is WaitForEndOfFrame) == endOfFrame && Ready(co)) Advance(co);
        }

        internal static void StopCoroutine(Coroutine co) { if (co != null) End(co); }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList()) End(co);
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, name = name, time = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));

        // ---- destroy ----
        internal static void MarkDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                Transform t = go.transform;
                if (t._parent is null) roots.Remove(go); else t._parent.children.Remove(t);
                DestroyTree(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && !b.destroyed)
            {
                if (b.isOn) { b.isOn = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b);
                CancelInvoke(b, null);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name) => pendingScene = name;
        internal static AsyncOperation RequestSceneAsync(int index)
        {
            pendingAsyncIndex = index;
            // Only one async load can be pending: a second request replaces the first, whose
            // AsyncOperation then never completes, while Unity would carry out both.
            return pendingAsync = new AsyncOperation();
        }

        public static void LoadScene(int index) => LoadScene(SceneNames[index]);
        public static void LoadScene(string name)
        {
            foreach (GameObject go in roots.Where(g => !g.dontDestroy).ToList()) DestroyNow(go);
            SceneReader.LoadScene(Path.Combine(ScenesFolder, name + ".scene"));
        }

        // Sends OnApplicationQuit to every live behaviour; the host stops after it.
        public static void Quit()
        {
            if (QuitRequested) return;
            // Only OnApplicationQuit is sent; unlike Unity, which follows it on quitting with
            // OnDisable and OnDestroy, nothing is disabled or destroyed here.
            QuitRequested = true;
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.awoken && !b.destroyed) Call(b, "OnApplicationQuit");
        }

        // Destroys every object (also DontDestroyOnLoad ones), resets time and the device: a fresh start for tests.
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
            pendingScene = null; pendingAsync = null; touches = new Touch[0]; fixedAccumulator = 0; QuitRequested = false;
            Time.time = 0; Time.frameCount = 0;
            Application.targetFrameRate = 30;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.orientation = ScreenOrientation.AutoRotation;
            deviceOrientation = ScreenOrientation.Portrait;
        }

        // A path from a top object ("Canvas/UI/x") or a bare name searched depth first; inactive ones only if asked.
        public static GameObject Find(string path, bool includeInactive)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in RootObjects)
            {
                IEnumerable<Transform> found = parts.Length > 1
                    ? (root.name == parts[0] ? new[] { root.transform.Find(string.Join("/", parts.Skip(1))) } : new Transform[0])
                    : root.transform.Descendants(true).Where(t => t.name == parts[0]);
                foreach (Transform t in found)
                    if (t is not null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }
    }
}

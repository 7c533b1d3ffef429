// Part of the stand-in for the Unity engine: EngineHost, the host-facing side that plays the engine's part
// (frame loop, life cycle, destroy queue, scene loading, coroutines) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// In this stub deltaTime is always FrameSeconds times timeScale, a fixed step, where Unity
        /// gives the measured length of the last frame scaled by timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class EngineHost
    {
        public const float FrameSeconds = 1f / 30f;

        // ---- world state ----
        internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order
        internal static readonly List<Component> components = new List<Component>();     // AddComponent order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly List<(string name, bool additive, AsyncOperation op)> loadQueue = new List<(string, bool, AsyncOperation)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> pendingButtons = new HashSet<string>();
        static (Vector2 position, Vector2 delta)? pendingTouch;
        static long addCounter;
        internal static int version;        // changes whenever components are added or removed
        internal static int building;       // > 0 while a builder runs: nothing wakes
        internal static long frameCount;
        static bool inFrame;

        public static bool AdsReady = true;
        public static UnityEngine.Advertisements.ShowResult AdsResult = UnityEngine.Advertisements.ShowResult.Finished;
        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");
        public static string CurrentScene { get; private set; } = "";
        internal static int CurrentSceneIndex { get; private set; } = -1;

        // ---- host API ----
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); version++; coroutines.Clear(); destroyQueue.Clear(); loadQueue.Clear();
            pendingKeys.Clear(); pendingButtons.Clear(); pendingTouch = null; Input.ClearFrame();
            Physics.Reset();
            Cloner.filledPrefabs.Clear();
            Time.now = 0; Time.deltaTime = 0f; Time.timeScale = 1f; frameCount = 0; building = 0; inFrame = false;
            AdsReady = true; AdsResult = UnityEngine.Advertisements.ShowResult.Finished;
            CurrentScene = ""; CurrentSceneIndex = -1;
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        public static void LoadScene(string name)
        {
            if (SceneIndex(name) < 0) throw new ArgumentException("No scene registered as " + name);
            Load(name, false);
        }

        public static GameObject Prefab(string name) => new GameObject(name) { prefabRoot = true };

        /// <summary>
        /// A press on the button at that path (its name, or parent/name): its On Click list runs in order, if the button
        /// and its image are active and enabled and no canvas above it is disabled (the engine neither draws nor clicks
        /// it then).
        /// Gives "" or why nothing ran.
        /// </summary>
        public static string Press(string path)
        {
            var parts = path.Trim('/').Split('/');
            var found = objects.Where(go => !go.destroyed && !go.IsPrefabPart && go.GetComponent<UI.Button>() != null
                                            && GameObject.PathMatches(go.transform, parts, path.StartsWith("/"))).ToList();
            if (found.Count == 0) return "no button " + path;
            var live = found.FirstOrDefault(go => Unreachable(go) == null);
            if (live == null) return path + Unreachable(found.FirstOrDefault(go => go.activeInHierarchy) ?? found[0]) + ": nothing ran";
            try { live.GetComponent<UI.Button>().onClick.Invoke(); }
            catch (Exception e) { Report(path + " On Click", e is TargetInvocationException t ? t.InnerException : e); }
            return "";
        }

        /// <summary>The buttons a press reaches now (active, enabled, with handlers): by name, or parent/name where
        /// two share a name.</summary>
        public static string[] PressableButtons()
        {
            var live = objects.Where(go => !go.destroyed && !go.IsPrefabPart && go.GetComponent<UI.Button>() != null
                                           && Unreachable(go) == null && go.GetComponent<UI.Button>().onClick.Count > 0).ToList();
            return live.Select(go => live.Count(o => o.name == go.name) > 1 && go.transform.parent != null
                ? go.transform.parent.name + "/" + go.name : go.name).ToArray();
        }

        // Why a press can't reach the button, or null when it can.
        static string Unreachable(GameObject go)
        {
            if (!go.activeInHierarchy) return " is hidden";
            if (!go.GetComponent<UI.Button>().enabled) return " is disabled";
            // the engine's raycast hits enabled graphics only: a button whose own image is off takes no click
            if (go.GetComponent<UI.Image>() is UI.Image img && !img.enabled) return " is disabled";
            if (OnHiddenCanvas(go)) return " is on a hidden canvas";
            return null;
        }

        static bool OnHiddenCanvas(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.go.GetComponent<Canvas>() is Canvas c && !c.enabled) return true;
            return false;
        }

        /// <summary>Whether the screen shows this object, by the rule a press follows: it is active and on no hidden
        /// canvas; and it is in the scene, not a placeholder the loader made for a field no builder set.</summary>
        public static bool Shown(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.go.madeUp) return false;
            return go.activeInHierarchy && !OnHiddenCanvas(go);
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);
        public static void PressButton(string name) => pendingButtons.Add(name);
        /// <summary>One finger on the screen for the next frame, moving by delta at that point.</summary>
        public static void Touch(Vector2 position, Vector2 delta) => pendingTouch = (position, delta);
        public static void Seed(int seed) => Random.SetSeed(seed);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 30f);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            DoLoads();                          // loads asked for outside a frame
            DoDestroys();
            inFrame = true;
            frameCount++;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var k in pendingKeys) Input.SetDown(k);
            foreach (var b in pendingButtons) Input.SetButtonDown(b);
            if (pendingTouch.HasValue) Input.SetTouch(pendingTouch.Value.position, pendingTouch.Value.delta);
            pendingKeys.Clear(); pendingButtons.Clear(); pendingTouch = null;
            try
            {
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && !c.started && c.awoken && mb.isActiveAndEnabled && !c.destroyed && !Suspended(c.go))
                    {
                        c.started = true;
                        Call(mb, "Start");
                    }
                Each("Update");
                NavMeshAgent.MoveAll();
                ResumeCoroutines();
                Animator.PlayAll();
                Each("LateUpdate");
                // Physics is stepped once per frame here, after LateUpdate, whereas Unity runs its
                // physics in a fixed-timestep loop ahead of Update.
                Physics.Step();
                DoDestroys();
            }
            finally { inFrame = false; Input.ClearFrame(); }
            DoLoads();
        }

        static void Each(string method)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && c.started && mb.isActiveAndEnabled && !c.destroyed && !Suspended(c.go)) Call(mb, method);
        }

        // ---- life cycle ----
        static bool Suspended(GameObject go) => building > 0 || go.destroyed || go.IsPrefabPart;

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            c.addOrder = ++addCounter;
            version++;
            if (!(c is Transform)) go.components.Add(c);
            else go.components.Insert(0, c);
            components.Add(c);
        }

        // Awake (once) and OnEnable, if the object is active in a live scene.
        internal static void WakeComponent(Component c)
        {
            if (c.destroyed || Suspended(c.go) || !c.go.activeInHierarchy) return;
            var mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (mb != null) Call(mb, "Awake");
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (!c.enableCalled && (!(c is Behaviour b) || b.enabled))
            {
                c.enableCalled = true;
                c.EngineEnable();
                if (mb != null) Call(mb, "OnEnable");
            }
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            c.EngineDisable();
            if (c is MonoBehaviour mb) Call(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go); else Deactivate(go);
        }
        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) WakeComponent(c);
            foreach (var child in go.transform.children.ToArray()) if (child.go.activeSelf) Activate(child.go);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                DisableComponent(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) if (child.go.activeSelf) Deactivate(child.go);
        }

        // ---- reflection calls ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived instance method of that name (any visibility) with at most one parameter,
        // preferring `args` parameters (-1: none wanted).
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methodCache.TryGetValue((type, name, args), out var m)) return m;
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1));
            int want = Math.Max(args, 0);
            m = found.FirstOrDefault(x => x.GetParameters().Length == want) ?? found.FirstOrDefault();
            return methodCache[(type, name, args)] = m;
        }

        internal static object ConvertArg(object value, Type to)
        {
            if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            if (to.IsEnum) return Enum.ToObject(to, value);
            return value is IConvertible ? Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture) : value;
        }

        // A message by name to one MonoBehaviour, if it has that method.
        internal static void Call(MonoBehaviour mb, string method, object arg = null, bool withArg = false)
        {
            var m = FindMethod(mb.GetType(), method, withArg ? 1 : -1);
            if (m != null) Invoke(mb, m, arg);
        }

        // Invokes with the argument converted to the parameter's type; an IEnumerator result becomes a coroutine;
        // an exception is reported and the frame goes on, as in Unity.
        internal static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                var args = ps.Length == 0 ? null : new[] { ConvertArg(arg, ps[0].ParameterType) };
                if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e) { Report(mb.GetType().Name + "." + m.Name, e is TargetInvocationException t ? t.InnerException : e); }
        }

        // As the engine's console does: one line in the log (standard output), the stack trace on standard error.
        internal static void Report(string where, Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || owner.destroyed) return null;
            if (!owner.go.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.done = true; Report(co.owner.GetType().Name + " coroutine", e); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = cur;
                co.lastFrame = frameCount;
                if (cur is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case WaitForSeconds _: return frameCount > co.lastFrame && Time.now >= co.resumeAt - 1e-5;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone && frameCount > co.lastFrame;
                default: return frameCount > co.lastFrame;
            }
        }

        static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) co.done = true;
                else if (!co.done && Ready(co)) Advance(co);
            coroutines.RemoveAll(co => co.done);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.now + Math.Max(0f, delay)));

        static void DoDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.now + 1e-5).ToList();
            if (due.Count == 0) return;
            destroyQueue.RemoveAll(due.Contains);
            foreach (var d in due) DestroyNow(d.obj);
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            version++;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    go.transform._parent?.children.Remove(go.transform);
                    Teardown(go);
                    break;
                case Transform _:
                    // Destroying a Transform is silently ignored in this stub, where Unity logs an
                    // error and tells the caller to destroy the GameObject instead.
                    break;  // a Transform goes with its GameObject only
                case Component c:
                    DisableComponent(c);
                    TeardownComponent(c);
                    c.go.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
        static void Teardown(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Teardown(child.go);
            foreach (var c in go.components.ToArray()) TeardownComponent(c);
            go.destroyed = true;
        }
        static void TeardownComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (c.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;

        internal static AsyncOperation RequestLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            if (SceneIndex(name) < 0) { Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded: not registered"); return op; }
            loadQueue.Add((name, additive, op));
            return op;
        }

        static void DoLoads()
        {
            // A load asked for while a scene wakes (an additive one from OnEnable) is done before that scene starts.
            while (!inFrame && loadQueue.Count > 0)
            {
                var l = loadQueue[0];
                loadQueue.RemoveAt(0);
                Load(l.name, l.additive);
                l.op.isDone = true;
            }
        }

        static void Load(string name, bool additive)
        {
            int index = SceneIndex(name);
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.persistent && !go.prefabRoot) DestroyNow(go);
                destroyQueue.RemoveAll(d => d.obj == null);
                Compact();
                CurrentScene = name;
                CurrentSceneIndex = index;
            }
            long start = addCounter;
            building++;
            try
            {
                scenes[index].build?.Invoke();
                Cloner.FillPlaceholders(components.Where(c => c.addOrder > start && !c.destroyed).ToList());
            }
            finally { building--; }
            foreach (var c in components.Where(c => c.addOrder > start).ToArray()) WakeComponent(c);
        }
    }
}

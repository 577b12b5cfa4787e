// Stand-in for the game engine's player loop: the part of the engine that creates components,
// runs Awake/OnEnable/Start/Update..., coroutines, Invoke, SendMessage, Destroy, scene switching,
// Instantiate and Resources. The start program and the tests drive it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public string method; public float at, repeat; public bool cancelled; }

        internal static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string path, Object obj)> resources = new List<(string, Object)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int building;
        static string pendingScene;
        static AsyncOperation pendingOp;
        internal static string activeScene = "";

        /// <summary>Seconds of unscaled time one frame lasts; fixed so that runs repeat.</summary>
        public static float frameTime = 0.02f;
        public static int frameCount;
        /// <summary>Exceptions that escaped a script call (logged as the engine logs them).</summary>
        public static int exceptions;
        /// <summary>Error lines the log got (Debug.LogError).</summary>
        public static int errors;
        public static bool quitRequested;
        /// <summary>Every line the player log got.</summary>
        public static readonly List<string> log = new List<string>();

        /// <summary>Forgets every object, scene, resource and input state: a fresh engine.</summary>
        public static void Reset()
        {
            // what the last world held tests false from now on, as after the engine quits
            foreach (var go in allObjects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            allObjects.Clear();
            liveObjects.Clear(); behaviours.Clear(); pendingAwake.Clear(); destroyQueue.Clear();
            scenes.Clear(); resources.Clear(); log.Clear();
            building = 0; pendingScene = null; pendingOp = null; activeScene = "";
            frameCount = 0; exceptions = 0; errors = 0; quitRequested = false; frameTime = 0.02f;
            Time.Reset(); Input.Reset();
        }

        internal static void Log(string line)
        {
            log.Add(line);
            Console.WriteLine(line);
        }

        // ---------- scenes and resources ----------
        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        /// <summary>Registers a prefab or asset under a Resources path (e.g. "Props/Items").
        /// A GameObject becomes an asset: out of every scene, no frame calls.</summary>
        public static void RegisterResource(string path, Object obj)
        {
            if (obj is GameObject go) MakeAsset(go);
            resources.Add((path, obj));
        }

        /// <summary>Takes a built hierarchy out of the scene: a prefab that only Instantiate copies.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return obj;
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            foreach (var t in Walk(go.transform))
            {
                t.gameObject.isAsset = true;
                liveObjects.Remove(t.gameObject);
                foreach (var c in t.gameObject.components.OfType<MonoBehaviour>()) { behaviours.Remove(c); pendingAwake.Remove(c); }
            }
            return obj;
        }

        internal static IEnumerable<Object> LoadResources(string path, Type type)
        {
            path = path.Trim('/');
            foreach (var (p, o) in resources)
            {
                if (p != path && !p.StartsWith(path + "/") && path != "") continue;
                if (type == null || type.IsInstanceOfType(o)) yield return o;
                else if (o is GameObject g && typeof(Component).IsAssignableFrom(type))
                {
                    var c = g.GetComponent(type);
                    if (c) yield return c;
                }
            }
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        /// <summary>Loads a scene at once (the start's first scene).</summary>
        public static void LoadScene(string name)
        {
            // the whole scene stays reachable from OnDisable and OnDestroy until all of it is gone
            DestroyTrees(liveObjects.Where(g => g.transform.parent == null && !g.dontDestroy && !g.isAsset).ToList());
            activeScene = name;
            // An unregistered name has already unloaded the current scene and set activeScene by
            // the time this error is logged. Unity logs its error for a scene missing from the
            // build settings and leaves the loaded scene in place.
            if (!scenes.TryGetValue(name, out var builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            Build(builder);
            // what destroyed itself while the scene woke up is gone before any Start
            ProcessDestroy();
        }

        /// <summary>Runs a builder with Awake deferred until everything it made is in place, as a scene load does.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            FlushAwake();
        }

        static void FlushAwake()
        {
            if (building > 0) return;
            while (pendingAwake.Count > 0)
            {
                var mb = pendingAwake[0];
                pendingAwake.RemoveAt(0);
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Awaken(mb);
            }
        }

        // ---------- components ----------
        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            SerializerDefaults(c);
            if (c is MonoBehaviour mb && !go.isAsset)
            {
                behaviours.Add(mb);
                if (building > 0) pendingAwake.Add(mb);
                else if (go.activeInHierarchy) Awaken(mb);
            }
            return c;
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            foreach (var t in Walk(go.transform, onlySelfActive: true))
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (nowActive)
                    {
                        if (!mb.awoken) { if (building == 0) Awaken(mb); }
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                        foreach (var co in mb.coroutines) co.stopped = true;
                    }
                }
        }

        static IEnumerable<Transform> Walk(Transform t, bool onlySelfActive = false)
        {
            yield return t;
            foreach (var c in t.children.ToList())
            {
                if (onlySelfActive && !c.gameObject.activeSelf) continue;
                foreach (var d in Walk(c, onlySelfActive)) yield return d;
            }
        }

        internal static IEnumerable<Component> LiveComponents(Type type) =>
            liveObjects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in liveObjects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = r.transform.Find(parts[1]);
                    if (t && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return liveObjects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }

        /// <summary>What the engine's serializer gives a new component: a new instance for each
        /// null [Serializable] class field, an empty array, an empty string, an empty list.</summary>
        public static void SerializerDefaults(object obj, int depth = 0)
        {
            // Nested [Serializable] instances stop being filled in beyond about eight levels here.
            // Unity's serializer goes on to its own depth limit of ten.
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(obj) != null) continue;
                if (ft == typeof(string)) f.SetValue(obj, "");
                else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    var v = NewSerializable(ft);
                    f.SetValue(obj, v);
                    SerializerDefaults(v, depth + 1);
                }
            }
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsAbstract
            && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

        /// <summary>A serializable class's instance, as the serializer makes it: through its own
        /// constructor when it has one without arguments, else with none run.</summary>
        static object NewSerializable(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized], up the game's own classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static readonly Dictionary<Type, FieldInfo[]> allFieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>Every instance field of an engine component below the base classes (what Instantiate copies for them).</summary>
        static FieldInfo[] EngineFields(Type type)
        {
            if (allFieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !(t == typeof(Transform) && (f.Name == "parentField"))) list.Add(f);
            return allFieldCache[type] = list.ToArray();
        }

        // ---------- calls and messages ----------
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methodCache[key] = m;
        }

        /// <summary>Calls a message method by name; an IEnumerator result starts as a coroutine.
        /// An exception is logged as the engine logs it and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(mb.GetType(), name, withArg ? 1 : 0);
            if (m == null && withArg) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { Coerce(arg, m.GetParameters()[0].ParameterType) } : null;
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) { var co = StartCoroutine(mb, e); if (co != null) co.method = name; }
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { LogException(ex); }
            return true;
        }

        static object Coerce(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            try { return Convert.ChangeType(v, t); } catch { return v; }
        }

        public static void LogException(Exception ex)
        {
            exceptions++;
            Log(ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void SendMessage(GameObject go, string method, object value, SendMessageOptions options, bool broadcast)
        {
            bool found = false;
            IEnumerable<GameObject> targets = broadcast ? Walk(go.transform, true).Select(t => t.gameObject) : new[] { go };
            foreach (var g in targets.ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed && Call(mb, method, value, true)) found = true;
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine };
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitUntil = -1; co.waitFor = null;
            while (!co.stopped && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.stopped = true; break; }
                if (!moved) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case Coroutine c: if (c.done) continue; co.waitFor = c; return;
                    case AsyncOperation a: if (a.isDone) continue; co.waitFor = a; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    default: co.resumeFrame = frameCount + 1; return;
                }
            }
            co.done = true;
        }

        static void RunCoroutines()
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.coroutines.Count == 0) continue;
                foreach (var co in mb.coroutines.ToList())
                {
                    if (co.stopped || co.done || mb.destroyed || !mb.gameObject.activeInHierarchy) { co.done = true; mb.coroutines.Remove(co); continue; }
                    if (co.waitUntil >= 0 && Time.time < co.waitUntil) continue;
                    if (frameCount < co.resumeFrame) continue;
                    if (co.waitFor is Coroutine c && !c.done) continue;
                    if (co.waitFor is AsyncOperation a && !a.isDone) continue;
                    Advance(co);
                    if (co.done || co.stopped) { co.done = true; mb.coroutines.Remove(co); }
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.invokes.Count == 0) continue;
                foreach (var inv in mb.invokes.ToList())
                {
                    if (inv.cancelled || mb.destroyed) { mb.invokes.Remove(inv); continue; }
                    if (Time.time < inv.at || !mb.gameObject.activeInHierarchy) continue;
                    if (inv.repeat > 0) inv.at += inv.repeat; else mb.invokes.Remove(inv);
                    if (!Call(mb, inv.method)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                }
            }
        }

        // ---------- the frame ----------
        /// <summary>Runs one frame: a pending scene switch, Start, FixedUpdate, Update, Invoke,
        /// coroutines, LateUpdate, OnGUI, then the frame's Destroy calls.</summary>
        public static void Step()
        {
            if (pendingScene != null)
            {
                string name = pendingScene; var op = pendingOp;
                pendingScene = null; pendingOp = null;
                LoadScene(name);
                op.progress = 1; op.isDone = true;
            }
            Time.Advance(frameTime);
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            // FixedUpdate runs at most once per stepped frame here, and Rigidbody ticks once with
            // that frame's deltaTime. In Unity, FixedUpdate and physics run on their own fixed
            // timestep, so a frame can hold none, one or several of them.
            if (Time.timeScale > 0) Phase("FixedUpdate");
            foreach (Rigidbody rb in LiveComponents(typeof(Rigidbody)).ToList()) rb.Tick(Time.deltaTime);
            Phase("Update");
            foreach (AI.NavMeshAgent agent in LiveComponents(typeof(AI.NavMeshAgent)).ToList()) agent.Tick(Time.deltaTime);
            foreach (Animation clip in LiveComponents(typeof(Animation)).ToList()) clip.Tick(Time.deltaTime);
            RunInvokes();
            RunCoroutines();
            Phase("LateUpdate");
            // OnGUI is called once per frame here. Unity calls OnGUI several times a frame, at
            // least once for layout and once for repaint, plus once for each input event.
            Phase("OnGUI");
            ProcessDestroy();
            Input.EndFrame();
            frameCount++;
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !quitRequested; i++) Step(); }

        /// <summary>Runs frames until the condition holds or the limit passes; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        static void Phase(string name)
        {
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, name);
        }

        // ---------- destroy ----------
        internal static void QueueDestroy(Object obj) => destroyQueue.Add((obj, -1));
        internal static void QueueDestroy(Object obj, float at) => destroyQueue.Add((obj, at));

        static void ProcessDestroy()
        {
            var due = destroyQueue.Where(d => d.at < 0 || d.at <= Time.time).ToList();
            foreach (var d in due) destroyQueue.Remove(d);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyTrees(new[] { go });
                    break;
                case Transform tr:
                    Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m) EndBehaviour(m, c.gameObject.activeInHierarchy);
                    c.destroyed = true;
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        /// <summary>Destroys whole trees: every part stays reachable from OnDisable and OnDestroy until all are gone.</summary>
        static void DestroyTrees(IList<GameObject> roots)
        {
            var active = roots.Select(go => go.activeInHierarchy).ToList();
            for (int i = 0; i < roots.Count; i++)
                foreach (var t in Walk(roots[i].transform).Reverse().ToList())
                {
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                        EndBehaviour(mb, active[i] && t.gameObject.activeInHierarchy, false);
                }
            foreach (var go in roots)
            {
                foreach (var t in Walk(go.transform).ToList())
                {
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    liveObjects.Remove(t.gameObject);
                }
                go.transform.parentField?.children.Remove(go.transform);
            }
        }

        static void EndBehaviour(MonoBehaviour mb, bool active, bool mark = true)
        {
            if (mb.destroyed) return;
            if (mb.awoken && active && mb.enabled) Call(mb, "OnDisable");
            if (mb.awoken) Call(mb, "OnDestroy");
            mb.destroyed = mark;
            foreach (var co in mb.coroutines) co.stopped = true;
            behaviours.Remove(mb);
            pendingAwake.Remove(mb);
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // For an Object that is neither a GameObject nor a Component, this copies every
                // writable instance field, private non-serialized ones included. Unity's
                // Instantiate copies only the serialized data.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (var f in EngineFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject root;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { building--; }
            FlushAwake();
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent = null)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelfField;
            map[src] = go; map[src.transform] = go.transform;
            var st = src.transform; var dt = go.transform;
            foreach (var f in EngineFields(st.GetType())) if (f.Name != "children") f.SetValue(dt, f.GetValue(st));
            if (parent != null) { dt.parentField = parent; parent.children.Add(dt); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.components.Add(n);
                map[c] = n;
                if (n is MonoBehaviour mb) { behaviours.Add(mb); pendingAwake.Add(mb); }
            }
            foreach (var child in st.children.ToList()) CloneTree(child.gameObject, map, dt);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Host).Assembly;
            if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
            foreach (var f in engine ? EngineFields(from.GetType()) : SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string s: return s;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in list) nl.Add(CopyValue(x, map, depth));
                    return nl;
            }
            var t = v.GetType();
            // Past eight levels the copy shares the nested instance with the original. Unity's
            // Instantiate would copy it as deep as its serializer's depth limit of ten.
            if (depth < 8 && IsSerializableClass(t))
            {
                var n = NewSerializable(t);
                foreach (var f in SerializedFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool isDone;
    }
}

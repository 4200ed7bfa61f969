// Stand-in for the Unity engine: scenes, lifecycle calls, the frame loop and Instantiate's copying (no Unity code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        const double FrameTime = 1.0 / 60;
        static readonly List<Action> scenes = new List<Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static bool building, inFixed;
        static bool inFrame, quitting;
        internal static int activeScene = -1;
        static int frame, loadRequest = -1;
        internal static double time;
        static double fixedAcc;

        public static bool Quit { get; private set; }
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void AddScene(Action build) => scenes.Add(build);

        public static void LoadScene(int index)
        {
            DestroyAll();
            activeScene = index;
            building = true;
            try { scenes[index](); }
            finally { building = false; }
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Awake(b);
        }

        public static void Frame()
        {
            if (Quit) return;
            inFrame = true;
            frame++;
            time += FrameTime;
            fixedAcc += FrameTime;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-9)
            {
                fixedAcc -= Time.fixedDeltaTime;
                RunStarts();
                inFixed = true;
                Each("FixedUpdate");
                Physics.Step();
                inFixed = false;
            }
            RunStarts();
            // Only FixedUpdate and Update are sent in this loop; Unity also calls LateUpdate every
            // frame, which this stub never does.
            Each("Update");
            RunRoutines();
            FlushDestroys();
            inFrame = false;
            Input.EndFrame();
            if (quitting) DoQuit();
            else if (loadRequest >= 0)
            {
                int i = loadRequest;
                loadRequest = -1;
                LoadScene(i);
            }
        }

        public static void MarkPrefab(GameObject go)
        {
            foreach (var g in Tree(go))
            {
                g.live = false;
                objects.Remove(g);
                foreach (var c in g.components)
                {
                    comps.Remove(c);
                    if (c is MonoBehaviour b) pending.Remove(b);
                }
            }
        }

        public static void Reset()
        {
            foreach (var g in objects) g.live = false;
            scenes.Clear(); objects.Clear(); comps.Clear(); pending.Clear(); routines.Clear(); toDestroy.Clear();
            activeScene = loadRequest = -1;
            frame = 0;
            time = fixedAcc = 0;
            Quit = quitting = building = inFixed = inFrame = false;
            Time.fixedDeltaTime = 0.02f;
            Input.Reset();
            Physics.Reset();
        }

        internal static void RequestLoad(int index) => loadRequest = index;
        internal static void RequestQuit()
        {
            quitting = true;
            if (!inFrame) DoQuit();
        }
        static void DoQuit()
        {
            quitting = false;
            DestroyAll();
            loadRequest = -1;
            Quit = true;
        }

        internal static void Register(GameObject g)
        {
            g.live = true;
            objects.Add(g);
        }

        static void Track(Component c)
        {
            if (c is Transform) return;
            comps.Add(c);
            if (c is MonoBehaviour b) pending.Add(b);
        }

        internal static void Added(Component c)
        {
            if (!c.gameObject.live) return;
            Track(c);
            if (!building && c is MonoBehaviour b && c.gameObject.activeInHierarchy) Awake(b);
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (!g.live) return;
            if (g.activeInHierarchy) { if (!building) AwakeTree(g); }
            else
                foreach (var r in routines)
                    if (!r.owner.gameObject.activeInHierarchy) r.done = true;
        }

        static void AwakeTree(GameObject root)
        {
            foreach (var g in Tree(root))
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour b && !b.awoken) Awake(b);
        }

        /// <summary>
        /// Awake is the only activation message this stub sends: OnEnable, which Unity calls right
        /// after Awake, and OnDisable, which it calls on deactivation or destruction, are never
        /// called.
        /// </summary>
        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
        }

        static List<GameObject> Tree(GameObject g, List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(g);
            foreach (var t in g.transform.children) Tree(t.gameObject, list);
            return list;
        }

        static void RunStarts()
        {
            var keep = new List<MonoBehaviour>();
            for (int i = 0; i < pending.Count; i++)
            {
                var b = pending[i];
                if (b.destroyed || !b.gameObject.live) continue;
                if (b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                else keep.Add(b);
            }
            pending = keep;
        }

        static void Each(string method)
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour b && b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    Call(b, method);
        }

        // Calls a method found by name (private and inherited ones too, the most derived first);
        // an exception thrown by it is printed, as the engine's console would.
        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            var m = Find(b.GetType(), method, arg?.GetType());
            if (m == null) return;
            try { m.Invoke(b, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static MethodInfo Find(Type type, string name, Type arg)
        {
            var key = (type, name, arg);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg))
                    {
                        found = m;
                        break;
                    }
                }
            return methods[key] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, routine = routine };
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(e);
                return;
            }
            co.frame = frame + 1;
            // Any yielded value other than WaitForSeconds, a Coroutine included, resumes on the
            // next frame here, whereas in Unity yielding a Coroutine waits until that coroutine
            // has finished.
            co.until = co.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        static void RunRoutines()
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (frame >= co.frame && time + 1e-9 >= co.until) Step(co);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || toDestroy.Contains(o)) return;
            toDestroy.Add(o);
        }

        static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform is ignored silently here, where Unity refuses it and logs an
            // error.
            if (o.destroyed || o is Transform) return;
            if (o is GameObject g)
            {
                var tree = Tree(g);
                foreach (var x in tree) CallOnDestroy(x);
                g.transform.Detach();
                foreach (var x in tree) Kill(x);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void CallOnDestroy(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            g.live = false;
            foreach (var c in g.components) c.destroyed = true;
        }

        static void DestroyAll()
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed) continue;
                CallOnDestroy(g);
                Kill(g);
            }
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            pending.RemoveAll(b => b.destroyed);
            routines.RemoveAll(r => !r.owner);
            toDestroy.Clear();
            Physics.Reset();
        }

        // Instantiate: copies the hierarchy, then the components' serialized fields, with references
        // into the copied hierarchy pointing at the copy.
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(src, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (parent is null && !place)
            {
                t.localPosition = src.transform.position;
                t.localRotation = src.transform.rotation;
            }
            else
            {
                t.SetParent(parent, false);
                if (place) { t.position = position; t.rotation = rotation; }
            }
            foreach (var g in Tree(root))
            {
                Register(g);
                foreach (var c in g.components) Track(c);
            }
            if (!building) AwakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(g.name, false) { active = g.active };
            map[g] = copy;
            map[g.transform] = copy.transform;
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localRotation = g.transform.localRotation;
            copy.transform.localScale = g.transform.localScale;
            foreach (var c in g.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in g.transform.children) copy.transform.AddChild(CopyTree(child.gameObject, map, pairs).transform);
            return copy;
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (Array.IndexOf(engineBases, t) >= 0) continue;
                foreach (var f in t.GetFields(flags))
                    if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        // Public or [SerializeField] fields (any field of a stand-in type) of a type the engine would save.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && f.DeclaringType.Assembly != typeof(Object).Assembly && !f.IsDefined(typeof(SerializeField))) return false;
            return Savable(f.FieldType);
        }

        static bool Savable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Savable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Savable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)
                || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly;
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
            if (v is Array a)
            {
                if (t.GetElementType().IsPrimitive) return a.Clone();
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in list) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            object copy = t.IsValueType ? v
                : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}

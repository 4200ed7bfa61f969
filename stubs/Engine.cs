// Stand-in for the Unity engine: objects, components, transforms and coroutine types (no Unity code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, false, default, default);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, live;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (register) Engine.Register(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.ActiveChanged(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list);
            return list.ToArray();
        }
        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components) if (c is T t) list.Add(t);
            foreach (var child in transform.children) child.gameObject.Collect(list);
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            // A method name that no component defines is skipped without a word here, while
            // Unity's SendMessage, with its default RequireReceiver option, logs an error when
            // nothing receives the message.
            foreach (var c in components.ToArray()) if (c is MonoBehaviour b) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub enabled is a plain field, so setting it runs no OnEnable or OnDisable,
        /// unlike Unity's enabled property, which calls them.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // This stub creates the instance without calling its Awake or OnEnable, which Unity's
            // CreateInstance calls.
            var s = (T)Activator.CreateInstance(typeof(T), true);
            s.name = "";
            return s;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A root transform gives 0 in this stub, whereas Unity gives its place among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT is null ? 0 : parentT.children.IndexOf(this);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = Div(scale, p is null ? Vector3.one : p.lossyScale);
            }
            Engine.ActiveChanged(gameObject);
        }
        internal void AddChild(Transform c) { c.parentT = this; children.Add(c); }
        internal void Detach() { parentT?.children.Remove(this); parentT = null; }

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.ToWorld(localPosition);
            set => localPosition = parentT is null ? value : parentT.ToLocal(value);
        }
        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT is null ? localScale : Mul(parentT.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        Vector3 ToWorld(Vector3 p)
        {
            var q = localPosition + localRotation * Mul(localScale, p);
            return parentT is null ? q : parentT.ToWorld(q);
        }
        Vector3 ToLocal(Vector3 w)
        {
            var q = parentT is null ? w : parentT.ToLocal(w);
            return Div(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
        }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
        internal bool done;
    }
}

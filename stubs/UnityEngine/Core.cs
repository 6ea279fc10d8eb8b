// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, RectTransform): only the members the game calls, run by Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Destroys at once and only GameObjects, so a Component argument fails the cast. Unity
        /// accepts components and defers destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).DestroyTree(true);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only components can be cloned here, while Unity also clones a GameObject passed
            // directly.
            var source = ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CopyTree(null, map);
            foreach (var pair in map)
                if (pair.Key is Component from) ((Component)pair.Value).CopyFields(from, map);
            copy.self = source.self;
            if (copy.activeInHierarchy) GameObject.Activate(copy);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Player.roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true;
        public HideFlags hideFlags;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, while Unity gives a new GameObject a plain
            // Transform.
            Attach(new RectTransform());
            Player.roots.Add(this);
        }

        Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b) Player.behaviours.Add(b);
            return c;
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => self && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating calls no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (!was && activeInHierarchy) Activate(this);
        }

        // Awake once, then OnEnable, on each newly active object of the tree.
        internal static void Activate(GameObject go)
        {
            foreach (var b in go.comps.OfType<MonoBehaviour>().ToList()) b.Wake();
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.self) Activate(child.gameObject);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(need.m_Type0) == null) AddComponent(need.m_Type0);
            var c = Attach((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        /// <summary>
        /// Inactive objects are searched too. Unity's GetComponentInChildren skips them unless
        /// asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.comps).OfType<T>().ToArray();

        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is skipped quietly. Unity's default SendMessage logs
            // an error when nothing receives it.
            foreach (var b in comps.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));

        internal void DestroyTree(bool detach)
        {
            if (destroyed) return;
            if (detach && transform.parentT != null) transform.parentT.children.Remove(transform);
            Player.roots.Remove(this);
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyTree(false);
            foreach (var c in comps.ToList()) c.Kill();
            destroyed = true;
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { self = parent != null && self, hideFlags = hideFlags };
            map[this] = copy;
            if (parent != null) copy.transform.SetParent(parent, false);
            map[transform] = copy.transform;
            foreach (var c in comps.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var child in transform.children) child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        internal void Kill()
        {
            // OnDisable is not called before OnDestroy, unlike Unity.
            if (!destroyed && this is MonoBehaviour b && b.awoken) b.Call("OnDestroy");
            destroyed = true;
        }

        // Instantiate: serialized (public) fields are copied; references into the copied tree
        // point at the copies, and events are copied rather than shared.
        internal void CopyFields(Component from, Dictionary<Object, Object> map)
        {
            // Only public fields are copied, and shallowly, so a copied List is shared with the
            // original. Unity also copies [SerializeField] private fields and deep-copies
            // serialized lists.
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Events.UnityEvent e) v = e.Copy();
                    f.SetValue(this, v);
                }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal object Call(string name, object arg = null)
        {
            var m = Method(GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (enabled && !destroyed) Call("OnEnable");
        }

        internal void RunStart()
        {
            started = true;
            if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Player.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;

        internal void Step()
        {
            lastFrame = Player.frame;
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Debug.LogException(e); }
            if (!done && routine.Current is WaitForSecondsRealtime w) resumeAt = Time.realtimeSinceStartup + w.waitTime;
        }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent offsets simply add and parent scale is ignored, while Unity applies it.
            get => (parentT == null ? Vector3.zero : parentT.position) + localPosition;
            set => localPosition = value - (parentT == null ? Vector3.zero : parentT.position);
        }
        public Transform parent => parentT;
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched by name. Unity's Find also takes a path such as a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public int GetSiblingIndex() => parentT.children.IndexOf(this);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetSiblingIndex(int index)
        {
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Min(index, parentT.children.Count), this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy;
            var world = position;
            if (parentT != null) parentT.children.Remove(this); else Player.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.destroyed) Player.roots.Add(go);
            if (worldPositionStays) position = world;
            if (!was && go.activeInHierarchy) GameObject.Activate(go);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }
}

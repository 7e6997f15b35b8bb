// Stands in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// Lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause,
// OnApplicationQuit) are found by reflection as Unity does; the player loop that calls them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    /// <summary>
    /// Only two of Unity's HideFlags values exist in this stub, while Unity's enum has several
    /// more, such as HideInHierarchy, DontSave and NotEditable.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        int id;
        internal string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.go is not null ? c.go.objName : objName;
            set { if (this is Component c && c.go is not null) c.go.objName = value; else objName = value; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id != 0 ? id : (id = ++lastId);
        internal void NewIdentity() { id = 0; destroyed = false; }
        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.NewIdentity(); return o; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);

        /// <summary>Destroyed at the end of the frame (or after t seconds of game time); until then it still compares non-null.</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj, true);
        /// <summary>
        /// allowDestroyingAssets is ignored here: this overload calls the same DestroyNow as the
        /// one above, unlike Unity, which refuses to destroy an asset unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj, true);
        /// <summary>Keeps the object's root through scene loads (Engine.Reset still clears it).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => Engine.SceneObjects(false).SelectMany(g => g.comps).FirstOrDefault(c => t.IsInstanceOfType(c))
            ?? (Object)Engine.SceneObjects(false).FirstOrDefault(g => t.IsInstanceOfType(g));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneObjects(false).SelectMany(g => g.comps.OfType<T>()).ToArray();

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object x, Object y) => Dead(x) || Dead(y) ? Dead(x) && Dead(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && Dead(this);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public class Component : Object
    {
        internal GameObject go;
        public Transform transform => go?.tr;
        public GameObject gameObject => go;
        public string tag { get => go.tag; set => go.tag = value; }
        /// <summary>
        /// Any string is compared as it stands in this stub, unlike Unity, which reports an error
        /// when the tag is not defined in the project's tag list.
        /// </summary>
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        internal virtual void Attached() { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => on && go is not null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled, registered;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        /// <summary>Stops the coroutine running this very iterator object (a fresh iterator of the same method stops nothing).</summary>
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
    }

    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, wasActive, asset, keep;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            objName = name;
            this.asset = asset;
            tr = new Transform { go = this };
            comps.Add(tr);
            wasActive = !asset;
            if (!asset) Engine.roots.Add(tr);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which reports an error when
        /// the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public bool activeSelf => self;
        /// <summary>False for prefab templates (assets): they never wake or update.</summary>
        public bool activeInHierarchy => self && !destroyed && (tr.par is null ? !asset : tr.par.go.activeInHierarchy);
        internal bool IsAsset => tr.root.go.asset;
        /// <summary>activeSelf of this object and its parents (what component searches see, prefab templates included).</summary>
        internal bool activeChain => self && !destroyed && (tr.par is null || tr.par.go.activeChain);

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t is not null; t = t.par)
                if (t.go.activeChain && t.go.GetComponent<T>() is T c && c != null) return c;
            return default;
        }
        /// <summary>This object and its descendants, depth first; inactive ones (and their subtrees) only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeChain) yield break;
            yield return this;
            foreach (Transform k in tr.kids.ToArray())
                foreach (var g in k.go.Walk(includeInactive)) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c, true);
            return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>Calls the named method (any visibility, no parameter or one) on every MonoBehaviour of this active object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by path "a/b/c" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] p = name.TrimStart('/').Split('/', 2);
                foreach (Transform r in Engine.roots.ToArray())
                    if (r.go.objName == p[0] && r.go.activeInHierarchy && r.Find(p[1]) is Transform t && t.go.activeInHierarchy) return t.go;
                return null;
            }
            return Engine.SceneObjects(false).FirstOrDefault(g => g.objName == name);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => lp = par is null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Unity's parent setter keeps the world position, rotation and scale (like SetParent(p)).</summary>
        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.par is not null) t = t.par; return t; } }
        public int childCount => kids.Count;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Dead(p)) p = null;
            if (ReferenceEquals(p, par) || p is not null && p.IsChildOf(this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (par is not null) par.kids.Remove(this); else Engine.roots.Remove(this);
            par = p;
            if (p is not null) p.kids.Add(this); else if (!go.asset && !go.destroyed) Engine.roots.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            Engine.Refresh(go);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return par is null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        /// <summary>A descendant by relative path "a/b" (inactive ones too, as in Unity).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.kids.FirstOrDefault(k => k.go.objName == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform GetChild(int index) => kids[index];
        public bool IsChildOf(Transform p) { for (Transform t = this; t is not null; t = t.par) if (ReferenceEquals(t, p)) return true; return false; }
        public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();

        internal void CopyLocal(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs nested in it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal double until;
        internal int frame;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Yielded from a coroutine, it is waited on while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> p;
        public WaitUntil(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting => !p();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> p;
        public WaitWhile(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting => p();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>A component that always comes with this one (a placeholder adds it beside the blank).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type can be given here, while Unity's attribute also has constructors
        /// taking two or three types (m_Type1, m_Type2).
        /// </summary>
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
}

// Stands in for the Unity engine (UnityEngine): prefabs and Instantiate. The game's prefabs are absent, so a
// placeholder stands for each one, with its serialized fields filled as a prefab would restore them.
//
// Placeholder.Prefab(path)  (what Resources.Load<GameObject>(path) returns): a template GameObject named after the
//   last path segment, carrying the MonoBehaviour whose class is named like that segment or segment + "Handler"
//   (searched in every loaded assembly that uses the engine, global namespace first), its fields filled. A template
//   is an asset: it is never woken or updated; Instantiate it to get a live copy. Cached per path until Engine.Reset.
// Placeholder.Fill(component)  fills a component's serialized fields (public and not [NonSerialized], or
//   [SerializeField]) that are still null; call it before the component wakes (create the GameObject inactive,
//   AddComponent, set fields, Fill, SetActive(true)). A field typed:
//   - GameObject / Transform / a component: a blank child object named after the field, carrying that component
//     (an abstract type gets its concrete subclass with the shortest name) and those it [RequireComponent]s; a game
//     component (not an engine or plug-in one) is filled the same way, down to MaxDepth levels;
//   - another engine asset (Material, Sprite, AudioClip, Mesh, Font, ScriptableObject...): a blank instance;
//   - an array of engine objects: ArrayLength blanks, all named after the field; an array of anything else: empty;
//   - a List<>: an empty list; a [Serializable] plain class: a new instance, filled likewise; a string: "".
//   A [HideInInspector] field cannot be set in a prefab: engine objects in it stay null (its array empty).
// A prefab's view file, Resources/Prefabs/<name>.txt, lists the child objects that the prefab holds beside its
//   fields, one "childName ComponentType" a line (# starts a comment); each child is made and filled likewise.
//   A name may be a path ("a/b"): an object already there (a field's blank) gets the component instead of a new
//   child; the name "." is the prefab's root. The type may be a MonoBehaviour or an engine component such as
//   MeshRenderer. Three numbers "x y z" after the name or the type set the object's localPosition.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // the [Serializable] and [NonSerialized] flags are what Unity's serializer reads

namespace UnityEngine
{
    public static class Placeholder
    {
        public const int ArrayLength = 8, MaxDepth = 4;
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> behaviourTypes = new Dictionary<string, Type>();

        public static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var p) && p != null) return p;
            string name = path.Split('/').Last();
            p = new GameObject(name, true);
            Type t = FindBehaviour(name);
            if (t != null)
            {
                var c = (Component)Activator.CreateInstance(t, true);
                Engine.Attach(p, c, false);
                Fill(c);
            }
            string view = System.IO.Path.Combine(Resources.Folder, "Prefabs", name + ".txt");
            if (System.IO.File.Exists(view))
                foreach (var line in System.IO.File.ReadAllLines(view).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                {
                    string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    string[] names = parts[0].Split('/');
                    Transform at = p.transform;
                    for (int i = 0; i < names.Length - 1; i++) at = at.Find(names[i]);
                    GameObject child = parts[0] == "." ? p : at.Find(names[^1])?.gameObject;
                    if (child == null)
                    {
                        child = new GameObject(names[^1], true);
                        child.transform.SetParent(at);
                    }
                    if (parts.Length == 2 || parts.Length == 5)
                    {
                        Type ct = FindBehaviour(parts[1]) ?? typeof(Object).Assembly.GetType("UnityEngine." + parts[1]);
                        var c = (Component)Activator.CreateInstance(ct, true);
                        Engine.Attach(child, c, false);
                        Fill(c);
                    }
                    if (parts.Length >= 4)
                        child.transform.localPosition = new Vector3(float.Parse(parts[^3], System.Globalization.CultureInfo.InvariantCulture),
                            float.Parse(parts[^2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[^1], System.Globalization.CultureInfo.InvariantCulture));
                }
            return prefabs[path] = p;
        }

        public static void Fill(Component c) => FillComponent(c, 0);

        /// <summary>The MonoBehaviour class named like the prefab, or like the prefab + "Handler".</summary>
        public static Type FindBehaviour(string name)
        {
            if (behaviourTypes.TryGetValue(name, out var found)) return found;
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters).ToList();
            found = new[] { name, name + "Handler" }.SelectMany(n => types.Where(x => x.Name == n))
                .OrderBy(x => x.Namespace == null ? 0 : 1).FirstOrDefault();
            return behaviourTypes[name] = found;
        }

        internal static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        static void FillComponent(Component c, int depth)
        {
            if (!IsEngine(c.GetType()) && depth < MaxDepth) FillFields(c, c.GetType(), c.gameObject, depth);
        }

        static void FillFields(object target, Type type, GameObject owner, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f)) continue;
                    bool hidden = f.IsDefined(typeof(HideInInspector), true);
                    object v = f.GetValue(target), n = FillValue(f.FieldType, v, f.Name, owner, depth, hidden);
                    if (!ReferenceEquals(v, n)) f.SetValue(target, n);
                }
        }

        static object FillValue(Type t, object v, string name, GameObject owner, int depth, bool hidden)
        {
            if (t == typeof(string)) return v ?? "";
            if (typeof(Object).IsAssignableFrom(t)) return Object.Dead(v as Object) && !hidden ? Blank(t, name, owner, depth) : v;
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                var a = (Array)v ?? Array.CreateInstance(e, typeof(Object).IsAssignableFrom(e) && !hidden ? ArrayLength : 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(FillValue(e, a.GetValue(i), name, owner, depth, hidden), i);
                return a;
            }
            if (Cloner.IsList(t)) return v ?? Activator.CreateInstance(t);
            if (Cloner.IsPlain(t) && depth < MaxDepth)
            {
                v ??= Cloner.New(t);
                FillFields(v, t, owner, depth + 1);
            }
            return v;
        }

        static object Blank(Type t, string name, GameObject owner, int depth)
        {
            Type ct = Concrete(t);
            if (ct == null) return null;
            if (!typeof(Component).IsAssignableFrom(ct) && ct != typeof(GameObject))
            {
                var asset = (Object)Cloner.New(ct);
                asset.name = name;
                return asset;
            }
            var g = new GameObject(name);
            g.SetActive(false);
            g.tr.SetParent(owner.tr, false);
            object result = g;
            if (ct == typeof(Transform)) result = g.tr;
            else if (ct != typeof(GameObject))
            {
                var c = (Component)Activator.CreateInstance(ct, true);
                Engine.Attach(g, c, false);
                FillComponent(c, depth + 1);
                foreach (RequireComponent r in ct.GetCustomAttributes(typeof(RequireComponent), true))
                    if (g.GetComponent(r.m_Type0) == null) Engine.Attach(g, (Component)Activator.CreateInstance(r.m_Type0, true), false);
                result = c;
            }
            g.SetActive(true);
            return result;
        }

        /// <summary>The type itself, or for an abstract type its concrete subclass with the shortest name; null for the
        /// engine's generic bases (Object, Component, Behaviour, MonoBehaviour).</summary>
        internal static Type Concrete(Type t)
        {
            if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (!t.IsAbstract) return t;
            return t.Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters)
                .OrderBy(x => x.Name.Length).FirstOrDefault();
        }

        internal static void Clear()
        {
            foreach (var p in prefabs.Values) Engine.DestroyNow(p, false);
            prefabs.Clear();
        }
    }

    /// <summary>Instantiate: copies a hierarchy with its components and points references inside it at the copies.
    /// A game component is made fresh (its initializers run) and gets the original's serialized fields, as Unity does;
    /// an engine or plug-in component is copied whole (its state lives in properties), events cleared.
    /// Arrays, lists and [Serializable] plain objects are copied, not shared.</summary>
    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var o = original.CloneShallow();
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(src, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.objName = src.objName + "(Clone)";
            copy.asset = false;
            foreach (var mb in copy.Walk(true).SelectMany(g => g.comps).OfType<MonoBehaviour>()) Engine.Register(mb);
            if (parent != null) copy.tr.SetParent(parent, false);
            else { Engine.roots.Add(copy.tr); Engine.Refresh(copy); }
            if (placed)
            {
                copy.tr.position = position;
                copy.tr.rotation = rotation;
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.objName, true) { tag = src.tag, layer = src.layer, self = src.self };
            g.tr.CopyLocal(src.tr);
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (var c in src.comps.Where(c => !(c is Transform)))
            {
                Component n = Placeholder.IsEngine(c.GetType()) ? (Component)c.CloneShallow() : (Component)Activator.CreateInstance(c.GetType(), true);
                if (n is Behaviour b) b.on = ((Behaviour)c).on;
                if (n is MonoBehaviour mb) mb.awoken = mb.started = mb.onEnabled = mb.registered = false;
                Engine.Attach(g, n, false);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var k in src.tr.kids)
            {
                GameObject kid = CopyTree(k.go, map, pairs);
                kid.asset = false;
                kid.tr.par = g.tr;
                g.tr.kids.Add(kid.tr);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool whole = Placeholder.IsEngine(from.GetType());
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) { if (whole) f.SetValue(to, null); }
                    else if (whole || Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, whole ? -1 : 0));
                }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a when a.Rank == 1:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when IsList(v.GetType()):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Copy(x, map, depth));
                    return list;
            }
            Type t = v.GetType();
            if (depth < 0 || depth > 7 || !IsPlain(t)) return v;
            object n = New(t);
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
            return n;
        }

        /// <summary>A field Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
        internal static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && SerializableType(t.GetElementType());
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && SerializableType(e); }
            return t.IsValueType && t.Namespace == "UnityEngine" || IsPlain(t);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A [Serializable] class or struct of the game's own (not a delegate, engine object or System type).</summary>
        internal static bool IsPlain(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsPrimitive && !t.IsEnum
            && !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        /// <summary>A new instance: through its parameterless constructor when it has one, else uninitialized.</summary>
        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
    }
}

// Part of the stand-in for the Unity engine: what the engine's serializer does for Instantiate
// (copying a hierarchy with its serialized fields, references inside it remapped) and for scene
// loading (serialized fields left unset get blank values and placeholder objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        internal static readonly HashSet<GameObject> filledPrefabs = new HashSet<GameObject>();
        static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> engineCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsGame(Type t) => t.Assembly != engine;
        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
            && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray;
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Fields the engine's serializer would save: public or [SerializeField], not static, const, readonly or [NonSerialized];
        // up the game's class chain (for a component: up to the engine's classes).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && IsGame(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                                && IsSerializableType(f.FieldType)));
            return serializedCache[type] = list.ToArray();
        }
        static bool IsSerializableType(Type t) =>
            t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || IsSerializableClass(t)
            || (t.IsArray && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType()))
            || (IsList(t) && IsSerializableType(t.GetGenericArguments()[0]));

        // Instance fields an engine component holds below Component (Behaviour.enabled and the concrete type's state).
        static FieldInfo[] EngineFields(Type type)
        {
            if (engineCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                if (!IsGame(t))
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            if (typeof(Transform).IsAssignableFrom(type))
                list.AddRange(typeof(Transform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => f.Name.StartsWith("_local")));
            return engineCache[type] = list.ToArray();
        }

        // ---------------- Instantiate ----------------
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null) return CopyAsset(original);

            if (srcGo.IsPrefabPart && EngineHost.building == 0 && filledPrefabs.Add(srcGo.Root.go))
                FillPlaceholders(srcGo.Root.go.GetComponentsInChildren<Component>(true).ToList());

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject copy;
            EngineHost.building++;
            try
            {
                copy = CopyTree(srcGo.transform, map, pairs);
                copy.name = srcGo.name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyComponent(src, dst, map);
                var t = copy.transform;
                if (srcGo.transform.parent != null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                if (parent != null) t.SetParent(parent, true);
            }
            finally { EngineHost.building--; }
            if (EngineHost.building == 0)
                foreach (var (_, dst) in pairs.OrderBy(p => p.dst.addOrder)) EngineHost.WakeComponent(dst);
            return (Object)map[original];
        }

        static Object CopyAsset(Object original)
        {
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            // Every instance field is copied as it stands, non-serialized ones too, and references
            // stay shared; Unity copies an asset through its serializer.
            for (var t = original.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.GetValue(original));
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(Transform src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.go.name, src.GetType()) { tag = src.go.tag, layer = src.go.layer, madeUp = src.go.madeUp };
            map[src.go] = go;
            map[src] = go.transform;
            pairs.Add((src, go.transform));
            foreach (var c in src.go.components)
            {
                if (c is Transform || c.destroyed) continue;
                var dst = (Component)New(c.GetType());
                EngineHost.Attach(go, dst);
                map[c] = dst;
                pairs.Add((c, dst));
            }
            foreach (var child in src.children)
            {
                var cc = CopyTree(child, map, pairs).transform;
                cc._parent = go.transform;
                go.transform.children.Add(cc);
            }
            if (!src.go.activeSelf) go.SetActive(false);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (var f in EngineFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
            if (IsGame(src.GetType()))
                foreach (var f in SerializedFields(src.GetType()))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
            else dst.AfterCopy();
        }

        static object Remap(object v, Dictionary<object, object> map) =>
            v is Object o && map.TryGetValue(o, out var m) ? m : v;

        // A deep copy of a serialized value; engine objects inside the copied hierarchy become their copies.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return Remap(o, map);
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            if (!IsSerializableClass(t)) return v;
            // One copy is made per serializable-class instance, so fields that shared it in the
            // source share the copy; Unity's serializer copies such objects inline and gives each
            // field its own.
            if (map.TryGetValue(v, out var done)) return done;
            var copy = New(t);
            map[v] = copy;
            foreach (var f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }

        // ---------------- placeholders ----------------
        // Serialized fields of the game's components still null get what the engine's loader leaves.
        internal static void FillPlaceholders(List<Component> comps)
        {
            EngineHost.building++;
            try
            {
                foreach (var c in comps)
                    if (!c.destroyed && IsGame(c.GetType())) Fill(c, c.go, new HashSet<Type>(), new HashSet<object>(ReferenceEqualityComparer.Instance));
            }
            finally { EngineHost.building--; }
        }

        static void Fill(object target, GameObject owner, HashSet<Type> making, HashSet<object> seen)
        {
            if (!seen.Add(target)) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var v = f.GetValue(target);
                if (v == null)
                {
                    v = Blank(f.FieldType, f.Name, owner, making, seen);
                    if (v != null) f.SetValue(target, v);
                }
                else FillInside(v, f.FieldType, owner, making, seen);
            }
        }

        // Elements of arrays and lists that the loader never leaves null (strings, serializable objects).
        static void FillInside(object v, Type declared, GameObject owner, HashSet<Type> making, HashSet<object> seen)
        {
            if (v is IList list && (declared.IsArray || IsList(declared)))
            {
                var elem = declared.IsArray ? declared.GetElementType() : declared.GetGenericArguments()[0];
                if (elem != typeof(string) && !IsSerializableClass(elem)) return;
                for (int i = 0; i < list.Count; i++)
                    if (list[i] == null) list[i] = Blank(elem, "", owner, making, seen);
                    else if (!(list[i] is string)) Fill(list[i], owner, making, seen);
            }
            else if (IsSerializableClass(v.GetType())) Fill(v, owner, making, seen);
        }

        static object Blank(Type type, string name, GameObject owner, HashSet<Type> making, HashSet<object> seen)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (IsList(type)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (IsGame(type) || type.IsAbstract) return null;   // the game's own components are never made up
                // An unset reference to an engine object gets a new placeholder child of the owner
                // named after the field, or a new asset; Unity's loader leaves such a reference
                // null instead.
                if (type == typeof(GameObject)) return Child(owner, name, typeof(Transform));
                if (typeof(Transform).IsAssignableFrom(type)) return Child(owner, name, type).transform;
                if (typeof(Component).IsAssignableFrom(type)) return Child(owner, name, typeof(Transform)).AddComponent(type);
                var asset = (Object)New(type);
                asset.name = name;
                return asset;
            }
            if (IsSerializableClass(type) && !making.Contains(type))
            {
                var obj = New(type);
                making.Add(type);
                Fill(obj, owner, making, seen);
                making.Remove(type);
                return obj;
            }
            return null;
        }

        static GameObject Child(GameObject owner, string name, Type transformType)
        {
            var go = new GameObject(name, transformType) { madeUp = true };
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}

// Stand-in for Unity's serializer as Instantiate and the editor use it: copies the serialized fields
// (public or [SerializeField], not [NonSerialized]) of each component of a cloned hierarchy, deep-copies
// lists, arrays and [Serializable] objects, points references into the original hierarchy at the clones,
// and never leaves a serialized list, array, string or [Serializable] field null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Copying and default-filling stop at seven levels of nesting, where Unity's serializer
        /// goes down to ten.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var asset = (Object)Create(original.GetType());
                CopySerialized(original, asset, null, 0);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject so) ScriptableObject.Created(so);
                return asset;
            }

            var map = new Dictionary<Object, Object>(new RefComparer());
            GameObject clone;
            bool wasBuilding = Engine.BuildingPrefabs;
            Engine.BuildingPrefabs = false;
            Engine.BeginBuild();
            try
            {
                clone = CloneTree(sourceGo, map);
                foreach (var pair in map)
                    if (pair.Key is Component c) CopySerialized(c, pair.Value, map, 0);
                clone.name = sourceGo.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally
            {
                Engine.BuildingPrefabs = wasBuilding;
                Engine.EndBuildQuiet();
            }
            if (!Engine.Suspended) Engine.Activate(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (Object.IsNull(c) || c is Transform) continue;
                var copy = (Component)Create(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.Children())
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsValueType) return t.IsSerializable || t.Namespace == "UnityEngine";
            return t.IsSerializable && !t.IsAbstract && !IsCollection(t);
        }
        static bool IsElementType(Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(t);
        }
        static bool IsCollection(Type t) { return typeof(IDictionary).IsAssignableFrom(t) || t.Namespace == "System.Collections.Generic" || t.Namespace == "System"; }

        static bool NeedsDefault(Type t)
        {
            return t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                || (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !t.IsAbstract);
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (depth >= MaxDepth) return null;
            var value = Create(t);
            FillDefaults(value, depth + 1);
            return value;
        }

        /// <summary>What the serializer does to a newly built object: no serialized list, array, string or [Serializable] field stays null.</summary>
        internal static void FillDefaults(object target) { FillDefaults(target, 0); }
        static void FillDefaults(object target, int depth)
        {
            if (target == null || depth > MaxDepth) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (!NeedsDefault(f.FieldType)) continue;
                var current = f.GetValue(target);
                if (current == null) f.SetValue(target, DefaultFor(f.FieldType, depth));
                else if (f.FieldType.IsClass && f.FieldType.IsSerializable && !(current is string) && !(current is IEnumerable)) FillDefaults(current, depth + 1);
            }
        }

        static void CopySerialized(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            if (source is Behaviour sb && target is Behaviour tb) tb.SetEnabledSilently(sb.enabled);
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map, depth));
        }

        static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return NeedsDefault(declared) ? DefaultFor(declared, depth) : null;
            if (value is Object uo)
                return map != null && map.TryGetValue(uo, out var mapped) ? mapped : value;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            // From this depth on, the clone shares the original's object instead of getting a
            // copy; Unity's copies never share a [Serializable] object with the original.
            if (depth >= MaxDepth) return value;
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), elementType, map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var source = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, source.Count);
                foreach (var item in source) copy.Add(CloneValue(item, elementType, map, depth + 1));
                return copy;
            }
            if (type.IsValueType) return value;
            if (!type.IsSerializable || IsCollection(type)) return value;
            // The copy is made of the value's own runtime type, so a subclass keeps its fields;
            // Unity's serializer, without [SerializeReference], rebuilds the field's declared type
            // and drops the subclass's data.
            var clone = Create(type);
            CopySerialized(value, clone, map, depth + 1);
            return clone;
        }
    }
}

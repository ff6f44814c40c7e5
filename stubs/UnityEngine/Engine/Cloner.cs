// Stand-in for Unity's serialization rules and Instantiate: serialized fields are copied, references into the clone remapped.
#pragma warning disable SYSLIB0050 // Unity's [Serializable] / [NonSerialized] rules are read from the type and field flags
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// Fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] found;
            if (_fields.TryGetValue(type, out found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && CanSerialize(f.FieldType)));
            }
            found = list.ToArray();
            _fields[type] = found;
            return found;
        }

        private static bool CanSerialize(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerializeElement(t.GetElementType());
            if (IsList(t)) return CanSerializeElement(t.GetGenericArguments()[0]);
            return CanSerializeElement(t);
        }

        private static bool CanSerializeElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsArray && !IsList(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        /// What a scene's data gives the serialized fields the scene leaves unset: "" strings, empty arrays and lists, new serializable objects.
        internal static void FillUnset(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t == typeof(string) || t.IsArray || IsList(t))
                {
                    if (value == null) f.SetValue(target, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
                }
                else if (!t.IsPrimitive && !t.IsEnum && !typeof(Object).IsAssignableFrom(t))
                {
                    value = value ?? Activator.CreateInstance(t, true);
                    FillUnset(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static GameObject Clone(GameObject source, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.transform.SetParent(parent, false);
            return root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.SetActiveQuietly(source.activeSelf);
            map[source.transform] = copy.transform;
            foreach (Component c in source.Components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.Children) CopyTree(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone, where Unity's Instantiate gives no nulls back
            // for strings, arrays, lists or plain serializable classes, which come back empty or
            // as new instances.
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is UnityEventBase e)
            {
                var copy = (UnityEventBase)Activator.CreateInstance(t, true);
                // Every listener the event holds is copied, and those aimed at objects inside the
                // clone are rebound to their copies; Unity's Instantiate keeps only persistent
                // listeners, not ones added at run time with AddListener.
                copy.Listeners = e.Listeners.Select(d => d.Target is Object target && map.TryGetValue(target, out Object to)
                    ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d).ToList();
                return copy;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CloneValue(item, map, depth));
                return copy;
            }
            if (depth >= 10) return null;
            object clone = Activator.CreateInstance(t, true);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}

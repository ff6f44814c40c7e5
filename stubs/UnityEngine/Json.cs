// Stand-in for Unity's JsonUtility, through Newtonsoft.Json: fields Unity serializes only (public or [SerializeField]), no properties;
// strings and arrays the JSON lacks read as empty, not null; FromJsonOverwrite sets only what the JSON has.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                JsonSerializer.Create(Settings).Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        private static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object result;
            try
            {
                result = JsonConvert.DeserializeObject(json, type, Settings) ?? Activator.CreateInstance(type, true);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            FillEmpty(result, 0);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            return Cloner.SerializedFields(type).Where(f => !IsEngineReference(f.FieldType)).ToArray();
        }

        private static bool IsEngineReference(Type t)
        {
            // Fields of engine-object or event types are dropped from the JSON in both directions
            // here. Unity's JsonUtility writes an engine-object reference as its instance ID.
            Type element = t.IsArray ? t.GetElementType() : Cloner.IsList(t) ? t.GetGenericArguments()[0] : t;
            return typeof(Object).IsAssignableFrom(element) || typeof(UnityEventBase).IsAssignableFrom(element);
        }

        private static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        /// Gives every string, array, list and nested object the JSON left out an empty value, as Unity does.
        private static void FillEmpty(object obj, int depth)
        {
            if (depth > 10) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (t.IsPrimitive || t.IsEnum) continue;
                if (t == typeof(string))
                {
                    if (value == null) f.SetValue(obj, "");
                    continue;
                }
                if (t.IsArray || Cloner.IsList(t))
                {
                    Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    if (value == null) f.SetValue(obj, value = t.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(t));
                    var items = (IList)value;
                    if (element.IsPrimitive || element.IsEnum) continue;
                    for (int i = 0; i < items.Count; i++) items[i] = Filled(items[i], element, depth);
                    continue;
                }
                f.SetValue(obj, Filled(value, t, depth));
            }
        }

        private static object Filled(object value, Type type, int depth)
        {
            if (type == typeof(string)) return value ?? "";
            if (IsPlain(type)) return value;
            if (value == null) value = Activator.CreateInstance(type, true);
            FillEmpty(value, depth + 1);
            return value;
        }

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                Type t = property.PropertyType;
                if (t == typeof(string) || t.IsArray || Cloner.IsList(t)) property.ValueProvider = new EmptyNotNull(property.ValueProvider, t);
                return property;
            }
        }

        /// Writes a null string, array or list as "" or [] (Unity never writes null).
        private sealed class EmptyNotNull : IValueProvider
        {
            private readonly IValueProvider _inner;
            private readonly Type _type;

            public EmptyNotNull(IValueProvider inner, Type type)
            {
                _inner = inner;
                _type = type;
            }

            public object GetValue(object target)
            {
                object value = _inner.GetValue(target);
                if (value != null) return value;
                if (_type == typeof(string)) return "";
                return _type.IsArray ? Array.CreateInstance(_type.GetElementType(), 0) : Activator.CreateInstance(_type);
            }

            public void SetValue(object target, object value)
            {
                _inner.SetValue(target, value);
            }
        }
    }
}

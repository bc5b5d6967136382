// Stand-in for UnityEngine.JsonUtility (Unity engine) on Newtonsoft.Json, with Unity's rules:
// public fields and [SerializeField] fields only, no properties, missing keys keep their values,
// and nothing written as null: a null array or list as [], a null serializable class as an object
// of its defaults (to Unity's depth limit of 10).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                // Fields typed as a UnityEngine.Object are left out below, where Unity's
                // JsonUtility writes such a field as its instance ID.
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.Name.Contains("<") && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                var type = p.PropertyType;
                if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
                    p.ValueProvider = new NotNullValueProvider(p.ValueProvider, type);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        /// <summary>Reads a field as Unity writes it: null becomes an empty array or list, or an object of the class's defaults.</summary>
        private class NotNullValueProvider : IValueProvider
        {
            /// <summary>How deep in objects of defaults each one made here stands.</summary>
            private static readonly ConditionalWeakTable<object, object> Depths = new ConditionalWeakTable<object, object>();
            private readonly IValueProvider _inner;
            private readonly Type _type;

            public NotNullValueProvider(IValueProvider inner, Type type) { _inner = inner; _type = type; }

            public void SetValue(object target, object value) => _inner.SetValue(target, value);

            public object GetValue(object target)
            {
                var value = _inner.GetValue(target);
                int depth = Depths.TryGetValue(target, out var d) ? (int)d + 1 : 1;
                if (value != null || depth > 10) return value;
                value = _type.IsArray ? Array.CreateInstance(_type.GetElementType(), 0)
                    : _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(_type, true)
                    : RuntimeHelpers.GetUninitializedObject(_type);
                Depths.Add(value, depth);
                return value;
            }
        }

        /// <summary>
        /// Every serialization error is marked handled, so input that cannot be read is skipped
        /// rather than thrown, where Unity's JsonUtility throws an ArgumentException on JSON it
        /// cannot parse.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (s, e) => e.ErrorContext.Handled = true,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// No check is made on the type here, where Unity throws an ArgumentException for types
        /// derived from UnityEngine.Object, such as MonoBehaviour or ScriptableObject, which it
        /// fills only through FromJsonOverwrite.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (!json.TrimStart().StartsWith("{")) throw new ArgumentException("JSON must represent an object type.");
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        }
    }
}

// Stand-in for Unity's UnityEngine.JsonUtility and its serialization rules (no engine here): Newtonsoft.Json over the fields Unity would serialize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Public and [SerializeField] fields, no properties. A UnityEngine.Object field is read from a
    /// resource path string (Resources.Load) and written as null.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// Any type goes straight to Newtonsoft.Json in this stub, while Unity's FromJson throws
        /// for MonoBehaviour and ScriptableObject types and leaves those to FromJsonOverwrite.
        /// </summary>
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, s_Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);

        sealed class FieldResolver : DefaultContractResolver
        {
            static readonly ObjectPath s_Path = new ObjectPath();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Serialization.Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var type = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(type))
                    p.Converter = s_Path;
                else if (typeof(Object).IsAssignableFrom(Serialization.ElementType(type)))
                    p.ItemConverter = s_Path;
                return p;
            }
        }

        sealed class ObjectPath : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            /// <summary>
            /// Every object reference is written as null in this stub, while Unity's JsonUtility
            /// writes a reference as an object holding its instance ID.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType != JsonToken.String)
                {
                    reader.Skip();
                    return null;
                }
                var path = (string)reader.Value;
                if (string.IsNullOrEmpty(path))
                    return null;
                var o = Resources.LoadAs(path, objectType);
                if (o == null)
                    Debug.LogWarning("JsonUtility: no " + objectType.Name + " at resource path '" + path + "'");
                return o;
            }
        }
    }

    /// <summary>Unity's serialization rules, shared by JsonUtility and Object.Instantiate.</summary>
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Serialized fields, base class first: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields))
                return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var own = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && IsSerializable(f.FieldType, true) && !list.Any(g => g.Name == f.Name)).ToArray();
                list.InsertRange(0, own);
            }
            return s_Fields[type] = list.ToArray();
        }

        internal static Type ElementType(Type type) => type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            var element = ElementType(t);
            if (element != null)
                return allowCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(element, false);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || (t.Namespace ?? "").StartsWith("System"))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Copies serialized fields; references to objects in the map are replaced by their copies.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the copy, while Unity's serializer gives a null field of
            // a serializable class or list a new empty instance.
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || (type.IsValueType && type.Namespace == "UnityEngine"))
                return value;
            if (map.TryGetValue(value, out var done))
                return done;
            if (value is Array array)
            {
                var a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    a.SetValue(CloneValue(array.GetValue(i), map), i);
                return a;
            }
            if (value is IList list)
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    l.Add(CloneValue(item, map));
                return l;
            }
            var instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            // Shared plain objects map to one shared copy here, and a cycle ends at the copy
            // already made. Unity's serializer copies plain serializable classes by value, so each
            // place a shared object appears gets its own copy.
            if (!type.IsValueType)
                map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }
}

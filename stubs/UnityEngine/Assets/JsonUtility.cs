// Stand-in for UnityEngine.JsonUtility (not the real engine): Unity's field rules on top of Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        /// <summary>Fields named in the JSON are overwritten; others, and every UnityEngine.Object reference, stay.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        /// <summary>Unity's serializer rules: public or [SerializeField] instance fields (not NonSerialized, readonly or
        /// const) of serializable types ([Serializable] classes and structs, Unity's structs, List&lt;T&gt; and T[]);
        /// no properties, no dictionaries. UnityEngine.Object references are left out.</summary>
        sealed class UnityFieldResolver : DefaultContractResolver
        {
            static readonly Assembly s_Unity = typeof(Object).Assembly;

            protected override JsonContract CreateContract(Type t)
            {
                // A bare array, list or primitive is written and read as such here. Unity's
                // JsonUtility handles only objects at the top level.
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t) ? base.CreateContract(t) : CreateObjectContract(t);
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms)
            {
                var levels = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    if (!(t.Assembly == s_Unity && typeof(Object).IsAssignableFrom(t))) levels.Insert(0, t);
                var props = new List<JsonProperty>();
                foreach (var t in levels)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType)) continue;
                        var p = CreateProperty(f, ms);
                        p.Readable = p.Writable = true;
                        p.Ignored = false;
                        if (f.FieldType.IsArray || IsList(f.FieldType)) p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                        props.Add(p);
                    }
                return props;
            }

            static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

            static bool Serializable(Type t)
            {
                // Object references are skipped both ways here, while Unity's JsonUtility writes
                // them as instance IDs.
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                var e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
                if (e != null) return !e.IsArray && !IsList(e) && Serializable(e);
                if (t.IsValueType && t.Assembly == s_Unity) return true;
                return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly;
            }
        }
    }
}

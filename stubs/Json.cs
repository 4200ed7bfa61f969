// Stand-in for the engine's JsonUtility: hands the work to Newtonsoft.Json with the engine's field rules.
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
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };
        static readonly JsonSerializerSettings readSettings = new JsonSerializerSettings
        {
            ContractResolver = settings.ContractResolver,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object obj = FieldResolver.Create(type);
            JsonConvert.PopulateObject(json, obj, readSettings);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, readSettings);
        }

        // Public and [SerializeField] instance fields of serializable types; no properties.
        class FieldResolver : DefaultContractResolver
        {
            public static object Create(Type type) =>
                type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                {
                    var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
                                    && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType));
                    members.InsertRange(0, fields);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Create(objectType);
                c.DefaultCreatorNonPublic = false;
                return c;
            }

            static bool IsEngineBase(Type t) =>
                t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);

            static bool Serializable(Type t, bool inCollection = false)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (t.IsArray) return !inCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return !inCollection && Serializable(t.GetGenericArguments()[0], true);
                // Fields that reference engine objects are left out here, whereas JsonUtility
                // writes such references as instance IDs.
                if (typeof(Object).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)
                    || t.Namespace?.StartsWith("System") == true) return false;
                return t.IsDefined(typeof(SerializableAttribute), false);
            }
        }
    }
}

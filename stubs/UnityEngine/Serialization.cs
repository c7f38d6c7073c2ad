// Stand-in for Unity's serialization and resource loading (JsonUtility, Resources, TextAsset,
// SerializeField). It follows Unity's rules, with Newtonsoft.Json doing the work: public fields
// not [NonSerialized] and non-public fields with [SerializeField], of the class and its bases,
// and no properties. Resources are plain files under Resources.rootPath: a ScriptableObject is
// JSON in "<path>.asset", a text asset "<path>.json", a prefab the file "<path>.prefab".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            // Lists and dictionaries read from JSON replace the ones a constructor made.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new StringEnumConverter() }
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            FillSerializableFields(objectToOverwrite);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// Unity never leaves a field of a plain [Serializable] class null: it makes one.
        /// </summary>
        internal static void FillSerializableFields(object obj)
        {
            foreach (var field in SerializedFields(obj.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(obj) == null && type.IsClass && !type.IsGenericType && type != typeof(string) &&
                    type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var value = Activator.CreateInstance(type);
                    field.SetValue(obj, value);
                    FillSerializableFields(value);
                }
            }
        }

        private class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }

            // Like Unity, a class without a parameterless constructor is made without one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Where resources are read from; the host may point it elsewhere.
        /// </summary>
        public static string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        private static Object Load(string path, Type type)
        {
            var file = Path.Combine(rootPath, path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file + ".asset"))
                {
                    return null;
                }
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".asset"), asset);
                return asset;
            }
            if (type == typeof(TextAsset))
            {
                return File.Exists(file + ".json") ? new TextAsset { text = File.ReadAllText(file + ".json"), name = Path.GetFileName(path) } : null;
            }
            return File.Exists(file + ".prefab") ? new GameObject(Path.GetFileName(path), false) : null;
        }
    }
}

// Stand-in for Easy Save 2 (ES2): keeps each saved value as a JSON file named by its key under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public static class ES2
{
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new FieldResolver(),
        DateParseHandling = DateParseHandling.None,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    static string PathOf(string identifier)
    {
        return Path.Combine(UnityEngine.Application.persistentDataPath, identifier);
    }

    public static bool Exists(string identifier)
    {
        return File.Exists(PathOf(identifier));
    }

    public static void Save<T>(T value, string identifier)
    {
        Write(value, identifier);
    }

    public static void Save<T>(T[] value, string identifier)
    {
        Write(value, identifier);
    }

    public static T Load<T>(string identifier)
    {
        return Read<T>(identifier);
    }

    public static T[] LoadArray<T>(string identifier)
    {
        return Read<T[]>(identifier);
    }

    public static T[,] Load2DArray<T>(string identifier)
    {
        return Read<T[,]>(identifier);
    }

    public static T[,,] Load3DArray<T>(string identifier)
    {
        return Read<T[,,]>(identifier);
    }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier)
    {
        return Read<Dictionary<TKey, TValue>>(identifier);
    }

    public static byte[] LoadRaw(string identifier)
    {
        return File.ReadAllBytes(PathOf(identifier));
    }

    public static void SaveRaw(byte[] bytes, string identifier)
    {
        string path = PathOf(identifier);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    static void Write(object value, string identifier)
    {
        string path = PathOf(identifier);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(value, settings));
    }

    static T Read<T>(string identifier)
    {
        string path = PathOf(identifier);
        if (!File.Exists(path))
            throw new FileNotFoundException("ES2: nothing saved as '" + identifier + "'", path);
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path), settings);
    }

    // Saves a class by its fields (auto-properties through their backing fields), so no getter
    // or setter of the game's classes runs; fields holding queries (interfaces, delegates) are skipped.
    sealed class FieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.FieldType.IsInterface && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    members.Add(f);
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = true;
            p.Writable = true;
            if (member.Name.StartsWith("<"))
                p.PropertyName = member.Name.Substring(1, member.Name.IndexOf('>') - 1);
            return p;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract c = base.CreateObjectContract(objectType);
            c.DefaultCreator = () => Create(objectType);
            return c;
        }

        // A constructor that reads tables not loaded yet gives way to a blank object that the
        // saved fields then fill.
        static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}

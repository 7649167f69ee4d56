// Stand-in for Unity's PlayerPrefs: keys kept in a JSON file under Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Read back on first use, and again when the save folder changes.
        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = FilePath;
                if (prefs == null || loadedFrom != path)
                {
                    prefs = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                    loadedFrom = path;
                }
                return prefs;
            }
        }

        internal static void Forget()
        {
            prefs = null;
        }

        // Ints come back from JSON as long, floats as double: a key keeps the type it was set with.
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }
}

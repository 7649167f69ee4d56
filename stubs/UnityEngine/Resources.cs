// Stand-in for Unity's Resources: text assets come from the output's Resources folder; art and prefabs come back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!cache.TryGetValue((path, typeof(T)), out Object asset))
            {
                asset = typeof(T) == typeof(TextAsset) ? LoadText(path) : Placeholder(typeof(T), path);
                cache[(path, typeof(T))] = asset;
            }
            return asset as T;
        }

        static TextAsset LoadText(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }).OrderBy(f => f).FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
        }

        // A blank asset of the asked type named after the path; a prefab is a GameObject outside any scene
        // (for a component type, a prefab holding that component).
        internal static Object Placeholder(Type type, string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name, true);
                return type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type == typeof(Object) || type == typeof(Texture) ? typeof(Texture2D) : type, true);
            asset.name = name;
            return asset;
        }
    }
}

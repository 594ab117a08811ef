// Stand-in for Unity: Resources.Load over the JSON data in Resources/ (prefabs, ScriptableObject assets, text);
// missing art and sounds are blank placeholders named by their path. Loaded prefabs are templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Assets come from JSON and text files under root, tried as path.json, path.txt and then the
    /// bare path, and each result is cached by path until ClearCache.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The folder holding the data; by default Resources/ next to the built assemblies.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (type == typeof(TextAsset)) return LoadText(path);
            Object asset = LoadAsset(path);
            if (asset == null)
            {
                // A missing Sprite or AudioClip gives a blank placeholder named by its path here,
                // where Unity's Resources.Load gives null.
                if (type == typeof(Sprite) || type == typeof(AudioClip)) return Placeholder(path, type);
                return null;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static string FindFile(string path)
        {
            foreach (string candidate in new[] { path + ".json", path + ".txt", path })
            {
                string full = Path.Combine(root, candidate);
                if (File.Exists(full)) return full;
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (!cache.TryGetValue(key, out Object placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = path;
                cache[key] = placeholder;
            }
            return placeholder;
        }

        static Object LoadText(string path)
        {
            string key = "text:" + path;
            if (cache.TryGetValue(key, out Object cached)) return cached;
            string file = FindFile(path);
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            cache[key] = asset;
            return asset;
        }

        static Object LoadAsset(string path)
        {
            if (cache.TryGetValue(path, out Object cached)) return cached;
            string file = FindFile(path);
            if (file == null || !file.EndsWith(".json")) return null;
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            JsonElement element = doc.RootElement.Clone();
            return Serializer.LoadAsset(path, element, asset => cache[path] = asset);
        }
    }
}

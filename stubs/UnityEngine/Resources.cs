// Stand-in for Unity's Resources, TextAsset and PlayerPrefs (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes, string name)
        {
            _bytes = bytes;
            this.name = name;
        }

        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // Registered assets first; else a file under EngineHost.ResourcesPath whose path without its last
        // extension is the path asked for, as a TextAsset.
        public static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (Assets.TryGetValue(path, out var asset)) return asset ? asset : null;
            var root = EngineHost.ResourcesPath;
            if (!Directory.Exists(root)) return null;
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                var rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                int dot = rel.LastIndexOf('.');
                if (dot > rel.LastIndexOf('/') && string.Equals(rel.Substring(0, dot), path, StringComparison.OrdinalIgnoreCase))
                {
                    // Any matching file becomes a TextAsset of its raw bytes, whatever its
                    // extension. Unity gives the asset's own type instead, such as a Texture2D for
                    // an image.
                    return new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                }
            }
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, but Unity frees assets that nothing references.
            return new AsyncOperation();
        }
    }

    // Kept in memory across EngineHost.Restart; cleared by EngineHost.Reset.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Does nothing here, but Unity writes the prefs to persistent storage.
        /// </summary>
        public static void Save() { }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }
}

// Part of the plain stand-in for the Unity engine (not the engine itself): assets from Engine.resourcesPath and host prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] TextExt = { ".txt", ".bytes", ".json", ".xml", ".csv" };
        static readonly string[] AudioExt = { ".wav", ".ogg" };

        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, string> index;
        static string indexedPath;

        internal static void Clear()
        {
            cache.Clear();
            index = null;
            indexedPath = null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A prefab the host made (for GameObject or Object), else a file: image as Sprite or Texture2D,
        // text as TextAsset, wav/ogg as AudioClip. Nothing found gives null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            GameObject prefab;
            if (type.IsAssignableFrom(typeof(GameObject)) && Engine.prefabs.TryGetValue(path, out prefab) && prefab != null) return prefab;

            bool anyType = type == typeof(Object);
            string file;
            if ((anyType || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)) && (file = Resolve(path, ImageExt)) != null)
            {
                Texture2D tex = (Texture2D)Cached(file + "|tex", () =>
                {
                    Texture2D t = new Texture2D(0, 0);
                    t.LoadImage(File.ReadAllBytes(file));
                    t.name = Path.GetFileNameWithoutExtension(file);
                    return t;
                });
                if (type != typeof(Sprite)) return tex;
                // A sprite made from a file gets 1 pixel per unit and a centred pivot, so a 64 by
                // 64 pixel image is 64 units across; Unity's default sprite import setting is 100
                // pixels per unit.
                return Cached(file + "|sprite", () => Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 1f));
            }
            if ((anyType || type == typeof(TextAsset)) && (file = Resolve(path, TextExt)) != null)
            {
                return Cached(file, () =>
                {
                    TextAsset t = new TextAsset(File.ReadAllText(file));
                    t.name = Path.GetFileNameWithoutExtension(file);
                    return t;
                });
            }
            if ((anyType || type == typeof(AudioClip)) && (file = Resolve(path, AudioExt)) != null)
                return Cached(file, () => AudioClip.FromFile(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (!cache.TryGetValue(key, out o) || o == null) cache[key] = o = make();
            return o;
        }

        // The file for a path without extension: exact case first, then ignoring case.
        static string Resolve(string path, string[] exts)
        {
            // Only files under this one folder and its subfolders are found, read from disk as
            // they are; Unity loads imported assets from every Resources folder in the project.
            string root = Engine.resourcesPath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return null;
            foreach (string ext in exts)
            {
                string f = Path.Combine(root, path + ext);
                if (File.Exists(f)) return f;
            }
            if (index == null || indexedPath != root)
            {
                index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                indexedPath = root;
                foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string key = Path.GetRelativePath(root, f).Replace('\\', '/');
                    if (!index.ContainsKey(key)) index[key] = f;
                }
            }
            foreach (string ext in exts)
            {
                string f;
                if (index.TryGetValue(path + ext, out f)) return f;
            }
            return null;
        }
    }
}

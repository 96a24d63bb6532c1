// Stand-in for the Unity engine: Resources (files under Engine.ResourcesRoot; text files as TextAsset, art-only assets as blank placeholders, prefabs from registered factories).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt", ".md" };
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp" };
        static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg" };
        static readonly Dictionary<string, Func<GameObject>> s_Prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        // For the host and the tests: Load(path) of a GameObject builds it once with this factory (as an asset, not a live object).
        public static void RegisterPrefab(string path, Func<GameObject> factory)
        {
            lock (s_Cache)
            {
                s_Prefabs[Norm(path)] = factory;
                foreach (var key in s_Cache.Keys.Where(k => k.Item1 == Norm(path)).ToList()) s_Cache.Remove(key);
            }
        }

        internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); }
        static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        static string FindFile(string path)
        {
            string rel = (path ?? "").Replace('\\', '/').Trim('/');
            string dir = Engine.ResourcesRoot;
            string[] parts = rel.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string last = parts[parts.Length - 1];
            return Directory.EnumerateFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
                && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase));
        }

        static Object FromFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            Object o = s_ImageExt.Contains(ext) ? (Object)Engine.CreateBlank(typeof(Texture2D))
                : s_AudioExt.Contains(ext) ? (Object)Engine.CreateBlank(typeof(AudioClip))
                : new TextAsset(name, File.ReadAllBytes(file));
            o.m_Name = name;
            return o;
        }

        static Object Blank(string path, Type type)
        {
            string name = Path.GetFileName((path ?? "").Replace('\\', '/').TrimEnd('/'));
            Engine.s_AssetScope++;
            try
            {
                if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    GameObject go = s_Prefabs.TryGetValue(Norm(path), out Func<GameObject> factory) ? factory() : new GameObject(name);
                    if (type == typeof(Object) || type == typeof(GameObject)) return go;
                    return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
                }
                if (type == typeof(TextAsset) || type.IsAbstract) return null;
                Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Engine.CreateBlank(type);
                o.name = name;
                return o;
            }
            finally { Engine.s_AssetScope--; }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (Norm(path), systemTypeInstance);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
                Object result = null;
                string file = s_Prefabs.ContainsKey(Norm(path)) ? null : FindFile(path);
                if (file != null)
                {
                    result = FromFile(file);
                    if (!systemTypeInstance.IsInstanceOfType(result)) result = null;
                }
                // Unity returns null for a missing path or a mismatched type. Here Blank builds a
                // placeholder instead for most types, while a TextAsset request still gives null.
                if (result == null && (file == null || systemTypeInstance != typeof(TextAsset))) result = Blank(path, systemTypeInstance);
                if (result != null) s_Cache[key] = result;
                return result;
            }
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is complete before it is returned, with isDone true and asset set.
            // Unity's request loads in the background and completes on a later frame.
            var request = new ResourceRequest { m_Asset = Load(path, type) };
            request.Complete();
            return request;
        }

        /// <summary>
        /// This always returns null here. Unity's version loaded an asset by project path in the
        /// editor.
        /// </summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object { return null; }
        /// <summary>
        /// This completes at once and frees nothing. Unity's version unloads assets that are no
        /// longer referenced and finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

// Stand-in for the Unity engine: AssetBundle. Plain: a bundle's format is not read; its main asset is its bytes as a
// TextAsset (none when it has no bytes: an art-only asset, which the caller then takes from Resources), and it holds no named assets (a test or the host may Add some); loads of absent names give null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { name = ""; }

        public Object mainAsset { get; set; }

        public void Add(string assetName, Object asset) { m_Assets[assetName] = asset; }

        static AssetBundle Open(string name)
        {
            AssetBundle b = new AssetBundle { name = name ?? "" };
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        static AssetBundle Open(string name, byte[] binary)
        {
            AssetBundle b = Open(name);
            if (binary.Length > 0) b.mainAsset = new TextAsset(name, binary);
            return b;
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary != null ? Open("", binary) : null; }
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(CreateFromMemoryImmediate(binary)); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return CreateFromMemoryImmediate(binary); }
        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? Open(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)) : null; }
        public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(CreateFromFile(path)); }

        static string Key(string path) { return Path.GetFileNameWithoutExtension(path ?? ""); }

        Object Find(string name, Type type)
        {
            Object o;
            if (!m_Assets.TryGetValue(name ?? "", out o) && !m_Assets.TryGetValue(Key(name), out o)) return null;
            return o != null && (type == null || type.IsInstanceOfType(o)) ? o : null;
        }

        public bool Contains(string name) { return Find(name, null) != null; }
        public Object Load(string name) { return Find(name, null); }
        public Object Load(string name, Type type) { return Find(name, type); }
        public T Load<T>(string name) where T : Object { return Find(name, typeof(T)) as T; }
        public Object LoadAsset(string name) { return Find(name, null); }
        public Object LoadAsset(string name, Type type) { return Find(name, type); }
        public T LoadAsset<T>(string name) where T : Object { return Find(name, typeof(T)) as T; }
        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Find(name, type)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(Find(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(Find(name, typeof(T))); }

        public Object[] LoadAll() { return LoadAll(null); }
        public Object[] LoadAll(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (Object o in m_Assets.Values) if (o != null && (type == null || type.IsInstanceOfType(o))) r.Add(o);
            return r.ToArray();
        }
        public Object[] LoadAllAssets() { return LoadAll(null); }
        public Object[] LoadAllAssets(Type type) { return LoadAll(type); }
        public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }
        public string[] AllAssetNames() { return GetAllAssetNames(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Assets.Values) if (o != null) DestroyImmediate(o);
                if (mainAsset != null) DestroyImmediate(mainAsset);
            }
            m_Assets.Clear();
            lock (s_Loaded) s_Loaded.Remove(this);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            AssetBundle[] all;
            lock (s_Loaded) all = s_Loaded.ToArray();
            foreach (AssetBundle b in all) b.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; Complete(); }
        public Object asset { get; }
        public Object[] allAssets { get { return asset != null ? new[] { asset } : new Object[0]; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Complete(); }
        public AssetBundle assetBundle { get; }
    }
}

// Stand-in for the Unity engine: AssetBundle. Plain: a bundle's format is not read; its main asset is its bytes as a
// TextAsset (none when it has no bytes: an art-only asset, which the caller then takes from Resources), or the asset that a
// registered reader builds from them (a plugin's prefab in its stand-in form), and it holds no named assets (a test or the host may Add some); loads of absent names give null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        static readonly List<Func<byte[], Object>> s_Readers = new List<Func<byte[], Object>>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { name = ""; }

        public Object mainAsset { get; set; }

        static AssetBundle Open(string name)
        {
            AssetBundle b = new AssetBundle { name = name ?? "" };
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        static AssetBundle Open(string name, byte[] binary)
        {
            AssetBundle b = Open(name);
            if (binary.Length > 0) b.mainAsset = Read(binary) ?? new TextAsset(name, binary);
            return b;
        }

        // For the host: a reader that builds a bundle's main asset (as an asset, not a live object) from bytes of its own
        // form, and gives null for any other bytes.
        public static void RegisterReader(Func<byte[], Object> reader)
        {
            lock (s_Readers) if (!s_Readers.Contains(reader)) s_Readers.Add(reader);
        }

        static Object Read(byte[] binary)
        {
            Engine.s_AssetScope++;
            try
            {
                lock (s_Readers)
                    foreach (Func<byte[], Object> reader in s_Readers)
                    {
                        Object asset = reader(binary);
                        if (asset != null) return asset;
                    }
                return null;
            }
            finally { Engine.s_AssetScope--; }
        }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return binary != null ? Open("", binary) : null; }

        static string Key(string path) { return Path.GetFileNameWithoutExtension(path ?? ""); }

        Object Find(string name, Type type)
        {
            Object o;
            if (!m_Assets.TryGetValue(name ?? "", out o) && !m_Assets.TryGetValue(Key(name), out o)) return null;
            return o != null && (type == null || type.IsInstanceOfType(o)) ? o : null;
        }
        public Object Load(string name) { return Find(name, null); }
        public Object Load(string name, Type type) { return Find(name, type); }
        public T Load<T>(string name) where T : Object { return Find(name, typeof(T)) as T; }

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
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; Complete(); }
        public Object asset { get; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Complete(); }
        public AssetBundle assetBundle { get; }
    }
}

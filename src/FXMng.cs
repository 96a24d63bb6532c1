using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires effect packs (csFxPack prefabs, by path or by _TABLE_FX index) and keeps the collected
/// ones in pools by path for reuse. Deferred requests are fired on the next frame unless their
/// owner cancels them first.
/// </summary>
public class FXMng : SingletonBase<FXMng>
{
    public static int m_PackCount;
    public static int m_MeshCount;
    public static int m_ChainCount;
    public static int m_ShurikenCount;

    class Deferred
    {
        public uint fx_index;
        public object owner;
        public Transform delegator, receiver;
        public Vector3 position, rotation;
        public float scale, duration, speed;
        public bool childAdd;
        public Action<csFxPack> listener;
    }

    Dictionary<string, List<csFxPack>> m_Pools = new Dictionary<string, List<csFxPack>>();
    Dictionary<string, csFxPack> m_Singletons = new Dictionary<string, csFxPack>();
    List<Deferred> m_Deferred = new List<Deferred>();
    Transform m_PoolRoot;

    /// <summary>
    /// Load level from the live effect counts: 1 busy, 2 heavy, 3 overloaded.
    /// </summary>
    public static int WarningLevel
    {
        get
        {
            int units = m_MeshCount + m_ChainCount + m_ShurikenCount;
            if (m_PackCount >= 80 || units >= 300) return 3;
            if (m_PackCount >= 50 || units >= 200) return 2;
            if (m_PackCount >= 30 || units >= 100) return 1;
            return 0;
        }
    }

    public static bool IsWarning(int level)
    {
        return WarningLevel >= level;
    }

    /// <summary>
    /// Whether pack is an instance of the table effect fx_index.
    /// </summary>
    public static bool IsSamePack(uint fx_index, csFxPack pack)
    {
        if (pack == null)
            return false;
        _TABLE_FX row = TableManager.Inst.m_TABLE_FX.Find(fx_index);
        return row != null && string.Equals(row.path, pack.path, StringComparison.OrdinalIgnoreCase);
    }

    void Awake()
    {
        m_PoolRoot = new GameObject("FXPool").transform;
        m_PoolRoot.parent = transform;
    }

    void Update()
    {
        if (m_Deferred.Count == 0)
            return;

        Deferred[] requests = m_Deferred.ToArray();
        m_Deferred.Clear();
        foreach (Deferred request in requests)
        {
            csFxPack pack = FirePack(request.fx_index, request.delegator, request.receiver, request.position, request.rotation,
                                     request.scale, request.duration, request.speed, request.childAdd);
            if (request.listener != null)
                request.listener(pack);
        }
    }

    csFxPack Take(string path)
    {
        List<csFxPack> pool;
        if (m_Pools.TryGetValue(path, out pool))
        {
            while (pool.Count > 0)
            {
                csFxPack pooled = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                if (pooled != null)
                    return pooled;
            }
        }

        GameObject prefab = SingletonBase<ResourceManager>.Inst.Load<GameObject>(path + ".prefab");
        if (prefab == null)
            return null;

        GameObject go = (GameObject)Instantiate(prefab);
        go.name = prefab.name;
        csFxPack pack = go.GetComponent<csFxPack>();
        if (pack == null)
        {
            // A prefab without the component plays as a pack with no units.
            pack = go.AddComponent<csFxPack>();
            pack.FXLIST = new csFxUnit[0];
        }
        pack.path = path;
        return pack;
    }

    public csFxPack FirePack(string path, Vector3 position)
    {
        return FirePack(path, null, null, position, Vector3.zero);
    }

    public csFxPack FirePack(string path, Vector3 position, Vector3 rotation, float scale)
    {
        return FirePack(path, null, null, position, rotation, scale);
    }

    /// <summary>
    /// With childAdd the pack follows delegator (position and rotation are local to it); otherwise
    /// it is placed at delegator's position plus position. A negative duration keeps the pack's
    /// own, 0 keeps it until collected. delegator and receiver are the ends of a chain effect.
    /// </summary>
    public csFxPack FirePack(string path, Transform delegator, Transform receiver, Vector3 position, Vector3 rotation,
                             float scale = 1f, float duration = -1f, float speed = 1f, bool childAdd = false)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        csFxPack pack = Take(path);
        if (pack == null)
            return null;

        Transform trans = pack.transform;
        if (childAdd && delegator != null)
        {
            trans.parent = delegator;
            trans.localPosition = position;
            trans.localEulerAngles = rotation;
            pack.gameObject.layer = delegator.gameObject.layer;
        }
        else
        {
            trans.parent = null;
            trans.position = delegator != null ? delegator.position + position : position;
            trans.eulerAngles = rotation;
        }

        pack.TrChainStart = delegator;
        pack.TrChainEnd = receiver;
        pack.InitialDuration();
        if (duration >= 0f)
            pack.FxDuration = duration;
        pack.time_last_use = Time.time;

        if (pack.gameObject.activeSelf)
            pack.PLAY();
        else
            pack.gameObject.SetActive(true);
        pack.SCALE(scale);
        pack.CHANGE_PlaybackSpeed(speed);
        return pack;
    }

    /// <summary>
    /// Fires the table effect: its offset and scale are applied and its sound is played.
    /// </summary>
    public csFxPack FirePack(uint fx_index, Transform delegator, Transform receiver, Vector3 position, Vector3 rotation,
                             float scale, float duration, float speed, bool childAdd)
    {
        _TABLE_FX row = TableManager.Inst.m_TABLE_FX.Find(fx_index);
        if (row == null)
            return null;

        if (row.vPos != null)
            position += new Vector3(row.vPos.x, row.vPos.y, row.vPos.z);
        if (row.fScale > 0f)
            scale *= row.fScale;

        csFxPack pack = FirePack(row.path, delegator, receiver, position, rotation, scale, duration, speed, childAdd);
        if (pack != null && row.dwSound_index != 0)
            SingletonBase<SoundMng>.Inst.PlayDynamic(row.dwSound_index, pack.transform.position, childAdd ? delegator : null);
        return pack;
    }

    public void FirePackDeferred(uint fx_index, object owner, Transform delegator, Transform receiver, Vector3 position, Vector3 rotation,
                                 float scale, float duration, float speed, bool childAdd, Action<csFxPack> listener)
    {
        Deferred request = new Deferred();
        request.fx_index = fx_index;
        request.owner = owner;
        request.delegator = delegator;
        request.receiver = receiver;
        request.position = position;
        request.rotation = rotation;
        request.scale = scale;
        request.duration = duration;
        request.speed = speed;
        request.childAdd = childAdd;
        request.listener = listener;
        m_Deferred.Add(request);
    }

    public void FirePackDeferredCancel(object owner)
    {
        m_Deferred.RemoveAll(request => request.owner == owner);
    }

    /// <summary>
    /// One instance per path, kept until FireStopSingleton; firing again moves and replays it.
    /// </summary>
    public csFxPack FireSingleton(string path, Vector3 position, float scale = 1f)
    {
        csFxPack pack;
        if (m_Singletons.TryGetValue(path, out pack) && pack != null && pack.gameObject.activeSelf)
        {
            pack.transform.position = position;
            pack.PLAY();
            pack.SCALE(scale);
            return pack;
        }

        pack = FirePack(path, null, null, position, Vector3.zero, scale, 0f);
        if (pack != null)
            m_Singletons[path] = pack;
        return pack;
    }

    public void FireStopSingleton(string path)
    {
        csFxPack pack;
        if (m_Singletons.TryGetValue(path, out pack))
        {
            m_Singletons.Remove(path);
            if (pack != null)
                pack.Collection();
        }
    }

    /// <summary>
    /// Takes a finished pack back: a reusable one waits inactive in its path's pool.
    /// </summary>
    public void FXPackCollection(csFxPack pack)
    {
        if (pack == null)
            return;

        if (!pack.REUSABLE || string.IsNullOrEmpty(pack.path))
        {
            Destroy(pack.gameObject);
            return;
        }

        pack.STOP();
        pack.time_last_use = Time.time;
        pack.gameObject.SetActive(false);
        pack.transform.parent = m_PoolRoot;

        List<csFxPack> pool;
        if (!m_Pools.TryGetValue(pack.path, out pool))
            m_Pools[pack.path] = pool = new List<csFxPack>();
        if (!pool.Contains(pack))
            pool.Add(pack);
    }

    public void FxPackCollectionDestroy(csFxPack pack)
    {
        List<csFxPack> pool;
        if (!string.IsNullOrEmpty(pack.path) && m_Pools.TryGetValue(pack.path, out pool))
            pool.Remove(pack);

        csFxPack singleton;
        if (!string.IsNullOrEmpty(pack.path) && m_Singletons.TryGetValue(pack.path, out singleton) && singleton == pack)
            m_Singletons.Remove(pack.path);
    }

    /// <summary>
    /// Destroys pooled packs unused for more than unused_seconds. Packs keep no owner, so
    /// ignore_player_id spares nothing here.
    /// </summary>
    public void SomeGarbageCollection(float unused_seconds, int ignore_player_id)
    {
        float now = Time.time;
        foreach (List<csFxPack> pool in m_Pools.Values)
        {
            for (int i = pool.Count - 1; i >= 0; i--)
            {
                csFxPack pack = pool[i];
                if (pack == null || now - pack.time_last_use > unused_seconds)
                {
                    pool.RemoveAt(i);
                    if (pack != null)
                        Destroy(pack.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Adds the preload effects' asset paths (with ext): all of them, or those of one creature.
    /// </summary>
    public void GetPreloadingList(List<string> list, string ext, int creature_id = 0)
    {
        foreach (_TABLE_FX_PRELOAD row in TableManager.Inst.m_TABLE_FX_PRELOAD.All())
        {
            if (creature_id != 0 && row.dwID != (uint)creature_id)
                continue;
            if (string.IsNullOrEmpty(row.path))
                continue;
            foreach (string path in row.path.Split(','))
            {
                string trimmed = path.Trim();
                if (trimmed.Length > 0 && !list.Contains(trimmed + ext))
                    list.Add(trimmed + ext);
            }
        }
    }
}

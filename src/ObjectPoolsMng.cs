using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Pools of the plain objects that combat makes and drops every frame.
/// </summary>
public class ObjectPoolsMng : SingletonBase<ObjectPoolsMng>
{
    public class Pool<T> where T : class, new()
    {
        readonly Stack<T> m_Objects = new Stack<T>();
        // A pooled class's OnReset runs as it is handed out and its OnDestroy as it comes back (ReactionInfo, its PARAM,
        // RESULT and BROADCAST_INFO take and return their pooled parts there).
        static readonly Action<T> s_Reset = Hook("OnReset");
        static readonly Action<T> s_Destroy = Hook("OnDestroy");

        static Action<T> Hook(string name)
        {
            MethodInfo m = typeof(T).GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            return m == null ? null : (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), m);
        }

        public T GetObject()
        {
            T item = null;
            lock (m_Objects)
            {
                if (m_Objects.Count > 0)
                    item = m_Objects.Pop();
            }
            if (item == null)
                item = new T();
            if (s_Reset != null)
                s_Reset(item);
            return item;
        }

        public void PutObject(T item)
        {
            if (item == null)
                return;
            lock (m_Objects)
            {
                if (m_Objects.Contains(item))
                    return;
            }
            if (s_Destroy != null)
                s_Destroy(item);
            lock (m_Objects)
                m_Objects.Push(item);
        }

        /// <summary>
        /// Returns the object and clears the caller's reference to it.
        /// </summary>
        public void PutObject(ref T item)
        {
            PutObject(item);
            item = null;
        }
    }

    public Pool<_TABLE_ABILITY_INFO> ability_info = new Pool<_TABLE_ABILITY_INFO>();
    public Pool<Aura> aura = new Pool<Aura>();
    public Pool<AuraInfo> aura_info = new Pool<AuraInfo>();
    public Pool<DamageInfo> damage_info = new Pool<DamageInfo>();
    public Pool<HitInfo> hit_info = new Pool<HitInfo>();
    public Pool<ObstacleAlphaForCamera.ObstacleInfo> obstacle_info = new Pool<ObstacleAlphaForCamera.ObstacleInfo>();
    public Pool<ReactionInfo> reaction_info = new Pool<ReactionInfo>();
    public Pool<ReactionInfo.PARAM> reaction_info_param = new Pool<ReactionInfo.PARAM>();
    public Pool<ReactionInfo.RESULT> reaction_info_result = new Pool<ReactionInfo.RESULT>();
    public Pool<ReactionInfo.BROADCAST_INFO> reaction_info_broadcast_info = new Pool<ReactionInfo.BROADCAST_INFO>();
    public Pool<VECTOR3> vector_3 = new Pool<VECTOR3>();
}

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Pools of the plain objects that combat makes and drops every frame.
/// </summary>
public class ObjectPoolsMng : SingletonBase<ObjectPoolsMng>
{
    public class Pool<T> : ObjectPool<T> where T : class, new()
    {
        // A pooled class's OnReset runs as it is handed out and its OnDestroy as it comes back (ReactionInfo, its PARAM,
        // RESULT and BROADCAST_INFO take and return their pooled parts there).
        public Pool() : base(Hook("OnReset"), Hook("OnDestroy"))
        {
        }

        static Action<T> Hook(string name)
        {
            MethodInfo m = typeof(T).GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            return m == null ? null : (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), m);
        }

        // An object already back in the pool is not taken twice.
        public new void PutObject(T item)
        {
            if (item != null && !Contains(item))
                base.PutObject(item);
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

/*
 * Singleton that owns the AttackBox pool, which creates "attack_box" GameObjects on demand and
 * keeps returned ones under an "AttackBoxs" child of this object.
 */
using UnityEngine;

public class GameObjectPoolsMng : SingletonBase<GameObjectPoolsMng>
{
    public GameObjectPools<AttackBox> attack_box = new GameObjectPools<AttackBox>();

    // Use this for initialization
    void Awake () {
        SingletonBase<GameObjectPoolsMng>.instance = this;

        attack_box.Init("AttackBoxs", transform,
            delegate()
            {
                GameObject obj = new GameObject("attack_box");

                return obj.AddComponent<AttackBox>();
            },
            delegate(AttackBox o)
            {
                // OnReset runs on each GetObject, and o.OnDestroy here runs each time a box is put
                // back into the pool.
                o.OnReset();
            },
            delegate(AttackBox o)
            {
                o.OnDestroy();
            });

    }
}

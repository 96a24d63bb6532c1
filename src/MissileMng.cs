/*
 * Pools Missile and MissileShooter components under two container objects created in Awake, and
 * loads the shared animation curves asset. ShootMissile takes a missile from the collected list or
 * builds a new GameObject for it, configures and fires it, and tracks it in Missile_Shooted until
 * MissileCollection moves it back. Shooters follow the same cycle through a queue. The static
 * caching flag decides whether returned objects are pooled or destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileMng : SingletonBase<MissileMng>
{
    public GameObject Missiles { get; private set; }
    public GameObject Missile_Shooters { get; private set; }

    public AnimationCurves animation_curves;

    private List<Missile> Missile_Shooted = new List<Missile>();
    private List<Missile> Missile_Collected = new List<Missile>();
    private Queue<MissileShooter> MissileShooter_Collected = new Queue<MissileShooter>();
    public static bool caching = true;


    void Awake()
    {
        Missiles = new GameObject("Missiles");
        Missile_Shooters = new GameObject("Missile_Shooters");

        Missiles.transform.parent = this.transform;
        Missile_Shooters.transform.parent = this.transform;

        animation_curves = SingletonBase<ResourceManager>.Inst.Load<AnimationCurves>("Entity/Curve/MissileCurves.prefab", false);
    }

    public bool ShootMissile(MissileInfo _Info)
    {
        // Without a missile table row nothing is fired and false is returned.
        if (_Info.tb_missile == null) {
            return false;
        }

        Missile kMissile = CreateMissile();
        if (kMissile == null) {
            return false;
        }

        kMissile.Set(_Info);
        kMissile.Shoot();
        // Reparenting after Set and Shoot keeps fired missiles grouped under the Missiles
        // container.
        kMissile.cached_transform.parent = Missiles.transform;

        Missile_Shooted.Add(kMissile);

        return true;
    }

    Missile CreateMissile()
    {
        Missile missile = null;
        // Reuses the first collected missile; the pool is consulted whatever caching is set to.
        if (Missile_Collected.Count > 0) {
            missile = Missile_Collected[0];
            Missile_Collected.Remove(missile);
        }
        if (missile == null) {
            GameObject ins = new GameObject("missile");
            missile = ins.AddComponent<Missile>();
        }
        return missile;
    }

    public MissileShooter CreateMissileShooter()
    {
        MissileShooter shooter = null;
        // A pooled shooter is reset with OnReset before reuse; new shooters are parented under
        // Missile_Shooters here, pooled ones were reparented when returned.
        if (MissileShooter_Collected.Count > 0 && caching == true) {
            shooter = MissileShooter_Collected.Dequeue();
            shooter.OnReset();
            return shooter;
        }

        GameObject ins = new GameObject("missile_shooter");
        shooter = ins.AddComponent<MissileShooter>();
        shooter.cached_transform.parent = Missile_Shooters.transform;
        return shooter;
    }

    public bool ShootedMissileImmediateEnd(Character attacker)
    {
        int count = Missile_Shooted.Count;
        for (int i=0; i<count; ++i) {
            Missile missile = Missile_Shooted[i];
            if ( missile == null || missile.Info.reactionInfo == null) continue;

            // A null attacker selects every tracked missile, otherwise only that attacker's
            // missiles; only those reporting a deferred ending are ended now.
            if ( attacker == null || attacker == missile.Info.reactionInfo.Attacker) {
                if ( missile.IsDeferrdEnding() ) {
                    missile.ImmediateEnd();
                }
            }
        }

        return false;
    }

    public bool ContactPrediction(Character attacker, Character other_character, int frame_count) {
        int count = Missile_Shooted.Count;
        for (int i=0; i<count; ++i) {
            Missile missile = Missile_Shooted[i];
            if ( missile == null || missile.Info.reactionInfo == null) continue;

            if ( attacker == null || attacker == missile.Info.reactionInfo.Attacker) {
                // Returns at the first matching missile that predicts contact with other_character
                // within frame_count.
                if ( missile.ContactPrediction(other_character, frame_count) ) {
                    return true;
                }
            }
        }

        return false;
    }


    public void MissileCollection(Missile missile)
    {
        if (missile == null) {
            return;
        }

        if (caching == false) {
            Destroy(missile.gameObject);
            return;
        }

        Missile_Shooted.Remove(missile);
        Missile_Collected.Add(missile);
        // Records when the missile went back into the pool, in fixed-step time.
        missile.Info.time_last_use = Time.fixedTime;
    }

    public void MissileShooterCollection(MissileShooter missile_shooter)
    {
        if (missile_shooter == null) {
            return;
        }

        if (caching == false) {
            Destroy(missile_shooter.gameObject);
            return;
        }

        // Releases the shooter's MissileInfo state before it waits in the queue;
        // CreateMissileShooter calls OnReset when handing it out again.
        missile_shooter.OnDestroy();

        Util.SetChild(Missile_Shooters, missile_shooter.gameObject);
        MissileShooter_Collected.Enqueue(missile_shooter);
    }

    public AnimationCurve GetAnimationCurve(uint index)
    {
        // Null when the curve asset failed to load in Awake.
        if (animation_curves == null) {
            return null;
        }

        return animation_curves.Get(index);
    }
}

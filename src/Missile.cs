/*
 * Pooled projectile that flies from a source point, damages characters it overlaps and ends on
 * range, hits, floors or walls. A caller fills a MissileInfo through Init or Copy, then calls Set
 * to place the missile, size its collider and work out its arc, and then Shoot to start it.
 * FixedUpdate moves it each physics step, and trigger contacts call Damage and End. End may wait
 * before calling DeferredEnd, which fires the end scope, the end shooter and the expire FX, then
 * Collection deactivates the object and hands it back to MissileMng 0.1 s later. MissileInfo.depth
 * caps how far missiles, shooters and scopes can spawn one another.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// The object is moved only by writing rigidbody.position, and hits are found through trigger
/// callbacks on the capsule.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class Missile : MonoBehaviour
{
    /// <summary>
    /// Set moves the state to Ready, Shoot moves it to Shoot, and End moves it to End. It stays End
    /// until the next Set.
    /// </summary>
    public enum State
    {
        Ready,
        Shoot,
        End
    }

    /// <summary>
    /// Set chooses the type: HomingMissile when Info.target is set, otherwise Missile.
    /// </summary>
    public enum Type
    {
        Missile,
        HomingMissile,
    }

    protected State state;
    public Type type;
    /// <summary>
    /// This object is kept across pool reuse: Set copies into it rather than replacing it, so its
    /// pooled reaction objects stay owned by this missile.
    /// </summary>
    public MissileInfo Info = new MissileInfo();
    public Transform cached_transform;
    public csFxPack fx_pack;
    private MissileShooter missile_shooter;
    /// <summary>
    /// Holds the character the missile was parented to during a deferred end. When it is non-null,
    /// ParentRevert moves the missile back under the manager.
    /// </summary>
    private Transform deferred_end_parent;
    /// <summary>
    /// Holds hit count and last hit time per touched object, which limits repeat hits. Collection
    /// returns the records through HitInfo.PutObjects.
    /// </summary>
    private Dictionary<GameObject, HitInfo> dictionary_hit_info = new Dictionary<GameObject, HitInfo>();
    private NavMeshAgent nav_agent;
    private CapsuleCollider capsule_collider;
    /// <summary>
    /// Its parent_attach is this transform, and Set passes it to reactionInfo so a knockback can
    /// attach a target to the missile.
    /// </summary>
    private CharacterAttach character_attach = new CharacterAttach();

    /// <summary>
    /// Uses the larger of the collider's height and radius as the size tested against the camera,
    /// so off-screen ends skip their expire FX.
    /// </summary>
    private bool is_camera_in
    {
        get
        {
            return Util.IsInCamera(cached_transform.position, Mathf.Max(capsule_collider.height, capsule_collider.radius));
        }
    }

    private void Awake()
    {
        cached_transform = transform;

        gameObject.layer = LayerMaskNumber.Inst.Missile;

        capsule_collider = GetComponent<CapsuleCollider>();

        // Starts as a trigger at the 0.25 minimum size; Set resizes it per shot.
        if (capsule_collider)
        {
            capsule_collider.isTrigger = true;
            capsule_collider.radius = 0.25f;
            capsule_collider.height = 0.25f;
        }

        // Kinematic with gravity off, because Move positions the body directly. Continuous
        // detection helps fast shots register their triggers.
        if (rigidbody)
        {
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }

        if (character_attach != null)
            character_attach.parent_attach = cached_transform;

        // Takes the pooled reaction objects that Set, Damage and End rely on.
        OnReset();
    }

    public void OnReset()
    {
        Info.OnReset();
    }

    /// <summary>
    /// Returns the pooled reaction objects taken in OnReset.
    /// </summary>
    public void OnDestroy()
    {
        Info.OnDestroy();
    }

    private void OnEnable()
    {
        deferred_end_parent = null;

        if (character_attach != null)
            character_attach.enabled = true;
    }

    /// <summary>
    /// Schedules ParentRevert shortly after disabling and detaches any attached character.
    /// </summary>
    private void OnDisable()
    {
        Invoke("ParentRevert", 0.01f);

        if (character_attach != null)
        {
            character_attach.enabled = false;
            character_attach.Detach(true);
        }
    }

    private void ParentRevert()
    {
        // Runs after disable, so this only puts back shots that were parented to a character
        // at end. deferred_end_parent is cleared in OnEnable.
        if (deferred_end_parent != null &&  MissileMng.Get != null)
        {
            // Puts the missile back under the manager's Missiles object after it rode along with a
            // character.
            transform.parent = MissileMng.Get.Missiles.transform;
        }

        enabled = true;
    }

    /// <summary>
    /// Added lazily, at most once, for floor missiles. Every motion setting is zero, so the agent
    /// does not steer; Move still sets the position.
    /// </summary>
    private void CreateNavMeshAgent()
    {
        if (nav_agent != null)
            return;

        nav_agent = gameObject.AddComponent<NavMeshAgent>();

        if (nav_agent)
        {
            nav_agent.speed = 0;
            nav_agent.radius = 0;
            nav_agent.height = 0;
            nav_agent.acceleration = 0;
            nav_agent.angularSpeed = 0;
            nav_agent.autoRepath = false;
            nav_agent.autoBraking = false;
            nav_agent.autoTraverseOffMeshLink = false;
            nav_agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            nav_agent.avoidancePriority = 99;
        }
    }

    /// <summary>
    /// Moves only in the Shoot state and only once the start delay has passed. For example, a shot
    /// with time_move_delay 0.5 fired at fixedTime 10 starts moving at 10.5.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsShoot() && Info.time_move_start <= Time.fixedTime)
            Move(Time.fixedDeltaTime);

        if (character_attach != null)
            character_attach.Update();
    }

    protected void OnTriggerEnter(Collider other)
    {
        Contact(other);
    }

    /// <summary>
    /// Stay also routes to Contact, so a character that stays inside can be hit again once
    /// fHit_Interval has passed, up to dwHit_Max times.
    /// </summary>
    protected void OnTriggerStay(Collider other)
    {
        Contact(other);
    }

    /// <summary>
    /// Handles contacts in both the Shoot and End states. During a deferred end the missile can
    /// still damage characters, but End returns at once because the state is already End.
    /// </summary>
    protected void Contact(Collider other)
    {
        if (gameObject.activeSelf == false || Info == null)
            return;

        if (IsShoot() || IsEnd())
        {
            bool ContactEnable = false;

            int layer = other.gameObject.layer;
            GameObject other_gameObject = other.gameObject;

            if (layer == LayerMaskNumber.Inst.Character)
            {
                Character character = CharacterMng.Inst.GetCharacter(other);

                // Only characters that match damage_target_type and attacker_party_id are
                // considered.
                if (character != null && character.IsHitPossible(Info.damage_target_type, Info.attacker_party_id))
                {
                    ContactEnable = (character == null || character.IsHitPossible());

                    if (ContactEnable)
                    {
                        float time = Time.fixedTime;
                        HitInfo hit = HitInfo.GetObject(dictionary_hit_info, other_gameObject, character);

                        // Example: with dwHit_Max 3 and fHit_Interval 0.5, a target first hit at t
                        // = 1 can be hit again no earlier than t = 1.5, and at most three times in
                        // all.
                        if (hit.count < Info.tb_missile.dwHit_Max && hit.time + Info.tb_missile.fHit_Interval <= time)
                        {
                            hit.count++;
                            hit.time = time;

                            Damage(character);

                            // Only targets matching remove_target_type can stop the missile. Each
                            // one passed uses one piercing; the shot ends when the count reaches
                            // the maximum or the random roll fails. With a maximum of 2, the third
                            // such target always ends it.
                            if (character.IsHitPossible(Info.remove_target_type, Info.attacker_party_id))
                            {
                                if (Info.piercing_count >= Info.piercing_count_max || Util.IsRandomSuccess(Info.piercing_per) == false)
                                {
                                    // No collider snap is done, and the deferred end may parent
                                    // the missile to this character.
                                    End(false, true, character);
                                    return;
                                }

                                Info.piercing_count++;
                            }
                        }
                    }
                }
            }
            else
            {
                bool is_Wall_Virtual = layer == LayerMaskNumber.Inst.Col_Wall_Virtual;
                bool is_Wall_Fixed = layer == LayerMaskNumber.Inst.Col_Wall_Fixed;
                bool is_Floor = layer == LayerMaskNumber.Inst.Col_Floor;

                // Floor missiles (nav_enabled) pass over the floor; others end on it.
                if (is_Floor && Info.nav_enabled == false)
                {
                    EndWithCheckCollider();
                }
                else if (is_Wall_Virtual || is_Wall_Fixed)
                {
                    if (Info.wall_check)
                    {
                        // Walls within 3 units of src_pos get special handling. If a knockback
                        // attaches the target, or a fixed wall is farther than 3 units away, the
                        // shot ends now. Virtual walls are otherwise ignored.
                        float min_distance = 3f;
                        float distance = Vector3.Distance(cached_transform.position, Info.src_pos);

                        if ((Info.reactionInfo.tb_knockback != null && Info.reactionInfo.tb_knockback.IsAttachTarget())
                        || (is_Wall_Virtual == false && distance > min_distance))
                        {
                            EndWithCheckCollider();
                        }
                        else if (is_Wall_Virtual == false && IsInvoking("EndWithCheckCollider") == false)
                        {
                            // A fixed wall near the source ends the shot once it would have flown
                            // 3 units, plus any start delay left. Example: distance 1 and
                            // total_speed 10 give (3 - 1) / 10 = 0.2 s; with 0.1 s of delay left,
                            // the end comes at 0.3 s. The IsInvoking check stops OnTriggerStay
                            // from rescheduling this each step.
                            float delay = Mathf.Max(0, Info.time_move_start - Time.fixedTime);
                            float time = (min_distance - distance) / Info.total_speed;

                            Invoke("EndWithCheckCollider", time + delay);
                        }

                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Predicts contact by stepping along the current forward at total_speed for frame_count fixed
    /// steps, testing only the stepped positions. Example: speed 10 and a 0.02 s step test points
    /// 0.2, 0.4 and 0.6 ahead when frame_count is 3. The missile's radius is the larger of the
    /// collider's radius and height.
    /// </summary>
    public bool ContactPrediction(Character other_character, int frame_count)
    {
        if (IsShoot() && other_character.IsHitPossible(Info.damage_target_type, Info.attacker_party_id))
        {
            Vector3 my_position = cached_transform.position;
            float other_radius = other_character.radius;
            float my_radius = Mathf.Max(capsule_collider.radius, capsule_collider.height);

            for (int i = 0; i < frame_count; ++i)
            {
               my_position += cached_transform.forward * Info.total_speed * Time.fixedDeltaTime;

               if (MathUtil.IsContact(my_position, other_character.cached_transform.position, my_radius, other_radius))
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the missile in one of three modes (homing, angle-offset turning, or straight with an
    /// optional arc) and adds each step's travel to Info.distance.
    /// </summary>
    protected void Move(float deltaTime)
    {
        if (Info == null)
            return;

        Vector3 src_position = cached_transform.position;

        if (type == Type.HomingMissile)
        {
            // The bool cast uses Unity's object test, so a destroyed target stops updating
            // dest_pos and the missile keeps its last aim point.
            if ((bool)Info.target)
                Info.dest_pos = Info.target.transform.position;

            Info.direction = Info.dest_pos - src_position;

            // Turns a fraction angular_speed × deltaTime toward the target each step; for example,
            // 10 × 0.02 closes 20% of the remaining angle.
            LookRotateSlow(Info.angular_speed, deltaTime);

            Vector3 velocity = cached_transform.forward * Info.total_speed * deltaTime;

            Info.distance += velocity.magnitude;

            rigidbody.position += velocity;
        }
        else if (Info.angle_offset != Vector3.zero)
        {
            Vector3 direction = Info.direction;

            // With a curve, the heading is the initial direction rotated by angle_offset ×
            // deltaTime × the curve value at the fraction of limit_distance flown, so this
            // rotation does not build up across steps.
            if (Info.tb_missile.dwCurve_index > 0 && Info.angle_animation_curve != null)
            {
                float rate = Info.angle_animation_curve.Evaluate(Info.distance / Info.limit_distance);
                Quaternion q = Quaternion.identity;

                q.eulerAngles = (Info.angle_offset * deltaTime) * rate;

                direction = q * Info.direction_first.normalized;
            }
            else
            {
                // Without a curve, the current direction is rotated again each step, giving a turn
                // rate of angle_offset degrees per second; for example, (0, 90, 0) turns 1.8° per
                // 0.02 s step.
                Quaternion q = Quaternion.identity;

                q.eulerAngles = Info.angle_offset * deltaTime;

                direction = q * Info.direction.normalized;
            }

            // Keeps dest_pos limit_distance ahead along the new heading.
            Info.dest_pos = direction.normalized * Info.limit_distance + src_position;
            Info.direction = Info.dest_pos - src_position;

            LookRotate(direction);

            Vector3 velocity = cached_transform.forward * Info.total_speed * deltaTime;

            Info.distance += velocity.magnitude;

            rigidbody.position += velocity;
        }
        else
        {
            Vector3 velocity = Info.direction.normalized * Info.total_speed * deltaTime;

            Info.distance += velocity.magnitude;

            // Gravity lowers the vertical speed by gravity_acceleration each second, and
            // rise_speed from Set adds a constant lift. The missile faces along its velocity, so
            // it pitches with the arc. Distance counts only the flat part, added before the lift.
            if (Info.gravity_acceleration != 0)
            {
                Info.gravity -= Info.gravity_acceleration * deltaTime;

                float height = (Info.gravity + Info.rise_speed) * deltaTime;

                velocity.y += height;

                LookRotate(velocity);
            }

            rigidbody.position += velocity;
        }

        // Running out of range allows the collider snap but skips the deferred end.
        if (Info.distance > Info.limit_distance)
            End(true, false, null);
    }

    /// <summary>
    /// Adds angle_offset degrees per second to the current Euler angles.
    /// </summary>
    protected void RotateSlow(Vector3 angle_offset, float deltaTime)
    {
        cached_transform.rotation = Quaternion.Euler(cached_transform.rotation.eulerAngles + angle_offset * deltaTime);
    }

    protected void LookRotate()
    {
        if (Info == null)
            return;

        LookRotate(Info.direction);
    }

    /// <summary>
    /// Set replaces a zero direction with transform.forward, so LookRotation gets a usable vector.
    /// </summary>
    protected void LookRotate(Vector3 direction)
    {
        cached_transform.rotation = Quaternion.LookRotation(direction);
    }

    protected void LookRotateSlow(float angularSpeed, float deltaTime)
    {
        if (Info == null)
            return;

        cached_transform.rotation = Quaternion.Slerp(cached_transform.rotation, Quaternion.LookRotation(Info.direction), angularSpeed * deltaTime);
    }

    /// <summary>
    /// Must run before Shoot. It copies the template into the missile's own Info, places the
    /// missile at src_pos and requests the missile FX. The FX arrives later through OnFire. The old
    /// pack is released first so a reused missile doesn't keep it.
    /// </summary>
    public void Set(MissileInfo _Info)
    {
        state = State.Ready;

        if (Info != null && _Info != null)
            Info.Copy(_Info);

        if (Info != null)
        {
            cached_transform.position = Info.src_pos;

            FxCollection();

            SingletonBase<FXMng>.Inst.FirePackDeferred(Info.tb_missile.dwFX_index, this, cached_transform, null, Vector3.zero, Vector3.zero, Info.skill_option.mul_scale, -1, 1, true, (csFxPack _fx_pack) => { OnFire(_fx_pack);} );

            Info.reactionInfo.character_attach = character_attach;

            // A missile with a target becomes a homing missile.
            type = (Info.target == null) ? Type.Missile : Type.HomingMissile;

            if (Info.nav_enabled)
                CreateNavMeshAgent();

            if (nav_agent)
                nav_agent.enabled = Info.nav_enabled;

            Info.direction = Info.dest_pos - Info.src_pos;

            if (Info.direction == Vector3.zero)
                Info.direction = transform.forward;

            // Piercing is reset from the table for each shot.
            Info.piercing_count = 0;
            Info.piercing_count_max = Info.tb_missile.dwPiercing_Count;
            Info.piercing_per = Info.tb_missile.fPiercing_Percent;

            if (capsule_collider)
            {
                capsule_collider.isTrigger = true;
                capsule_collider.direction = (int)Info.tb_missile.dwCollider_Direction;
                // Scales the collider by mul_scale with a 0.25 floor. Example: radius 0.5 × 1.5
                // gives 0.75, and 0.1 × 1 gives 0.25.
                capsule_collider.radius = Mathf.Max(0.25f, Info.tb_missile.fCollider_Radius * Info.skill_option.mul_scale);
                capsule_collider.height = Mathf.Max(0.25f, Info.tb_missile.fCollider_Height * Info.skill_option.mul_scale);
            }

            // Picks rise_speed so the arc lands back at launch height over the flight. With t =
            // distance / speed, rise_speed is 0.5 × g × t, so vertical speed reaches zero at t/2.
            // Example: distance 10, speed 10 and g 20 give t = 1 and rise_speed 10, for a peak
            // about 2.5 high at 0.5 s.
            if (Info.gravity_acceleration == 0)
            {
                Info.rise_speed = 0;
                Info.gravity = 0;
            }
            else
            {
                float distance = Mathf.Min(Info.direction.magnitude, Info.limit_distance);

                float speed_time = distance / Info.total_speed;

                float acceleration = 0.5f * Info.gravity_acceleration * speed_time * speed_time;

                float speed_height = acceleration;

                Info.rise_speed = speed_height / speed_time;

                Info.gravity = 0;
            }
        }
    }

    /// <summary>
    /// Runs when the requested FX pack arrives. A pack for a different FX index than the current
    /// table row is released, and so is one that arrives after the missile stopped being active or
    /// already has a pack.
    /// </summary>
    private void OnFire(csFxPack _fx_pack)
    {
        if (FXMng.IsSamePack(Info.tb_missile.dwFX_index, _fx_pack) == false)
        {
            if(_fx_pack)
                _fx_pack.Collection();
            return;
        }

        FxCollection();

        if (IsActive() && fx_pack == null)
            fx_pack = _fx_pack;
        else
        {
            if(_fx_pack)
                _fx_pack.Collection();
        }
    }

    private void FxCollection()
    {
        if (fx_pack != null)
        {
            fx_pack.Collection();
            fx_pack = null;
        }
    }

    /// <summary>
    /// Fixes dest_pos at limit_distance along the direction and saves direction_first for the curve
    /// mode. It also sets the absolute move start time, activates the object and starts the
    /// interval shooter, if the table names one.
    /// </summary>
    public void Shoot()
    {
        if (Info == null)
            return;

        LookRotate();

        Info.distance = 0;

        Info.dest_pos = Info.direction.normalized * Info.limit_distance + Info.src_pos;
        
        Info.direction_first = Info.direction;

        Info.time_move_start = Time.fixedTime + Info.time_move_delay;

        state = State.Shoot;

        enabled = true;

        gameObject.SetActive(true);

        ShootForMissile(Info.tb_missile.dwInterval_missile_shooter_index, false);
    }

    /// <summary>
    /// Fills the reaction with the missile's source position and current heading against the
    /// defender's pose, broadcasts it, then fires the skill-option damage scope, scaled by its
    /// rate.
    /// </summary>
    public void Damage(Character other_character)
    { 
        if (Info == null || Info.attacker == null || other_character == null)
            return;

        Info.reactionInfo.Defender = other_character;
        Info.reactionInfo.AttackPos = Info.src_pos;
        Info.reactionInfo.AttackDir = cached_transform.forward;
        Info.reactionInfo.DefencePos = other_character.cached_transform.position;
        Info.reactionInfo.DefenceDir = other_character.cached_transform.forward;
        Info.reactionInfo.AttackType = ReactionInfo.Type.Missle;

        Info.reactionInfo.Broadcast(true);

        FireScope(Info.skill_option.add_damage_scope_index, Info.skill_option.add_damage_scope_damate_rate);
    }

    /// <summary>
    /// Called by name through Invoke in Contact, and cancelled in End.
    /// </summary>
    private void EndWithCheckCollider()
    {
        End(true, true, null);
    }

    /// <summary>
    /// check_collider allows the snap to floor or wall and enables the expire FX.
    /// check_deferred_end allows waiting fTime_Deferred_End, optionally parented to other_character
    /// so the missile moves with it. Calls after the first are ignored through IsEnd.
    /// </summary>
    public void End(bool check_collider, bool check_deferred_end, Character other_character)
    {
        if (IsEnd())
            return;

        CancelInvoke("EndWithCheckCollider");

        if (check_collider && Info.reactionInfo.tb_knockback != null && Info.reactionInfo.tb_knockback.IsAttachTarget())
        {
            // The ray covers ten fixed steps of travel centred on the missile. Example: speed 10
            // and step 0.02 give range 1, so the ray starts 1 behind and runs 2 long. The missile
            // only moves to the hit point when that point is higher, which keeps an attached
            // target from ending below a floor.
            float range = Info.total_speed * Time.fixedDeltaTime * 5f;

            RaycastHit hit;

            if (Physics.Raycast(cached_transform.position - (cached_transform.forward * range), cached_transform.forward, out hit, range * 2, LayerMaskNumber.Inst.physics_Col_Floor | LayerMaskNumber.Inst.physics_Col_Wall))
            {
                Vector3 position = cached_transform.position;

                if (position.y < hit.point.y)
                    cached_transform.position = hit.point;
            }
        }

        if (character_attach != null)
            character_attach.Detach(true);

        state = State.End;

        Info.expire_fx_enable = check_collider;

        if (check_deferred_end && Info.tb_missile.fTime_Deferred_End > 0)
        {
            if (other_character)
            {
                deferred_end_parent = other_character.transform;
                cached_transform.parent = deferred_end_parent;
            }

            Invoke("DeferredEnd", Info.tb_missile.fTime_Deferred_End);
        }
        else
            DeferredEnd();
    }

    /// <summary>
    /// Does nothing unless IsDeferrdEnding is true; otherwise it cancels the pending DeferredEnd
    /// and runs it now.
    /// </summary>
    public void ImmediateEnd()
    {
        if (IsDeferrdEnding() == false)
            return;

        CancelInvoke("DeferredEnd");

        DeferredEnd();
    }

    /// <summary>
    /// Arcing missiles keep only their yaw, so the end scope and FX sit level.
    /// </summary>
    private void DeferredEnd()
    {
        if(Info.gravity_acceleration > 0)
            cached_transform.rotation = Quaternion.Euler(0, cached_transform.rotation.eulerAngles.y, 0);

        FireScope(Info.tb_missile.dwEnd_scope_index, 1f);

        ShootForMissile(Info.tb_missile.dwEnd_missile_shooter_index, true);

        // The expire FX needs the flag set by End, the missile on camera, and FXMng.IsWarning(3)
        // to be false.
        if (Info.expire_fx_enable && is_camera_in &&  FXMng.IsWarning(3) == false)
            SingletonBase<FXMng>.Inst.FirePackDeferred(Info.tb_missile.dwExpireFX_index, this, null, null, cached_transform.position, cached_transform.rotation.eulerAngles, 1f, -1, 1f, false, null);

        Collection();
    }

    /// <summary>
    /// Releases the FX, asks FXMng to cancel deferred packs for this missile, returns the interval
    /// shooter and the hit records, then deactivates the object. The hand-back to MissileMng comes
    /// 0.1 s later.
    /// </summary>
    private void Collection()
    {
        FxCollection();

        SingletonBase<FXMng>.Inst.FirePackDeferredCancel(this);

        if (missile_shooter)
        {
            missile_shooter.Collection();
            missile_shooter = null;
        }

        HitInfo.PutObjects(dictionary_hit_info);

        gameObject.SetActive(false);

        Invoke("CollectionDelay", 0.1f);
    }

    private void CollectionDelay()
    {
        SingletonBase<MissileMng>.Inst.MissileCollection(this);
    }

    /// <summary>
    /// Index 0 means no shooter. add_count is cleared before the skill option is passed by ref. An
    /// end shot makes a new shooter each time, which collects itself after fTime. An interval shot
    /// reuses one shooter until Collection.
    /// </summary>
    private void ShootForMissile(uint missile_shooter_index, bool end_shoot)
    {
        //Missile 과 MissileShooter가 서로 참조관계가 되며 무한루프 생성, 1~3 depth 로 차단
        const int MAX_DEPTH = 3;

        if (missile_shooter_index == 0 || Info.depth > MAX_DEPTH)
            return;

        _TABLE_MISSILE_SHOOTER tb_missile_shooter = TableManager.Inst.m_TABLE_MISSILE_SHOOTER.Find(missile_shooter_index);

        if (tb_missile_shooter == null)
            return;

        Info.skill_option.add_count = 0;

        if (end_shoot)
        {
            MissileShooter shooter = SingletonBase<MissileMng>.Inst.CreateMissileShooter();

            Util.SetChild(gameObject, shooter.gameObject);

            shooter.ShootForMissile(ref Info.skill_option, ref Info.reactioninfo_param, tb_missile_shooter, Info.reactionInfo.damageInfo, Info.target_character, Info.depth);

            shooter.CollectionDelay(tb_missile_shooter.fTime);
        }
        else
        {
            if (missile_shooter == null)
            {
                missile_shooter = SingletonBase<MissileMng>.Inst.CreateMissileShooter();

                Util.SetChild(gameObject, missile_shooter.gameObject);
            }

            missile_shooter.ShootForMissile(ref Info.skill_option, ref Info.reactioninfo_param, tb_missile_shooter, Info.reactionInfo.damageInfo, Info.target_character, Info.depth);
        }
    }

    private void FireScope(uint scope_index, float damage_rate)
    {
        //Missile 과 Shooter가 서로 참조관계가 되며 무한루프 생성, 1~3 depth 로 차단
        const int MAX_DEPTH = 3;

        if (scope_index == 0 || Info.depth > MAX_DEPTH)
            return;

        _TABLE_SCOPE tb_scope = TableManager.Inst.m_TABLE_SCOPE.Find(scope_index);

        if (tb_scope == null)
            return;

        // Only yaw is kept, so the scope lies flat whatever the missile's pitch.
        Vector3 deg = cached_transform.rotation.eulerAngles;

        deg.x = deg.z = 0;

        Scope scope = SingletonBase<ScopeMng>.Inst.GetScope(ref Info.reactioninfo_param, Info, tb_scope);

        // The scope row's rate is scaled by the caller's: a skill option's rate, or 1.
        scope.info.reactionInfo.damageInfo.damage_rate *= damage_rate;

        SingletonBase<ScopeMng>.Inst.Fire(scope, cached_transform.position, Quaternion.Euler(deg));
    }

    public State GetState()
    {
        return state;
    }

    public bool IsShoot()
    {
        return state == State.Shoot;
    }

    public bool IsEnd()
    {
        return state == State.End;
    }

    /// <summary>
    /// True in the End state, whether the deferred end is still pending or has already run.
    /// </summary>
    public bool IsDeferrdEnding()
    {
        return state == State.End || IsInvoking("DeferredEnd");
    }

    /// <summary>
    /// An ended missile counts as active only while its DeferredEnd is still pending.
    /// </summary>
    public bool IsActive()
    {
        return state == State.Ready || state == State.Shoot || (state == State.End && IsInvoking("DeferredEnd"));
    }

    public bool IsMissile()
    {
        return type == Type.Missile;
    }

    public bool IsHomingMissile()
    {
        return type == Type.HomingMissile;
    }

    public MissileInfo GetInfo()
    {
        if (Info == null)
            return null;

        return Info;
    }
}

/// <summary>
/// Per-shot data. Init builds it from table rows, and Copy moves it from a template into a
/// missile's own instance.
/// </summary>
[System.Serializable]
public class MissileInfo
{
    /// <summary>
    /// The attacker and targets are held through weak references, and the getters return null when
    /// a reference was never set or its target was collected.
    /// </summary>
    [HideInInspector]
    private WeakReference attacker_ref;
    [HideInInspector]
    private WeakReference target_character_ref;
    [HideInInspector]
    private WeakReference target_ref;
    [HideInInspector]
    public Vector3 src_pos;
    [HideInInspector]
    public Vector3 dest_pos;
    [HideInInspector]
    public Vector3 direction;
    /// <summary>
    /// Saved in Shoot; the curve mode rotates from it.
    /// </summary>
    public Vector3 direction_first;
    public Vector3 angle_offset;
    /// <summary>
    /// The default curve is a constant 1, which gives curve scaling no effect.
    /// </summary>
    public AnimationCurve angle_animation_curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 1), new Keyframe(1, 1) });
    public float time_move_delay;
    /// <summary>
    /// Absolute fixedTime at which movement begins, set in Shoot.
    /// </summary>
    public float time_move_start;
    [HideInInspector]
    public float distance;
    public float speed = 10;
    /// <summary>
    /// rise_speed is the constant lift from Set. gravity is the accumulated downward speed, which
    /// starts at 0.
    /// </summary>
    public float rise_speed;
    public float limit_distance = 10;
    public float gravity;
    public float gravity_acceleration;
    public float angular_speed = 10;
    public float piercing_per;
    public float piercing_count_max;
    /// <summary>
    /// piercing_count counts the stopping targets passed so far and is compared with
    /// piercing_count_max in Contact.
    /// </summary>
    public float piercing_count;
    [HideInInspector]
    public uint damage_target_type;
    [HideInInspector]
    public uint remove_target_type;
    [HideInInspector]
    public int attacker_party_id;
    public bool nav_enabled;
    public bool wall_check = true;
    /// <summary>
    /// Set by End from check_collider and read in DeferredEnd.
    /// </summary>
    public bool expire_fx_enable;
    [HideInInspector]
    public float time_last_use;
    [HideInInspector]
    public _TABLE_MISSILE tb_missile;
    [HideInInspector]
    public SkillOption skill_option;
    [HideInInspector]
    public ReactionInfo reactionInfo;
    [HideInInspector]
    public ReactionInfo.PARAM reactioninfo_param;
    /// <summary>
    /// Compared with 3 in ShootForMissile and FireScope to limit chained spawns.
    /// </summary>
    public int depth;

    public Character attacker
    {
        get { return (attacker_ref == null) ? null : attacker_ref.Target as Character; }
        set { attacker_ref = new WeakReference(value); }
    }

    public Character target_character
    {
        get { return (target_character_ref == null) ? null : target_character_ref.Target as Character; }
        set { target_character_ref = new WeakReference(value); }
    }

    public GameObject target
    {
        get { return (target_ref == null) ? null : target_ref.Target as GameObject; }
        set { target_ref = new WeakReference(value); }
    }

    //특성이 추가된 스피드값
    public float total_speed
    {
        // Example: speed 10 with add_speed 2 gives 12. Move, ContactPrediction, the wall timer and
        // the arc all use this value.
        get { return speed + skill_option.add_speed; }
    }

    /// <summary>
    /// This is a value type, so assignments and by-value passing copy all five fields.
    /// </summary>
    public struct SkillOption
    {
        public float add_speed;
        public uint add_count;
        public uint add_damage_scope_index;
        public float add_damage_scope_damate_rate;
        public float mul_scale;

        public void Copy(SkillOption other)
        {
            add_speed = other.add_speed;
            add_count = other.add_count;
            add_damage_scope_index = other.add_damage_scope_index;
            add_damage_scope_damate_rate = other.add_damage_scope_damate_rate;
            mul_scale = other.mul_scale;
        }

        public static SkillOption Create(Character character)
        {
            SkillOption option;

            AuraInfo tb_aura_info_damage_scope = character.GetSkillOptionAuraInfo(_TABLE_ITEM_SKILL_OPTION.TYPE.ADD_MISSILE_DAMAGE_SCOPE);

            option.add_speed = character.GetSkillOptionAbilityValue(_TABLE_ITEM_SKILL_OPTION.TYPE.ADD_MISSILE_SPEED);
            option.add_count = (uint)character.GetSkillOptionAbilityValue(_TABLE_ITEM_SKILL_OPTION.TYPE.ADD_MISSILE_COUNT);
            // With no aura the index is 0, which FireScope treats as no scope.
            option.add_damage_scope_index = (tb_aura_info_damage_scope == null) ? 0  : tb_aura_info_damage_scope.dwIndex;
            option.add_damage_scope_damate_rate = character.GetSkillOptionAbilityValue(_TABLE_ITEM_SKILL_OPTION.TYPE.ADD_MISSILE_DAMAGE_SCOPE);
            option.mul_scale = character.info.GetSkillChargePercent();

            return option;
        }
    }

    /// <summary>
    /// Takes pooled objects only when missing, so calling it again keeps the same instances.
    /// </summary>
    public void OnReset()
    {
        if(reactioninfo_param == null)
            reactioninfo_param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();
      
        if (reactionInfo == null)
            reactionInfo = SingletonBase<ObjectPoolsMng>.Inst.reaction_info.GetObject();
    }

    /// <summary>
    /// Skipped when the pool manager no longer exists.
    /// </summary>
    public void OnDestroy()
    {
        if (ObjectPoolsMng.Get == null)
            return;

        SingletonBase<ObjectPoolsMng>.Get.reaction_info_param.PutObject(ref reactioninfo_param);
        SingletonBase<ObjectPoolsMng>.Get.reaction_info.PutObject(ref reactionInfo);
    }

    /// <summary>
    /// Does nothing without an attacker. It writes the knockback and hit-FX indices into the
    /// caller's param, which is passed by ref, before initialising the reaction and copying the
    /// param. Positions, targets and target types are not set here.
    /// </summary>
    public void Init(ref ReactionInfo.PARAM param, ref SkillOption _skill_option, _TABLE_MISSILE _tb_missile, _TABLE_MISSILE_SHOOTER _tb_missile_shooter)
    {
        if (param.attacker == null)
            return;

        attacker = param.attacker;
        attacker_party_id = (int)attacker.info.party_id;
        speed = _tb_missile_shooter.fSpeed;
        angle_offset = _tb_missile.vAngle_offset;
        angle_animation_curve = SingletonBase<MissileMng>.Inst.GetAnimationCurve(_tb_missile.dwCurve_index);
        limit_distance = _tb_missile_shooter.fDistance;
        time_move_delay = _tb_missile_shooter.fTime_Delay;
        gravity_acceleration = _tb_missile_shooter.fGravity_Acceleration;
        angular_speed = _tb_missile_shooter.fHommingAngularSpeed;
        nav_enabled = _tb_missile_shooter.IsFloorMissile();
        skill_option = _skill_option;

        param.knockback_index = _tb_missile.dwKnockback_index;
        param.fx_index = _tb_missile.dwHitFX_index;

        reactionInfo.Init(ref param);
        reactioninfo_param.Copy(param);

        tb_missile = _tb_missile;
    }

    /// <summary>
    /// Copies the reaction data into this instance's own pooled objects instead of sharing them.
    /// Direction, piercing counters, arc values and start time are not copied, because Set and
    /// Shoot recompute them.
    /// </summary>
    public void Copy(MissileInfo other)
    {
        attacker = other.attacker;
        target_character = other.target_character;
        target = other.target;
        src_pos = other.src_pos;
        dest_pos = other.dest_pos;
        angle_offset = other.angle_offset;
        angle_animation_curve = other.angle_animation_curve;
        time_move_delay = other.time_move_delay;
        speed = other.speed;
        distance = other.distance;
        limit_distance = other.limit_distance;
        gravity_acceleration = other.gravity_acceleration;
        piercing_per = other.piercing_per;
        damage_target_type = other.damage_target_type;
        remove_target_type = other.remove_target_type;
        attacker_party_id = other.attacker_party_id;
        angular_speed = other.angular_speed;
        nav_enabled = other.nav_enabled;
        wall_check = other.wall_check;
        tb_missile = other.tb_missile;
        skill_option = other.skill_option;

        reactionInfo.Copy(other.reactionInfo);
        reactioninfo_param.Copy(other.reactioninfo_param);

        depth = other.depth;
    }
}

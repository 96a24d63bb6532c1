/*
 * Turns one row of the missile-shooter table into missiles: it fills a shared MissileInfo, works
 * out where shots start and where they aim, and hands each missile to MissileMng.ShootMissile.
 * ShootForCharacter fires from an attacking character at its sight target, ShootForMissile fires
 * from this shooter's own transform on behalf of another missile, and ShootForScope drops missiles
 * onto random ground points around the shooter. Start and target points are stored in the nested
 * Info so the interval coroutines can repeat a volley. Collection deactivates the shooter and
 * hands it back to MissileMng's pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileShooter : MonoBehaviour
{
    /// <summary>
    /// Per-volley state: the table row, the current aim angle, which grows by the row's angle
    /// offset after each repeated volley, and the transforms plus offsets that define the start and
    /// end points.
    /// </summary>
    public class Info {
        public _TABLE_MISSILE_SHOOTER tb_missile_shooter;

        public float last_shoot_time;
        public Vector3 shooting_angle;
        private Vector3 shooting_angle_offset;

        public Transform ShootingPoint;
        public Transform TargetPoint;
        public Vector3 ShootingOffset;
        public Vector3 TargetOffset;

        public void Init(_TABLE_MISSILE_SHOOTER _tb_missile_shooter) {
            tb_missile_shooter = _tb_missile_shooter;
            shooting_angle = tb_missile_shooter.vAngle;
            shooting_angle_offset = tb_missile_shooter.vAngle_offset;
        }

        public float GetMultiMissileAngleHalf() {
            if (tb_missile_shooter == null) {
                return 0;
            }
            return tb_missile_shooter.fMulti_Missile_angle * 0.5f;
        }

        /// <summary>
        /// Step between missiles in a fan. Below 360 degrees the first and last missile sit on the
        /// fan's edges, so there are count-1 gaps: 90 degrees and 3 missiles give 45 each, at -45,
        /// 0 and 45. At 360 or more, count gaps avoid two missiles where the circle closes: 4
        /// missiles give 90 each.
        /// </summary>
        public float GetAnglePerMissile(int missile_count) {
            if (tb_missile_shooter == null) {
                return 0;
            }

            if (tb_missile_shooter.fMulti_Missile_angle >= 360f) {
                return tb_missile_shooter.fMulti_Missile_angle / (float)missile_count;
            }else {
                return tb_missile_shooter.fMulti_Missile_angle / (float)(missile_count-1);
            }
        }

        public Vector3 GetShootingPosition() {
            if (ShootingPoint != null) {
                // The shooting offset turns with the shooting point, while the target offset below
                // is added in world space.
                return ShootingPoint.position + ShootingPoint.rotation * ShootingOffset;
            }else {
                return ShootingOffset;
            }
        }

        public Vector3 GetTargetPosition() {
            if (TargetPoint != null) {
                return TargetPoint.position + TargetOffset;
            }else {
                return TargetOffset;
            }
        }

        public void AddAngleOffset() {
            shooting_angle += shooting_angle_offset;
        }
    }

    public Transform cached_transform;

    [HideInInspector] public MissileInfo missile_info = new MissileInfo();
    Info missile_shooter_info = new Info();

    void Awake()
    {
        cached_transform = this.transform;
        OnReset();
    }

    public void OnReset()
    {
        missile_info.OnReset();
    }

    public void OnDestroy()
    {
        missile_info.OnDestroy();
    }

    /// <summary>
    /// With a character, the shot starts at the Pivot slot raised by the start slot's height above
    /// the pivot (x and z zeroed); when the start slot is missing, the pivot raised by one unit is
    /// used; the table's position offset is then added. Without a character it starts at this
    /// shooter's transform plus that offset.
    /// </summary>
    void GetShootingPoint(ref Transform shootingPoint, ref Vector3 shootingOffset, Vector3 PositionOffset, Transform transform, Character character, int start_slot)
    {
        if (character != null) {
            if (character.slots[start_slot]) {
                shootingPoint = character.slots[Slots.Type.Pivot];
                shootingOffset = character.slots[start_slot].position - character.slots[Slots.Type.Pivot].position;
                shootingOffset.x = 0;
                shootingOffset.z = 0;
            }

            if (shootingPoint == null) {
                shootingPoint = character.slots[Slots.Type.Pivot];
                shootingOffset = Vector3.up;
            }

            shootingOffset = shootingOffset + PositionOffset;
        }else {
            shootingPoint = cached_transform;
            shootingOffset = PositionOffset;
        }
    }

    /// <summary>
    /// Sets a target point only for a present, auto-aimed target: its end slot, or else its pivot
    /// raised by one unit. shootingPoint is a world position used to estimate flight time.
    /// </summary>
    void GetTargetPoint(ref Transform targetPoint, ref Vector3 targetOffset, Vector3 shootingPoint, Character target_character, int end_slot, Character attacker, bool is_auto_aming)
    {
        if (target_character != null) {
            if (is_auto_aming == true) {
                if (target_character.slots[end_slot] != null) {
                    targetPoint = target_character.slots[end_slot];
                }else {
                    targetPoint = target_character.slots[Slots.Type.Pivot];
                    targetOffset = Vector3.up;
                }

                // Lead aiming: when the target moves and the row asks for prediction, the target
                // offset is pushed along the target's last move, scaled by the estimated flight
                // time and a random factor between fPrediction_Min and 1, so shots land ahead of
                // it by a varying amount.
                if (attacker && target_character.IsMove() && missile_shooter_info.tb_missile_shooter != null && missile_shooter_info.tb_missile_shooter.IsPredictionMissle()) {
                    Vector3 target_pos = target_character.cached_transform.position;
                    Vector3 target_forward = target_character.cached_transform.forward;
                    Vector3 target_script_move = target_character.info.last_move * 30f;
                    float random = UnityEngine.Random.Range(missile_shooter_info.tb_missile_shooter.fPrediction_Min, 1f);

                    float eta = MathUtil.GetPerdictionTime(target_pos, target_forward, target_script_move.magnitude, shootingPoint, missile_info.total_speed, 3);

                    RaycastHit hit;
                    // A floor or wall up to 50 units ahead caps the lead at the time the target
                    // needs to reach it, measured from its front edge (position plus forward times
                    // radius) at move_speed, so the lead does not run through the obstacle.
                    if (Physics.Raycast(target_pos + Vector3.up, target_forward, out hit, 50f, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor | SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall)) {
                        Vector3 diff = target_pos + target_forward * target_character.radius - hit.point;
                        float eta_tmp = diff.magnitude / (float)target_character.info.move_speed;
                        targetOffset += target_script_move * Mathf.Min(eta_tmp, eta) * random;
                    }else {
                        targetOffset += target_script_move * eta * random;
                    }

                    // Turns the attacker to face the predicted point.
                    attacker.Rotation(targetPoint.position + targetOffset - shootingPoint, false, false);
                }
            }
        }
    }

    /// <summary>
    /// Pitches forward around right by angle.x, then yaws the result around up by angle.y.
    /// </summary>
    Vector3 GetDirection(Vector3 forward, Vector3 right, Vector3 up, Vector3 angle)
    {
        Quaternion rot_pitch = Quaternion.AngleAxis(angle.x, right);
        Quaternion rot_yaw = Quaternion.AngleAxis(angle.y, up);
        return rot_yaw * rot_pitch * forward;
    }

    public void ShootForCharacter(ref MissileInfo.SkillOption skill_option, ref ReactionInfo.PARAM param, _TABLE_MISSILE_SHOOTER _tb_missile_shooter)
    {
        if (_tb_missile_shooter == null) {
            return;
        }

        _TABLE_MISSILE table_missile = TableManager.Inst.m_TABLE_MISSILE.Find(_tb_missile_shooter.dwMissile_index);
        if (table_missile == null) {
            return;
        }

        // The attacker's current sight target; when null, GetTargetPoint sets no target point.
        Character character = param.attacker.sight.Target;

        missile_info.depth = 1;
        missile_info.wall_check = true;
        missile_info.target_character = character;
        // missile_info is filled before the shooter info, and the start point is resolved before
        // the target point because lead prediction needs the start position.
        missile_info.Init(ref param, ref skill_option, table_missile, _tb_missile_shooter);
        missile_shooter_info.Init(_tb_missile_shooter);

        bool is_auto_aming = _tb_missile_shooter.IsAutoAming();

        Transform shootingPoint = null;
        Transform targetPoint = null;
        Vector3 shootingOffset = Vector3.zero;
        Vector3 targetOffset = Vector3.zero;

        GetShootingPoint(ref shootingPoint, ref shootingOffset, _tb_missile_shooter.vPosition_offset, cached_transform, param.attacker, (int)_tb_missile_shooter.dwStartSlot);
        GetTargetPoint(ref targetPoint, ref targetOffset, shootingPoint.position + shootingOffset, character, (int)_tb_missile_shooter.dwEndSlot, param.attacker, is_auto_aming);

        Shoot(_tb_missile_shooter, shootingPoint, targetPoint, shootingOffset, targetOffset, is_auto_aming);
    }

    public void ShootForMissile(ref MissileInfo.SkillOption skill_option, ref ReactionInfo.PARAM param, _TABLE_MISSILE_SHOOTER _tb_missile_shooter, DamageInfo damageInfo, Character target_character, int depth)
    {
        if (_tb_missile_shooter == null) {
            return;
        }

        _TABLE_MISSILE table_missile = TableManager.Inst.m_TABLE_MISSILE.Find(_tb_missile_shooter.dwMissile_index);
        if (table_missile == null) {
            return;
        }

        // A missile fired by another missile is one level deeper and inherits the parent's damage
        // info, with the damage rate replaced by this row's.
        missile_info.depth = depth + 1;
        missile_info.wall_check = true;
        missile_info.target_character = target_character;
        missile_info.Init(ref param, ref skill_option, table_missile, _tb_missile_shooter);
        missile_info.reactionInfo.damageInfo.Copy(damageInfo);
        missile_info.reactionInfo.damageInfo.damage_rate = _tb_missile_shooter.fDamageRate;
        missile_shooter_info.Init(_tb_missile_shooter);

        Vector3 shootingOffset = Vector3.zero;
        Vector3 targetOffset = Vector3.zero;
        Transform shootingPoint = cached_transform;
        Transform targetPoint = null;

        // Passing no character makes the shot start from this shooter's own transform plus the
        // position offset.
        GetShootingPoint(ref shootingPoint, ref shootingOffset, _tb_missile_shooter.vPosition_offset, cached_transform, null, 0);
        GetTargetPoint(ref targetPoint, ref targetOffset, shootingPoint.position + shootingOffset, target_character, (int)_tb_missile_shooter.dwEndSlot, null, target_character != null);

        // This first volley is never auto-aimed, even when a target point was set.
        Shoot(_tb_missile_shooter, shootingPoint, targetPoint, shootingOffset, targetOffset, false);

        // Repeats only when the row gives both a duration and an interval; started by name so
        // Collection can stop it with StopCoroutine("Shoot_Interval").
        if (_tb_missile_shooter.fTime > 0 && _tb_missile_shooter.fShoot_Interval > 0) {
            StartCoroutine("Shoot_Interval", false);
        }
    }

    IEnumerator Shoot_Interval(bool is_auto_aming)
    {
        float startTime = Time.fixedTime;
        float endTime = startTime + missile_shooter_info.tb_missile_shooter.fTime;

        float intervalTime = missile_shooter_info.tb_missile_shooter.fShoot_Interval;

        // The end test runs before each wait: fTime 1 and interval 0.4 give repeat shots at about
        // 0.4, 0.8 and 1.2 seconds after the immediate one. Each repeat turns the aim by the row's
        // angle offset.
        while(endTime > Time.fixedTime) {
            yield return new WaitForSeconds(intervalTime);
            Shoot(missile_shooter_info, is_auto_aming);
            missile_shooter_info.AddAngleOffset();
        }
    }

    public void ShootForScope(ref MissileInfo.SkillOption skill_option, ref ReactionInfo.PARAM param, _TABLE_MISSILE_SHOOTER _tb_missile_shooter, DamageInfo damageInfo, Character target_character, int depth, float radius)
    {
        if (_tb_missile_shooter == null) {
            return;
        }

        _TABLE_MISSILE table_missile = TableManager.Inst.m_TABLE_MISSILE.Find(_tb_missile_shooter.dwMissile_index);
        if (table_missile == null) {
            return;
        }

        missile_info.depth = depth + 1;
        // Scope missiles skip the wall check.
        missile_info.wall_check = false;
        missile_info.target_character = target_character;
        missile_info.Init(ref param, ref skill_option, table_missile, _tb_missile_shooter);
        missile_info.reactionInfo.damageInfo.Copy(damageInfo);
        missile_info.reactionInfo.damageInfo.damage_rate = _tb_missile_shooter.fDamageRate;
        missile_shooter_info.Init(_tb_missile_shooter);

        // The scope path calls Shoot(src, dest) directly, so homing and target types are set here
        // rather than inside the table-driven Shoot.
        SetHommingTarget();
        SetTarget(missile_shooter_info.tb_missile_shooter.dwDamageTarget, ref missile_info.damage_target_type);
        SetTarget(missile_shooter_info.tb_missile_shooter.dwRemoveTarget, ref missile_info.remove_target_type);

        if (_tb_missile_shooter.fTime > 0 && _tb_missile_shooter.fShoot_Interval > 0) {
            StartCoroutine("Shoot_Interval_For_Scope", radius);
        }else {
            ShootForScope(radius);
        }
    }

    void ShootForScope(float radius)
    {
        RaycastHit hit;

        Vector3 offset = Vector3.up*5;
        float distance = missile_shooter_info.tb_missile_shooter.fDistance;

        Vector3 forward = GetDirection(cached_transform.forward, cached_transform.right, cached_transform.up, missile_shooter_info.shooting_angle);

        // Random point in a square of side 2*radius around the shooter; a downward ray from 5
        // units above, 10 units long, snaps it onto the floor when one is found.
        Vector3 src = cached_transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f))*radius;

        if (Physics.Raycast(src + offset, -Vector3.up, out hit, 10, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor)) {
            src = hit.point;
        }

        Vector3 dest = src;
        // dir is the start point: fDistance back along the aim direction, so the missile travels
        // along that direction and ends on the ground point.
        Vector3 dir = dest - forward * distance;

        Shoot(dir, dest);
    }

    IEnumerator Shoot_Interval_For_Scope(float radius)
    {
        float startTime = Time.fixedTime;
        float endTime = startTime + missile_shooter_info.tb_missile_shooter.fTime;
        float intervalTime = missile_shooter_info.tb_missile_shooter.fShoot_Interval;

        // Unlike Shoot_Interval, this fires first and then waits.
        while(endTime > Time.fixedTime) {
            ShootForScope(radius);
            yield return new WaitForSeconds(intervalTime);
        }
    }

    void Shoot(Info _missile_shooter_info, bool is_auto_aming)
    {
        Shoot(_missile_shooter_info.tb_missile_shooter, _missile_shooter_info.ShootingPoint, _missile_shooter_info.TargetPoint, _missile_shooter_info.ShootingOffset, _missile_shooter_info.TargetOffset, is_auto_aming);
    }

    protected void Shoot(_TABLE_MISSILE_SHOOTER _tb_missile_shooter, Transform shootingPoint, Transform targetPoint, Vector3 shootingOffset, Vector3 targetOffset, bool is_auto_aming)
    {
        // Reactivates a shooter that Collection deactivated, and stores the points so Shoot(Info,
        // bool) can replay them on later volleys.
        gameObject.SetActive(true);

        missile_shooter_info.ShootingPoint = shootingPoint;
        missile_shooter_info.ShootingOffset = shootingOffset;
        missile_shooter_info.TargetPoint = targetPoint;
        missile_shooter_info.TargetOffset = targetOffset;

        SetHommingTarget();
        SetTarget(missile_shooter_info.tb_missile_shooter.dwDamageTarget, ref missile_info.damage_target_type);
        SetTarget(missile_shooter_info.tb_missile_shooter.dwRemoveTarget, ref missile_info.remove_target_type);
        // Fans are built on this shooter's own axes, not on the shooting point's.
        Shoot(cached_transform.forward, cached_transform.right, cached_transform.up, is_auto_aming);
    }

    protected void Shoot(Vector3 forward, Vector3 right, Vector3 up, bool is_auto_aming)
    {
        if (missile_shooter_info.tb_missile_shooter == null) {
            return;
        }

        if (missile_shooter_info.ShootingPoint == null) {
            missile_shooter_info.ShootingPoint = cached_transform;
        }

        // Missile count is the row's count plus any extra from the skill option.
        uint count = missile_shooter_info.tb_missile_shooter.dwCount + missile_info.skill_option.add_count;

        if (count == 1) {
            if (is_auto_aming == true && missile_shooter_info.TargetPoint != null) {
                ShootTarget(forward, right, up);
            }else {
                Shoot(forward, right, up);
            }
        }else {
            float AngleHalf = missile_shooter_info.GetMultiMissileAngleHalf();
            float anglePerMissile = missile_shooter_info.GetAnglePerMissile((int)count);

            Vector3 direction = forward;
            Vector3 direction_r = forward;

            // The vertical correction toward the target is computed once from the unrotated
            // forward and applied to every missile in the fan.
            Quaternion result_angle = ShootTargetAngle(forward);

            for (int i=0; i<count; ++i) {
                // Example: 3 missiles over 90 degrees turn forward by -45, 0 and 45 degrees around
                // up; right is turned too, so pitch later uses each fan direction's own axis.
                Quaternion startRot = Quaternion.AngleAxis(anglePerMissile*i - AngleHalf, up);
                direction = startRot * forward;
                direction_r = startRot * right;
                if (is_auto_aming == true && missile_shooter_info.TargetPoint != null) {
                    ShootTarget(direction, direction_r, up, result_angle);
                }else {
                    Shoot(direction, direction_r, up);
                }
            }
        }
    }

    protected Quaternion ShootTargetAngle(Vector3 forward)
    {
        Vector3 target_direction = missile_shooter_info.GetTargetPosition() - missile_shooter_info.GetShootingPosition();
        Vector3 target_direction_2d = target_direction;
        Vector3 direction_2d = forward;
        direction_2d.y = target_direction_2d.y = 0f;
        return ShootTargetAngle(target_direction, target_direction_2d, direction_2d);
    }

    /// <summary>
    /// Builds the vertical correction toward the target. Example: forward (0,0,1) and target
    /// direction (0,3,4): the flattened dot is 4, rebuilding (0,3,4), so the rotation is about
    /// 36.87 degrees around Cross((0,0,1),(0,3,4)) = (-3,0,0). A target behind the direction
    /// (negative dot) gets a fixed 90 degrees.
    /// </summary>
    protected Quaternion ShootTargetAngle(Vector3 target_direction, Vector3 target_direction_2d, Vector3 direction_2d)
    {
        float cos_radian = Vector3.Dot(direction_2d, target_direction_2d);
        float y = target_direction.y;
        target_direction = direction_2d * cos_radian;
        target_direction.y = y;

        float radian = cos_radian < 0 ? 90 : Vector3.Angle(direction_2d, target_direction);
        Vector3 axis = Vector3.Cross(direction_2d, target_direction);
        return Quaternion.AngleAxis(radian, axis);
    }

    protected void ShootTarget(Vector3 forward, Vector3 right, Vector3 up)
    {
        Quaternion rotation = ShootTargetAngle(forward);
        ShootTarget(forward, right, up, rotation);
    }

    protected void ShootTarget(Vector3 forward, Vector3 right, Vector3 up, Quaternion rotation)
    {
        Vector3 target = missile_shooter_info.GetTargetPosition() - missile_shooter_info.GetShootingPosition();
        Vector3 direction = GetDirection(forward, right, up, missile_shooter_info.shooting_angle);
        // The range is capped at the target's distance, so a closer target is not overshot.
        Shoot(rotation * direction, Mathf.Min(target.magnitude, missile_shooter_info.tb_missile_shooter.fDistance));
    }

    protected void Shoot(Vector3 forward, Vector3 right, Vector3 up)
    {
        Vector3 direction = GetDirection(forward, right, up, missile_shooter_info.shooting_angle);
        Shoot(direction, missile_shooter_info.tb_missile_shooter.fDistance);
    }

    protected void Shoot(Vector3 direction, float distance)
    {
        Vector3 src = missile_shooter_info.GetShootingPosition();
        Vector3 dest = src + direction.normalized*distance;

        RaycastHit hit;
        // For end slot 100 the end point is dropped onto the floor below it (ray from one unit
        // above, 50 units down), and the shot is re-aimed at that ground point while keeping the
        // same length.
        if (missile_shooter_info.tb_missile_shooter.dwEndSlot == 100 && Physics.Raycast(dest + Vector3.up, Vector3.down, out hit, 50f, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor)) {
            direction = hit.point - src;
            dest = src + direction.normalized*distance;
        }

        Shoot(src, dest);
    }

    protected void Shoot(Vector3 src, Vector3 dest)
    {
        // The same missile_info is passed for every missile of a volley; only the positions and
        // distance change between calls.
        missile_info.src_pos = src;
        missile_info.dest_pos = dest;
        missile_info.distance = 0;

        MissileMng.Inst.ShootMissile(missile_info);
    }

    protected void SetHommingTarget()
    {
        Character attacker = missile_info.reactionInfo.Attacker;
        uint slot = missile_shooter_info.tb_missile_shooter.dwEndSlot;

        // NONE clears the homing target, ALLY homes on the attacker's own end slot, TARGET on that
        // slot of the attacker's sight target; other values leave missile_info.target unchanged.
        switch (missile_shooter_info.tb_missile_shooter.dwHommingTarget) {
            case (uint)_TABLE_SKILL.TARGET_TYPE.NONE: {
                missile_info.target = null;
                break;
            }
            case (uint)_TABLE_SKILL.TARGET_TYPE.ALLY: {
                if (attacker) {
                    missile_info.target = attacker.slots.Get(slot).gameObject;
                }else {
                    missile_info.target = null;
                }
                break;
            }
            case (uint)_TABLE_SKILL.TARGET_TYPE.TARGET: {
                if (attacker && attacker.sight && attacker.sight.Target) {
                    missile_info.target = attacker.sight.Target.slots.Get(slot).gameObject;
                }else {
                    missile_info.target = null;
                }
                break;
            }
        }
    }

    protected void SetTarget(uint _type, ref uint _target_type)
    {
        Character attacker = missile_info.reactionInfo.Attacker;

        // Maps the table's target kind to the missile script's, falling back to NONE when the
        // attacker, or for TARGET its sight target, is missing; other values leave _target_type
        // unchanged.
        switch (_type) {
            case (uint)_TABLE_SKILL.TARGET_TYPE.NONE: {
                _target_type = (uint)EventMissileScriptApply._TARGET_TYPE.NONE;
                break;
            }
            case (uint)_TABLE_SKILL.TARGET_TYPE.ALLY : {
                if (attacker) {
                    _target_type = (uint)EventMissileScriptApply._TARGET_TYPE.ALLY;
                }else {
                    _target_type = (uint)EventMissileScriptApply._TARGET_TYPE.NONE;
                }
                break;
            }
            case (uint)_TABLE_SKILL.TARGET_TYPE.TARGET: {
                if (attacker && attacker.sight != null && attacker.sight.Target != null) {
                    _target_type = (uint)EventMissileScriptApply._TARGET_TYPE.TARGET;
                }else {
                    _target_type = (uint)EventMissileScriptApply._TARGET_TYPE.NONE;
                }
                break;
            }
        }
    }

    public void Collection()
    {
        // Stops the repeat started by ShootForMissile before the shooter is hidden; it is handed
        // back only while MissileMng.Get returns an instance.
        StopCoroutine("Shoot_Interval");
        gameObject.SetActive(false);
        if (MissileMng.Get) {
            MissileMng.Get.MissileShooterCollection(this);
        }
    }

    public void CollectionDelay(float delay)
    {
        // Calls Collection by name after delay seconds.
        Invoke("Collection", delay);
    }
}

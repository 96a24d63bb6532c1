/*
 * Pulls a character back toward an anchor when it strays too far: the assigned return_target if
 * there is one, otherwise the position recorded on revive. IsPossible compares the distance with a
 * limit and, when a return is due, caches the destination from GetReturnPosition in
 * return_position_calc. Process then moves the character toward that point. The first Process call
 * of a return switches off target AI, subscribes On_Goal and On_Damage, and stops move-speed
 * updates. On_Goal undoes all three, and positive damage cancels the return before planning it
 * again, with is_returen marking the span in between.
 */
using UnityEngine;

public class AIReturn : AIBase
{
    public enum TARGET_TYPE
    {
        BIRTH_POSITION,     // 탄생 위치를 기준으로 한다.
        PLAYER_OR_BOSS,     // 에너미는 보스, 플레이어는 플레이어를 기준으로한다.
    };

    public Character return_target = null;
    public float     IdleLimitDistance;
    public float     OtherLimitDistance;
    public float     ReturnDistance;
    public TARGET_TYPE target_type = TARGET_TYPE.PLAYER_OR_BOSS;

    public  float       move_speed_weight;

    private bool        is_returen = false;
    private Vector3     birth_position = Vector3.zero;
    private Vector3     return_position_calc = Vector3.zero;
    private NavMeshPath nav_mesh_path = new NavMeshPath();

    /// <summary>
    /// Idle or already-returning characters use IdleLimitDistance, others OtherLimitDistance; with
    /// Idle 3 and Other 6, an idle character 4 away starts a return while a busy one at 4 does not.
    /// </summary>
    float limit_distance
    {
        get
        {
            if (is_returen == true || character.IsIdle() == true)
                return IdleLimitDistance;

            return OtherLimitDistance;
        }
    }

    /// <summary>
    /// The anchor the distance limits are measured from; it falls back to the revive position when
    /// no return_target is set.
    /// </summary>
    Vector3 return_position
    {
        get
        {
            if (return_target != null)
                return return_target.cached_transform.position;

            return birth_position;
        }
    }

    void OnDestroy()
    {
        if (character != null)
        {
            character.On_Goal    -= On_Goal;
            character.On_Damage  -= On_Damage;
            character.On_Revive  -= On_Revive;
        }
    }

    public override void StartDeferred()
    {
        base.StartDeferred();

        if (character)
        {
            // Records the current position as the birth position before subscribing, so each later
            // revive overwrites it.
            On_Revive(character);
            character.On_Revive += On_Revive;

            // Only fills an empty return_target. A player character takes index 0 of its own
            // player entry; a non-player, or any character when no PlayerRegister exists, takes
            // the boss's character.
            if (return_target == null && target_type == TARGET_TYPE.PLAYER_OR_BOSS)
            {
                if(SingletonBase<PlayerRegister>.Get && character.info.is_player)
                {
                    Player player = SingletonBase<PlayerRegister>.Get.GetPlayer((uint)character.info.player_id, character.info.team_id, 0);

                    if(player)
                    {
                        return_target = player.character;
                    }
                }
                else if(SingletonBase<EnemyMng>.Get)
                {
                    Enemy boss = SingletonBase<EnemyMng>.Get.GetBoss();

                    if(boss)
                    {
                        return_target = boss.character;
                    }
                }                
            }
        }        
    }

    public override bool IsPossible()
    {
        if (character == null || character.IsOnFloor() == false || base.IsPossible() == false)
            return false;

        // Under PLAYER_OR_BOSS a missing or inactive anchor blocks the return; BIRTH_POSITION has
        // no such check.
        switch(target_type)
        {
            case TARGET_TYPE.PLAYER_OR_BOSS:
            {
                if (return_target == null || return_target.isActiveAndEnabled == false)                
                    return false;
                
                break;
            }
        }

        Vector3 my_position = cached_transform.position;
        Vector3 diff_position = return_position - my_position;
        float diff_distance = diff_position.magnitude;
        // Inside the limit no return is needed.
        if (limit_distance > diff_distance)            
            return false;

        // Cached for Process; a destination under 0.1 away counts as already reached.
        return_position_calc = GetReturnPosition();

        diff_distance = Vector3.Distance(return_position_calc, my_position);
        if (diff_distance < 0.1f)
            return false;

        return true;
    }

    public override void Process()
    {        
        Vector3 move_vector = return_position_calc - cached_transform.position;
        move_vector.y = 0f;
        // A blocked move ends the return at once through On_Goal.
        if (character.IsMovePossible(move_vector) == false)
        {
            On_Goal();
        }
        else
        {
            if (is_returen == false)
            {
                is_returen = true;
                SetEnabledTargetAI(false);

                character.On_Goal   += On_Goal;
                character.On_Damage += On_Damage;
                character.info.is_move_speed_update = false;
            }

            float diff_distance = move_vector.magnitude;
            // Mathf.Lerp clamps its factor to 0..1, so the weight stays between 0.9 and 1.3; with
            // Idle 3, Other 6 and 4.5 to go, the factor is 0.5 and the weight 1.1.
            move_speed_weight = Mathf.Lerp(0.9f, 1.3f, (diff_distance - IdleLimitDistance) / (OtherLimitDistance - IdleLimitDistance));
            // Speed is the anchor's base speed times the weight, so a farther character moves
            // faster; with no return_target the speed is left unchanged.
            if (return_target)
                character.SetMoveSpeed(return_target.info.move_speed_origin * move_speed_weight, move_speed_weight, true, false);

            character.Move(return_position_calc);
        }
    }

    Vector3 GetReturnPosition()
    {
        Vector3 calc_return_position = birth_position;

        // Registers with the anchor's AttackerPosition to get a slot point around it, at the two
        // radii plus 0.1 or at ReturnDistance, whichever is larger.
        if (return_target)
        {
            return_target.attacker_position.Add(character);
            calc_return_position = return_target.attacker_position.GetPosition(character, Mathf.Max(return_target.radius + character.radius + 0.1f, ReturnDistance));
        }

        float out_distance = 0f;
        if ( character && character.nav_agent)
        {            
            // A path with fewer than two corners counts as unreachable; the anchor itself is tried
            // next, and if that also fails the raw anchor position is used.
            character.nav_agent.CalculatePath(calc_return_position, nav_mesh_path);
            if (nav_mesh_path.corners.Length < 2)
            {
                character.nav_agent.CalculatePath(return_position, nav_mesh_path);
                if (nav_mesh_path.corners.Length < 2)
                    calc_return_position = return_position;
                else
                    calc_return_position = GetNavPosition(nav_mesh_path, 0f, out out_distance);                
            }
            else
            {
                calc_return_position = GetNavPosition(nav_mesh_path, 0f, out out_distance);
            }
        }

        return character.GetWarpPosition(calc_return_position, (calc_return_position - cached_transform.position).normalized);
    }
        
    public void On_Goal()
    {
        if (character == null)
            return;

        SetEnabledTargetAI(true);
        
        character.On_Goal   -= On_Goal;
        character.On_Damage -= On_Damage;
        character.info.is_move_speed_update = true;
        is_returen = false;
    }

    /// <summary>
    /// Positive damage during a return releases the handlers and the speed lock, then Process
    /// restarts the return toward the same cached point.
    /// </summary>
    void On_Damage(Character defender, Character attacker, int damage)
    {
        if (is_returen == true && damage > 0)
        {
            is_returen = false;
            character.On_Goal    -= On_Goal;
            character.On_Damage  -= On_Damage;
            character.info.is_move_speed_update = true;

            Process();
        }
    }
    
    void On_Revive(Character character)
    {        
        Vector3 my_position = character.cached_transform.position;
        // A zero position is ignored, keeping the previous birth position.
        if (my_position == Vector3.zero)
            return;

        birth_position = my_position;
    }

    /// <summary>
    /// Re-enabling target AI on each enable means a return left unfinished while disabled does not
    /// keep it switched off.
    /// </summary>
    void OnEnable()
    {
        SetEnabledTargetAI(true);
    }

    /// <summary>
    /// Does nothing when no AI controller is attached.
    /// </summary>
    void SetEnabledTargetAI(bool enabled)
    {
        if (m_AIController == null)
            return;

        m_AIController.SetEnabledTargetAI(enabled);
    }
}

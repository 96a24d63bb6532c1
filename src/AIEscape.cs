/*
 * Moves a character away from its target while the target is between MinDistance and MaxDistance.
 * GetEscapeDirection casts four short wall rays from one unit above the character and picks one of
 * the four directions. The rays follow the previous escape heading, the line straight away from
 * the target, and two sideways turns of that line. CalcDirectionEscape either snaps to the pick or
 * blends toward it, depending on the elapsed time. The smoothed heading persists in
 * direction_escape, becomes one of the next call's candidates, and Process turns it into a move
 * target ahead of the character.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIEscape : AIBase
{
    /// <summary>
    /// One candidate direction and how far its wall ray got; the four pooled instances are
    /// overwritten in place on every call rather than reallocated.
    /// </summary>
    public class DIRECTION_INFO
    {
        public float distance;
        public Vector3 direction;
    }

    /// <summary>
    /// Awake fills this with exactly four entries, and GetEscapeDirection indexes slots 0 to 3
    /// while Random.Range(0, 4) picks among them, so the count must stay four.
    /// </summary>
    List<DIRECTION_INFO> direction_infos = new List<DIRECTION_INFO>(4);

    public float MaxDistance;
    public float MinDistance;

    /// <summary>
    /// Current smoothed escape heading; a zero value means no heading yet, which GetEscapeDirection
    /// scores as a fully blocked candidate.
    /// </summary>
    private Vector3 direction_escape;

    /// <summary>
    /// The random pick among clear directions may change only after this time, so the character
    /// holds one random heading for 0.5 to 1 seconds.
    /// </summary>
    private float next_random_time;
    private int random_index;

    public int SortByDistance(DIRECTION_INFO a, DIRECTION_INFO b)
    {
        return a.distance.CompareTo(b.distance);
    }

    public int SortByDistanceReverse(DIRECTION_INFO a, DIRECTION_INFO b)
    {
        return b.distance.CompareTo(a.distance);
    }

    protected override void Awake()
    {
        base.Awake();
        
        direction_infos.Add(new DIRECTION_INFO());
        direction_infos.Add(new DIRECTION_INFO());
        direction_infos.Add(new DIRECTION_INFO());
        direction_infos.Add(new DIRECTION_INFO());
    }

    void Start()
    {
        Init();
    }

    public override bool IsPossible()
    {
        if (false == base.IsPossible() || target == null ||
            character == null || character.IsMovePossible(character.cached_transform.forward, false) == false)
            return false;

        Vector3 dir = target.cached_transform.position - cached_transform.position;
        // The range test is inclusive at both ends: with MinDistance 2 and MaxDistance 10, a
        // target exactly 10 away still qualifies.
        if (MinDistance <= dir.magnitude && dir.magnitude <= MaxDistance)
        {
            return true;
        }
        return false;
    }
    public override void Process()
    {
        if (target == null ||
            character == null || character.nav_agent == null)
            return;

        float deltime = Time.time - m_LastUpdateTime;
        CalcDirectionEscape(deltime);

        // With move_speed 4, deltime 0.1 and m_UpdateTerm 0.2, the target lies 4 × 0.2 × 2 = 1.6
        // units along the heading; a zero heading leaves the target on the current position.
        Vector3 nextPosition = cached_transform.position + (direction_escape.normalized * character.info.move_speed * Mathf.Max(deltime, m_UpdateTerm) * 2f);
        character.Move(nextPosition, false, false, false, false);
    }

    void CalcDirectionEscape(float deltaTime)
    {
        // Clamping to 0.5 keeps both the probe length in GetEscapeDirection and the Lerp factor
        // below bounded.
        deltaTime = Mathf.Min(deltaTime, 0.5f);

        //너무 큰 시간이 들어오면
        if (deltaTime > 0.3f)
        {
            // Zeroing first makes GetEscapeDirection skip the stale heading's ray and score that
            // slot as 0, so after a long gap the old heading cannot be picked as most open.
            direction_escape = Vector3.zero;
            direction_escape = GetEscapeDirection(deltaTime);
        }
        else
        {
            // The blend factor is twice the elapsed time: at 0.1 seconds the heading moves 20%
            // toward the new pick, at 0.3 it would move 60%.
            direction_escape = Vector3.Lerp(direction_escape, GetEscapeDirection(deltaTime), deltaTime * 2f);
        }
    }

    private Vector3 GetEscapeDirection(float deltaTime)
    {
        Vector3 currentPosition = cached_transform.position;
        Vector3 top_position = currentPosition + Vector3.up;
        // Flattened to the horizontal plane so all rays run level from one unit above the
        // character's position.
        Vector3 direction = currentPosition - target.cached_transform.position;
        direction.y = 0f;

        Vector3 direction2 = (direction);
        Vector3 direction3 = (direction);
        // The two side candidates come from turning the away direction by -π/2 and +π/2 radians
        // through MathUtil.RotateY.
        MathUtil.RotateY(ref direction2, -Mathf.PI * 90f / 180f);
        MathUtil.RotateY(ref direction3, Mathf.PI * 90f / 180f);

        // Only a ray hit overwrites these, so a ray that reaches no wall keeps 20.
        float dist_direction_escape = 20f;
        float dist_direction_forward = 20f;
        float dist_direction_left = 20f;
        float dist_direction_right = 20f;
        // Probe length is radius plus one step of travel plus a random 1 to 3 units; radius 0.5,
        // speed 4 and deltaTime 0.25 give between 2.5 and 4.5.
        float distcheck = character.radius + (character.info.move_speed * deltaTime) + Random.Range(1f, 3f);
        RaycastHit hit;

        if (direction_escape != Vector3.zero)
        {
            if (Physics.Raycast(top_position, direction_escape, out hit, distcheck, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall))
            {
                dist_direction_escape = Vector3.Distance(top_position, hit.point);
            }
        }
        else {
            dist_direction_escape = 0f;
        }
        if (Physics.Raycast(top_position, direction, out hit, distcheck, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall))
        {
            dist_direction_forward = Vector3.Distance(top_position, hit.point);
        }

        if (Physics.Raycast(top_position, direction2, out hit, distcheck, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall))
        {
            dist_direction_left = Vector3.Distance(top_position, hit.point);
        }
        if (Physics.Raycast(top_position, direction3, out hit, distcheck, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall))
        {
            dist_direction_right = Vector3.Distance(top_position, hit.point);
        }

        direction_infos[0].distance = dist_direction_escape;
        direction_infos[0].direction = direction_escape;
        direction_infos[1].distance = dist_direction_forward;
        direction_infos[1].direction = direction;
        direction_infos[2].distance = dist_direction_left;
        direction_infos[2].direction = direction2;
        direction_infos[3].distance = dist_direction_right;
        direction_infos[3].direction = direction3;
        
        Vector3 currentDir = direction;
        // With all four clear the character wanders among them on the random timer, and with all
        // four blocked it turns back toward the target. Otherwise the list is sorted by hit
        // distance, longest first, and the most open one is taken. A distance exactly equal to
        // distcheck counts as neither clear nor blocked.
        if (dist_direction_escape > distcheck && dist_direction_forward > distcheck && dist_direction_left > distcheck && dist_direction_right > distcheck)
        {
            //on random timer
            if (next_random_time < Time.time)
            {
                random_index = Random.Range(0, 4);
                next_random_time = Time.time + Random.Range(0.5f, 1f);
            }
            currentDir = direction_infos[random_index].direction;
        }
        else if (dist_direction_escape < distcheck && dist_direction_forward < distcheck && dist_direction_left < distcheck && dist_direction_right < distcheck)
        {
            currentDir = -currentDir;
        }
        else
        {
            // The sort reorders the pooled entries in place, but every slot's fields are rewritten
            // by index at the start of each call, so the order only affects this call's choice.
            direction_infos.Sort(SortByDistanceReverse);
            currentDir = direction_infos[0].direction;
        }

        return currentDir;
    }


    #region Debugging
    void OnDrawGizmos()
    {
        if (target == null ||
            character == null || character.nav_agent == null)
            return;

        // Draws the current escape heading as a cyan line MaxDistance long, only once a target,
        // character and nav agent exist.
        Vector3 direction = direction_escape;
        direction.y = 0f;

        //visual
        Vector3 endpoint = cached_transform.position + direction_escape.normalized * MaxDistance;
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(cached_transform.position, endpoint);
    }

    #endregion
}

/*
 * Walks a character through an ordered list of waypoints, pausing a random PatrolTerm_Min to
 * PatrolTerm_Max seconds at each one. A slot can also hold alternative points in
 * patrolWayMultiPoints, and CreateRandomPointIndex draws one per slot. GetPatrolPos prefers that
 * drawn point over the plain waypoint. Process advances wayPointIndex on arrival, wrapping when
 * loop is set, or otherwise staying on the last point and raising On_End. Nearest-waypoint
 * searches reposition the index at start and whenever the sight component drops a target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AIPatrol : AIBase
{
    /// <summary>
    /// Holds one slot's alternative points; GetPatrolPos reads value[random_point_index[slot]].
    /// </summary>
    [Serializable]
    public class WayPoints
    {
        public Transform[] value;
    }
    public Transform[] patrolWayPoints = null;
    public WayPoints[] patrolWayMultiPoints = null;
    public bool loop = true;
    public bool immediate_rotation = false;
    public bool near_waypoint_search = false;
    public bool near_waypoints_next = false;
    public float PatrolTerm_Min = 1f;
    public float PatrolTerm_Max = 3f;

    public int wayPointIndex = 0;
    /// <summary>
    /// Time when the dwell at the current waypoint ends; 0 means no waypoint has been reached yet,
    /// so the first arrival does not advance the index.
    /// </summary>
    private float NextPatrolTime = 0f;

    /// <summary>
    /// One chosen alternative per patrolWayMultiPoints slot; it must be rebuilt whenever that array
    /// changes, as StartDeferred and Set do.
    /// </summary>
    List<int> random_point_index = new List<int>();

    public delegate void EndHandler();
    public EndHandler On_End = null;
    /// <summary>
    /// Draws the alternatives and snaps the index to the nearest waypoint before patrolling, then
    /// repeats that snap each time sight removes a target until OnDestroy unsubscribes.
    /// </summary>
    override public void StartDeferred()
    {
        base.StartDeferred();
        CreateRandomPointIndex();
        NearWaypointSearch(null);
        if (character != null && near_waypoint_search && sight != null)
        {
            sight.On_TargetRemove += NearWaypointSearch;
        }
    }
    void OnDestroy()
    {
        if (near_waypoint_search && sight != null)
        {
            sight.On_TargetRemove -= NearWaypointSearch;
        }
    }
    public void Set(AIPatrol other)
    {
        Set(other.loop, other.wayPointIndex, other.patrolWayPoints, other.patrolWayMultiPoints);
    }
    public void Set(bool _loop, int _wayPointIndex, Transform[] _patrolWayPoints, WayPoints[] _patrolWayMultiPoints)
    {
        loop = _loop;
        wayPointIndex = _wayPointIndex;
        // Clone copies only the arrays, so the Transform references stay shared with the source.
        patrolWayPoints = _patrolWayPoints == null ? null : (Transform[])_patrolWayPoints.Clone();
        patrolWayMultiPoints = _patrolWayMultiPoints == null ? null : (WayPoints[])_patrolWayMultiPoints.Clone();

        CreateRandomPointIndex();
    }
    public void Clear()
    {
        // random_point_index is not rebuilt here; Process stays idle while patrolWayPoints is
        // null.
        loop = false;
        wayPointIndex = 0;
        patrolWayPoints = null;
        patrolWayMultiPoints = null;
    }
    public override void Process()
    {
        if (patrolWayPoints == null || patrolWayPoints.Length <= 0 || character.nav_agent == null)
            return;

        // The arrival radius is at least 1 unit and is compared against the horizontal distance
        // from GetDistance.
        float minDistance = Mathf.Max(1f, character.nav_agent.stoppingDistance);
        float distance = GetDistance(wayPointIndex);
        if (distance <= minDistance)
        {
            if (NextPatrolTime <= Time.fixedTime)
            {
                if (NextPatrolTime != 0)
                {
                    wayPointIndex++;
                }

                if (wayPointIndex >= patrolWayPoints.Length)
                {
                    if (loop)
                    {
                        wayPointIndex = 0;
                    }
                    else
                    {
                        // Without loop the index stays on the last waypoint and On_End is raised;
                        // if the character already stands there, nothing more happens in this
                        // call.
                        wayPointIndex = patrolWayPoints.Length - 1;
                        if (On_End != null)
                        {
                            On_End();
                        }

                        distance = GetDistance(wayPointIndex);
                        if (distance <= minDistance)
                        {
                            return;
                        }
                    }
                }
                if (patrolWayPoints[wayPointIndex] != null)
                {
                    //patrol 중일 때
                    MoveToWayPoint();
                }
                NextPatrolTime = Time.fixedTime + UnityEngine.Random.Range(PatrolTerm_Min, PatrolTerm_Max);
            }
            else
            {
                // While still dwelling, the move is reissued only if the character reports it has
                // not reached its goal.
                if (!character.IsGoal())
                {
                    MoveToWayPoint();
                }
            }
        }
        else
        {
            // While away from the waypoint, the dwell timer is pushed forward on every call, so
            // the pause effectively starts from arrival.
            NextPatrolTime = Time.fixedTime + UnityEngine.Random.Range(PatrolTerm_Min, PatrolTerm_Max);
            MoveToWayPoint();
        }
    }

    private Vector3 GetPatrolPos(int _wayPointIndex)
    {
        // A null drawn point falls through to patrolWayPoints; with neither, the character's own
        // position is returned, which GetDistance then reports as 0.
        if (patrolWayMultiPoints != null && patrolWayMultiPoints.Length > _wayPointIndex && patrolWayMultiPoints[_wayPointIndex].value.Length > 0)
        {
            int point_index = random_point_index[_wayPointIndex];
            if (patrolWayMultiPoints[_wayPointIndex].value[point_index] != null)
            {
                return patrolWayMultiPoints[_wayPointIndex].value[point_index].position;
            }
        }
        if (patrolWayPoints != null && patrolWayPoints.Length > _wayPointIndex && patrolWayPoints[_wayPointIndex] != null)
        {
            return patrolWayPoints[_wayPointIndex].position;
        }
        return character.cached_transform.position;
    }
    public Vector3 GetCurrPatrolPos()
    {
        return GetPatrolPos(wayPointIndex);
    }
    public Vector3 GetPrevPatrolPos()
    {
        // Falls back to the current waypoint when there is no previous index, for example at index
        // 0.
        if (patrolWayPoints != null && Util.IsOutOfIndex(patrolWayPoints.Length, (wayPointIndex - 1)) == false)
        {
            return GetPatrolPos((wayPointIndex - 1));
        }
        return GetPatrolPos(wayPointIndex);
    }
    public Vector3 GetNearNextPatrolPos()
    {
        int nearIndex = NearWayPointSearch(true, false);
        return GetPatrolPos(nearIndex);
    }
    public Vector3 GetNearCurrPatrolPos()
    {
        int nearIndex = NearWayPointSearch(false, false);
        return GetPatrolPos(nearIndex);
    }
    public Vector3 GetNearPrevPatrolPos()
    {
        int nearIndex = NearWayPointSearch(false, true);
        return GetPatrolPos(nearIndex);
    }
    private float GetDistance(int _wayPointIndex)
    {
        if (character == null)
            return 0f;
        Vector3 charPos = character.cached_transform.position;
        Vector3 toPos = GetPatrolPos(_wayPointIndex);
        toPos.y = charPos.y = 0f;
        return UnityEngine.Vector3.Distance(toPos, charPos);
    }
    private void MoveToWayPoint()
    {
        Move();
    }

    private void Move()
    {
        // A non-null plain waypoint is required at the index even when the position comes from a
        // multi-point slot.
        if (patrolWayPoints[wayPointIndex] != null)
        {
            Vector3 toPos = GetPatrolPos(wayPointIndex);
            character.Move(toPos, false, false, immediate_rotation, true);
        }
    }

    /// <summary>
    /// The parameter matches the sight's target-removed event and is not used.
    /// </summary>
    public void NearWaypointSearch(Character character)
    {
        if (!near_waypoint_search)
        {
            return;
        }
        wayPointIndex = NearWayPointSearch(near_waypoints_next, false);
    }

    public int NearWayPointSearch(bool near_way_next, bool near_way_prev)
    {
        if (patrolWayPoints == null)
        {
            return wayPointIndex;
        }
        int num_way_points = patrolWayPoints.Length;
        if (num_way_points == 0)
        {
            return wayPointIndex;
        }

        // The current index is replaced only on a strictly shorter distance, so ties keep the
        // earlier candidate.
        int nearest = wayPointIndex;
        float nearest_dist = GetDistance(wayPointIndex);
        for (int i = 0; i < num_way_points; i++)
        {
            float tmp_dist = GetDistance(i);
            if (nearest_dist > tmp_dist)
            {
                nearest_dist = tmp_dist;
                nearest = i;
            }
        }

        // The result shifts one step only when exactly one flag is set and the shifted index is in
        // range; with 5 waypoints, nearest 4 and next requested, it stays 4.
        if (near_way_next && !near_way_prev)
        {
            if (!Util.IsOutOfIndex(num_way_points, (nearest + 1)))
            {
                nearest += 1;
            }
        }
        else if (!near_way_next && near_way_prev)
        {
            if (!Util.IsOutOfIndex(num_way_points, (nearest - 1)))
            {
                nearest -= 1;
            }
        }

        return nearest;
    }

    public void CreateRandomPointIndex()
    {
        random_point_index.Clear();

        if (patrolWayMultiPoints != null)
        {
            int maxlen = patrolWayMultiPoints.Length;
            for (int i = 0; i < maxlen; ++i)
            {
                // Integer Random.Range excludes the maximum, so each pick lies in 0 to Length-1;
                // an empty slot stores 0, which GetPatrolPos never reads because it checks Length
                // > 0 first.
                random_point_index.Add(UnityEngine.Random.Range(0, patrolWayMultiPoints[i].value.Length));
            }
        }
    }
}

/*
 * Inspector arrays of transforms and patrol waypoint sets, empty by default.
 */
using UnityEngine;

public class CreateTransforms : MonoBehaviour
{
    public Transform[] transforms = new Transform[0];
    public AIPatrol.WayPoints[] patrolWayPoints = new AIPatrol.WayPoints[0];
}

// Stand-in for the Unity engine: NavMeshAgent, NavMeshPath and NavMesh. Plain: there is no baked
// mesh, so every point is on it, a path is the straight line to the target, and an agent moves only
// when it is told to (Warp, Move).
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = System.Math.Min(results.Length, m_Corners.Length);
            System.Array.Copy(m_Corners, results, n);
            return n;
        }
        public void ClearCorners() { m_Corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }

        internal void Straight(Vector3 from, Vector3 to)
        {
            m_Corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            path.Straight(sourcePosition, targetPosition);
            return true;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.zero, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1, hit = false };
            return false;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            return false;
        }

        public static int GetNavMeshLayerFromName(string layerName) { return layerName == "Default" || layerName == "Walkable" ? 0 : -1; }
        public static int GetAreaFromName(string areaName) { return GetNavMeshLayerFromName(areaName); }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3[] m_Corners = new Vector3[0];
        NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;
        Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority { get; set; } = 50;
        public int walkableMask { get; set; } = -1;
        public int areaMask { get { return walkableMask; } set { walkableMask = value; } }
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity { get { return Vector3.zero; } }
        public bool isStopped { get; set; }
        public bool isOnNavMesh { get { return enabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        public bool pathPending { get { return false; } }
        public bool isPathStale { get { return false; } }
        public bool hasPath { get { return m_Corners.Length > 0; } }
        public NavMeshPathStatus pathStatus { get { return m_Status; } }
        public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
        public Vector3 steeringTarget { get { return hasPath ? m_Destination : transform.position; } }

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        public NavMeshPath path
        {
            get { NavMeshPath p = new NavMeshPath(); p.m_Corners = (Vector3[])m_Corners.Clone(); p.status = m_Status; return p; }
            set { SetPath(value); }
        }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_Corners = new[] { transform.position, target };
            m_Status = NavMeshPathStatus.PathComplete;
            isStopped = false;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            m_Corners = path.corners;
            m_Status = path.status;
            if (m_Corners.Length > 0) m_Destination = m_Corners[m_Corners.Length - 1];
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.Straight(transform.position, targetPosition);
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset) { transform.position += offset; }
        public void ResetPath() { m_Corners = new Vector3[0]; m_Status = NavMeshPathStatus.PathInvalid; }
        public void Stop() { isStopped = true; velocity = Vector3.zero; }
        public void Stop(bool stopUpdates) { Stop(); }
        public void Resume() { isStopped = false; }
        public void CompleteOffMeshLink() { }
        public bool SamplePathPosition(int passableMask, float maxDistance, out NavMeshHit hit) { NavMesh.SamplePosition(transform.position, out hit, maxDistance, passableMask); return false; }
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit) { return NavMesh.Raycast(transform.position, targetPosition, out hit, walkableMask); }
        public bool FindClosestEdge(out NavMeshHit hit) { return NavMesh.FindClosestEdge(transform.position, out hit, walkableMask); }
    }
}

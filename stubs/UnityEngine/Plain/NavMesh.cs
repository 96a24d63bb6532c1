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

        internal void Straight(Vector3 from, Vector3 to)
        {
            m_Corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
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
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority { get; set; } = 50;
        public bool isStopped { get; set; }

        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

        /// <summary>
        /// Always true, with the path ready at once, unlike Unity, which can return false and
        /// computes the path over later frames (pathPending).
        /// </summary>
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
    }
}

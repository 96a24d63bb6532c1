// Stand-in for the Unity engine: Physics. Plain: there is no physics scene, so every query reports no hit.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        static readonly HashSet<int> s_IgnoredLayers = new HashSet<int>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        /// <summary>
        /// Nothing is recorded here, while Unity stops the two colliders from colliding with each
        /// other.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
    }
}

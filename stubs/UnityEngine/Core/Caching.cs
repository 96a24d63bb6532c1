// Stand-in for the Unity engine: Caching (the asset-bundle cache: always ready, holds nothing).
namespace UnityEngine
{
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool CleanCache() { return true; }
    }
}

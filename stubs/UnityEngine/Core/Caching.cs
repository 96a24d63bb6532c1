// Stand-in for the Unity engine: Caching (the asset-bundle cache: always ready, holds nothing).
namespace UnityEngine
{
    public static class Caching
    {
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }
        public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
        public static long spaceFree { get { return maximumAvailableDiskSpace; } }
        public static long spaceOccupied { get { return 0; } }
        public static int expirationDelay { get; set; } = 150 * 24 * 3600;
        public static bool compressionEnabled { get; set; } = true;
        public static bool CleanCache() { return true; }
        public static bool IsVersionCached(string url, int version) { return false; }
        public static bool MarkAsUsed(string url, int version) { return false; }
    }
}

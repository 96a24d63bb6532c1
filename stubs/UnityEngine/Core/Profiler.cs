// Stand-in for the Unity engine: Profiler (memory figures from the .NET runtime; samples are not recorded).
namespace UnityEngine
{
    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)System.Math.Min(uint.MaxValue, System.GC.GetTotalMemory(false)); } }
    }
}

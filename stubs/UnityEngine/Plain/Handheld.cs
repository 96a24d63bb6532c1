// Stand-in for the Unity engine: Handheld. Plain: a movie is not played, only shown by name on the host's output.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Engine.Show("Movie", path + " (" + controlMode + ", " + scalingMode + ")");
            return true;
        }
        public static void ClearShaderCache() { }
    }
}

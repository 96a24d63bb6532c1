// Stand-in for the Standard Assets image effects the game adds to its cameras (FastBloom, DepthOfFieldScatter, ColorGradingSimple, ColorGradingSimpleByMakeLUT2D): rendering is plain here, so they keep their settings.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
    public float threshhold = 0.25f;
    public float intensity = 0.75f;
    public float blurSize = 1f;
    public int blurIterations = 1;
    public Shader fastBloomShader;
}

public class DepthOfFieldScatter : MonoBehaviour
{
    public float aperture = 11.5f;
    public Transform focalTransform;
    public Shader dofHdrShader;
}

public class ColorGradingSimple : MonoBehaviour
{
    public Shader shader;
    public Texture LUT2D;
}

public class ColorGradingSimpleByMakeLUT2D : MonoBehaviour
{
    // Set once the LUT has been made; cleared to have it made again.
    public static bool m_bMaked;
}

// Stand-in for the Standard Assets Water: rendering is plain here, so it keeps its reflection and refraction layers.
using UnityEngine;

public class Water : MonoBehaviour
{
    public LayerMask m_ReflectLayers = -1;
    public LayerMask m_RefractLayers = -1;
}

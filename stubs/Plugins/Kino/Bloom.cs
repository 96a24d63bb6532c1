// Stand-in for KinoBloom (Kino.Bloom): rendering is plain here, so it keeps its settings.
using UnityEngine;

namespace Kino
{
    public class Bloom : MonoBehaviour
    {
        public float threshold = 0.8f;
        public float intensity = 1f;
        public float radius = 2.5f;
        public bool highQuality = true;
        public bool antiFlicker;
    }
}

/*
 * Animates radial-blur strength and width from their start values to their end values over
 * info.duration. It can also keep the blur centre on a target's viewport position. BlurStart
 * resets the clock and enables the component; Update then interpolates each frame and disables the
 * component when done.
 */
using UnityEngine;

public class RadialBlur : MonoBehaviour
{
    public class INFO
    {
        public float duration;
        public float start_strength;
        public float end_strength;
        public float start_width;
        public float end_width;
        public Transform target;

        public void Set(float _duration, float _start_strength, float _end_strength, float _start_width, float _end_width, Transform _target)
        {
            duration = _duration;
            start_strength = _start_strength;
            end_strength = _end_strength;
            start_width = _start_width;
            end_width = _end_width;
            target = _target;
        }
    }

    public INFO info = new INFO();
    public float strength;
    public float width;
    public Vector2 center = new Vector2(0.5f, 0.5f);
    float time_start;

    void Awake()
    {
        // Stays disabled so that Update does nothing until BlurStart.
        enabled = false;
    }

    public void BlurStart()
    {
        time_start = Time.time;
        strength = info.start_strength;
        width = info.start_width;
        enabled = true;
    }

    void Update()
    {
        // Example: a duration of 2 with 1 second elapsed gives t 0.5; a zero or negative duration
        // jumps straight to the end values and stops.
        float t = info.duration <= 0f ? 1f : Mathf.Clamp01((Time.time - time_start) / info.duration);
        strength = Mathf.Lerp(info.start_strength, info.end_strength, t);
        width = Mathf.Lerp(info.start_width, info.end_width, t);
        Camera cam = GetComponent<Camera>();
        if (info.target != null && cam != null)
        {
            Vector3 viewport = cam.WorldToViewportPoint(info.target.position);
            center = new Vector2(viewport.x, viewport.y);
        }
        if (t >= 1f) enabled = false;
    }
}

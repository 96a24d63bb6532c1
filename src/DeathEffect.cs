/*
 * Moves intensity toward 1 while active and toward 0 otherwise over fade_time seconds, disabling
 * itself once faded out.
 */
using UnityEngine;

public class DeathEffect : MonoBehaviour
{
    public float fade_time = 1f;
    public float intensity;
    bool active;

    public void Activate(bool on)
    {
        active = on;
        if (on) enabled = true;
    }

    void Update()
    {
        intensity = Mathf.MoveTowards(intensity, active ? 1f : 0f, Time.deltaTime / Mathf.Max(fade_time, 0.01f));
        if (!active && intensity <= 0f) enabled = false;
    }
}

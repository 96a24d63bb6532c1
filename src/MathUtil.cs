/*
 * Gathers math helpers for gameplay. Two tween classes move a value toward a target as TimeUpdate
 * adds Time.deltaTime each frame. There are also angle wrapping and nearest-turn helpers, in-place
 * vector rotations, a ground-plane contact test and an iterative missile lead time. The angle
 * helpers build on one another: Angle0360 wraps into 0..360, GetAngleCorrection folds that into
 * -180..180, and GetNearAngle adds the folded difference to the current angle.
 */
using UnityEngine;

public static class MathUtil
{
    // A value moved from a start to a target over a duration by TimeUpdate, valid while moving.
    public class VECTOR3_TRANS
    {
        private Vector3 m_From;
        private Vector3 m_To;
        private float m_Duration;
        private float m_Elapsed;
        private bool m_Valid;

        public bool IsValid { get { return m_Valid; } }
        /// <summary>
        /// A zero or negative duration jumps straight to the target. Otherwise the value
        /// interpolates by the elapsed fraction, which TimeUpdate keeps within 0..duration.
        /// </summary>
        public Vector3 Value { get { return m_Duration > 0.0f ? Vector3.Lerp(m_From, m_To, m_Elapsed / m_Duration) : m_To; } }

        public void Init()
        {
            m_Valid = false;
            m_Elapsed = 0.0f;
        }

        public void Start(Vector3 from, Vector3 to, float duration)
        {
            m_From = from;
            m_To = to;
            m_Duration = duration;
            m_Elapsed = 0.0f;
            m_Valid = true;
        }

        public void TimeUpdate()
        {
            if (!m_Valid)
                return;
            // Finishing takes one extra call. The update that reaches the duration still leaves
            // IsValid true, and only the next call clears it, so callers read the exact target for
            // at least one frame. A zero duration clears it on the first call.
            if (m_Elapsed >= m_Duration)
                m_Valid = false;
            else
                m_Elapsed = Mathf.Min(m_Elapsed + Time.deltaTime, m_Duration);
        }
    }

    public class FLOAT_TRANS
    {
        private float m_From;
        private float m_To;
        private float m_Duration;
        private float m_Elapsed;
        private bool m_Valid;

        public bool IsValid { get { return m_Valid; } }
        public float Value { get { return m_Duration > 0.0f ? Mathf.Lerp(m_From, m_To, m_Elapsed / m_Duration) : m_To; } }

        public void Init()
        {
            m_Valid = false;
            m_Elapsed = 0.0f;
        }

        public void Start(float from, float to, float duration)
        {
            m_From = from;
            m_To = to;
            m_Duration = duration;
            m_Elapsed = 0.0f;
            m_Valid = true;
        }

        public void TimeUpdate()
        {
            if (!m_Valid)
                return;
            if (m_Elapsed >= m_Duration)
                m_Valid = false;
            else
                m_Elapsed = Mathf.Min(m_Elapsed + Time.deltaTime, m_Duration);
        }
    }

    public static double Lerp(double from, double to, float t)
    {
        return from + (to - from) * Mathf.Clamp01(t);
    }

    public static float Angle0360(float angle)
    {
        return Mathf.Repeat(angle, 360.0f);
    }

    // -180..180
    public static float GetAngleCorrection(float angle)
    {
        angle = Angle0360(angle);
        // Example: 270 becomes -90, and -190 wraps to 170 and stays.
        return angle > 180.0f ? angle - 360.0f : angle;
    }

    // target moved by whole turns to lie within 180 degrees of current.
    public static float GetNearAngle(float current, float target)
    {
        // Example: current 350 and target 10 give a difference of -340, which folds to 20, so the
        // result is 370.
        return current + GetAngleCorrection(target - current);
    }

    public static float GetNearAngle(float current, float min, float max)
    {
        float near_min = GetNearAngle(current, min);
        // Shifts min to the turn nearest current, keeps the range's width, then clamps current
        // into it. Example: current 350, min 10, max 40 gives near_min 370, a range of 370..400,
        // and a result of 370.
        return Mathf.Clamp(current, near_min, near_min + (max - min));
    }

    public static Vector3 GetNearAngle(Vector3 current, Vector3 target)
    {
        return new Vector3(GetNearAngle(current.x, target.x), GetNearAngle(current.y, target.y), GetNearAngle(current.z, target.z));
    }

    // Clockwise angle from one direction to another, 0..360.
    public static float GetAngle(Vector2 from, Vector2 to)
    {
        // Atan2 of the cross and dot products gives the signed counter-clockwise angle, and
        // negating and wrapping it gives the clockwise one. Example: from (1,0) to (0,1) is 90
        // counter-clockwise, so the result is 270.
        float ccw = Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
        return Angle0360(-ccw);
    }

    public static void RotateX(ref Vector3 v, float radian)
    {
        float c = Mathf.Cos(radian), s = Mathf.Sin(radian);
        v = new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
    }

    public static void RotateY(ref Vector3 v, float radian)
    {
        float c = Mathf.Cos(radian), s = Mathf.Sin(radian);
        v = new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
    }

    public static void RotateZ(ref Vector3 v, float radian)
    {
        float c = Mathf.Cos(radian), s = Mathf.Sin(radian);
        v = new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }

    public static void Rotate(ref Vector2 v, float radian)
    {
        float c = Mathf.Cos(radian), s = Mathf.Sin(radian);
        v = new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
    }

    // Two circles on the ground plane touch.
    public static bool IsContact(Vector3 a, Vector3 b, float radius_a, float radius_b)
    {
        // Compares only x and z, so height is ignored. Comparing squares avoids a square root.
        float dx = a.x - b.x, dz = a.z - b.z, r = radius_a + radius_b;
        return dx * dx + dz * dz <= r * r;
    }

    // Flight time of a missile to where a target moving straight on will be, refined a few times.
    public static float GetPerdictionTime(Vector3 target, Vector3 forward, float target_speed, Vector3 shooter, float missile_speed, int iterations)
    {
        if (missile_speed <= 0.0f)
            return 0.0f;
        // Starts from the flight time to the target's current spot. Each pass re-aims at where the
        // target will be after the last estimate, so iterations 0 returns the first estimate.
        float t = Vector3.Distance(target, shooter) / missile_speed;
        for (int i = 0; i < iterations; ++i)
            t = Vector3.Distance(target + forward.normalized * target_speed * t, shooter) / missile_speed;
        return t;
    }
}

/*
 * Base behaviour for character AI. It finds the owning Character, its sight and its transform,
 * throttles its own work with a randomly stretched update interval, and offers a helper for
 * walking back along a navigation path. AIController calls StartDeferred from its Start, then
 * IsPossible and Process each frame. IsPossible runs StartDeferred itself if that has not happened
 * yet, so a behaviour polled before Start still initialises.
 */
using UnityEngine;

public class AIBase : MonoBehaviour
{
    public Character character;
    public Sight sight;
    public Transform cached_transform;
    public float scale = 1f;
    public AIController m_AIController;
    public float m_UpdateTerm = 0.25f;
    public float m_UpdateTermVariator = 0.1f;
    [HideInInspector] public float m_UpdateTermSpeed = 1f;
    [HideInInspector] public float m_LastUpdateTime;
    bool initialized;

    /// <summary>
    /// The target is null when there is no sight.
    /// </summary>
    public Character target { get { return sight == null ? null : sight.Target; } }

    protected virtual void Awake()
    {
        Init();
    }

    public void Init()
    {
        // References already set in the inspector are kept; only the missing ones are looked up.
        // The scale is the root's x scale.
        if (character == null) character = GetComponentInParent<Character>();
        if (m_AIController == null) m_AIController = GetComponent<AIController>();
        if (character != null)
        {
            if (sight == null) sight = character.sight;
            cached_transform = character.cached_transform != null ? character.cached_transform : character.transform;
            scale = cached_transform.localScale.x;
        }
        else if (cached_transform == null)
        {
            cached_transform = transform;
        }
    }

    public virtual void StartDeferred()
    {
        Init();
        initialized = true;
        m_LastUpdateTime = Time.time;
    }

    public float CalcUpdateTerm(float term)
    {
        // Returns an absolute fixed time. With term 0.25, variator 0.1 and speed 2, it gives
        // fixedTime plus 0.125 to 0.175. The 0.01 floor on speed prevents division by zero.
        return Time.fixedTime + (term + Random.Range(0f, m_UpdateTermVariator)) / Mathf.Max(m_UpdateTermSpeed, 0.01f);
    }

    public bool IsUpdateTerm()
    {
        // The random stretch is drawn again on every call. A true result restarts the interval
        // from now.
        if (Time.time - m_LastUpdateTime < (m_UpdateTerm + Random.Range(0f, m_UpdateTermVariator)) / Mathf.Max(m_UpdateTermSpeed, 0.01f))
            return false;
        m_LastUpdateTime = Time.time;
        return true;
    }

    public virtual bool IsPossible()
    {
        if (!initialized) StartDeferred();
        return enabled && character != null && !character.IsDie() && character.info.is_do_possible;
    }

    public virtual void Process()
    {
    }

    /// <summary>
    /// Returns the point that lies distance back from the path's end, measured along the corners,
    /// and gives the whole path length in path_distance. With corners (0,0), (10,0), (10,5) and
    /// distance 7: the last segment is 5 long, so 2 remains; the 10-long segment then gives a lerp
    /// factor of 0.2, which is (8,0).
    /// </summary>
    public Vector3 GetNavPosition(NavMeshPath path, float distance, out float path_distance)
    {
        path_distance = 0f;
        Vector3[] corners = path.corners;
        // An empty path yields the character's own position and a length of 0.
        if (corners == null || corners.Length == 0) return cached_transform.position;
        for (int i = 1; i < corners.Length; i++) path_distance += (corners[i] - corners[i - 1]).magnitude;
        float remain = distance;
        for (int i = corners.Length - 1; i > 0; i--)
        {
            float length = (corners[i] - corners[i - 1]).magnitude;
            if (remain <= length) return Vector3.Lerp(corners[i], corners[i - 1], length <= 0f ? 0f : remain / length);
            remain -= length;
        }
        // A distance longer than the whole path ends at the first corner.
        return corners[0];
    }
}

/*
 * Keeps a set of FormationAI members at fixed world-space offsets from this leader object. Start
 * registers the leader as each member's reader, and Move sends every member to the target plus its
 * offset. NeedReturn and Return bring straying members back.
 */
using UnityEngine;

public class Formation : MonoBehaviour
{
    [System.Serializable]
    public class Formation_Info
    {
        public Vector3 distance;
        public FormationAI ai;
    }
    public Formation_Info[] formation_info;

	void Start ()
    {
        for (int i = 0; i < formation_info.Length; i++)
        {
            Formation_Info info = formation_info[i];

            if (info == null || info.ai == null)
                continue;

            info.ai.reader = this;
        }
	}

    public void Move(Vector3 targetPos, float speed)
    {
        for (int i = 0; i < formation_info.Length; i++)
        {
            Formation_Info info = formation_info[i];

            if (info == null || info.ai == null)
                continue;

            info.ai.Move(targetPos + info.distance, speed);
            info.ai.ai_state.Set(eAI_State.MOVE);
            // Drops any current target so the member follows the move order rather than its target
            // branch.
            info.ai.sight.Target = null;
        }
    }
    
    public Formation_Info GetInfo(FormationAI ai)
    {
        for (int i = 0; i < formation_info.Length; i++)
        {
            Formation_Info info = formation_info[i];

            if (info == null || info.ai == null || info.ai != ai)
                continue;

            return info;
        }
        return null;
    }

    public bool NeedReturn(FormationAI ai)
    {
        Formation_Info info = GetInfo(ai);
        if (info == null)
            return false;

        Vector3 disPos = ai.transform.position - this.transform.position;

        if (disPos.magnitude < 0.01f)
            return false;

        // Only distances are compared, not direction. An offset of (3,0,0), a stopping distance of
        // 0.5 and a member 3.4 away give 0.4 < 0.51, so no return is needed.
        return Mathf.Abs(disPos.magnitude - info.distance.magnitude) >= 0.01f + info.ai.character.nav_agent.stoppingDistance;
    }

    public void Return(FormationAI ai, float speed)
    {
        Formation_Info info = GetInfo(ai);
        if (info != null)
            Return(info, speed);
    }

    public void Return(Formation_Info info, float speed)
    {
        // Offsets are added unrotated, so slots do not turn with the leader.
        if (info.ai != null)
            info.ai.Move(this.transform.position + info.distance, speed);
    }
}

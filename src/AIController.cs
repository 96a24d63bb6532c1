/*
 * Chooses, each frame, which AIBase component on the object runs. Panic runs alone while enabled;
 * otherwise the priority list is tried, then the other behaviours in component order, then chasing
 * when there is a target, and patrol last. The first behaviour that Run accepts ends the frame.
 * Run requires the behaviour to be enabled, not blocked by the target switch, and IsPossible
 * before it calls Process.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
    public AIPatrol AI_Patrol;
    public AIReturn AI_Return;
    public AIEscape AI_Escape;
    public AIPanic AI_Panic;
    public AIBase AI_Chasing;
    public AIBase aggro;
    public float chase_distance = 1.5f;
    [SerializeField] AIBase[] m_Pri_AI = new AIBase[0];
    AIBase[] ais = new AIBase[0];
    Character character;
    bool target_ai_enabled = true;
    Vector3 chase_goal;

    public AIBase[] Pri_AI
    {
        get { return m_Pri_AI; }
        // A null assignment becomes an empty array, so the loops need no null check.
        set { m_Pri_AI = value ?? new AIBase[0]; }
    }

    void Awake()
    {
        Collect();
    }

    void Start()
    {
        Collect();
        foreach (AIBase ai in ais) ai.StartDeferred();
    }

    void Collect()
    {
        if (character == null) character = GetComponentInParent<Character>();
        ais = GetComponents<AIBase>();
        if (AI_Patrol == null) AI_Patrol = GetComponent<AIPatrol>();
        if (AI_Return == null) AI_Return = GetComponent<AIReturn>();
        if (AI_Escape == null) AI_Escape = GetComponent<AIEscape>();
        if (AI_Panic == null) AI_Panic = GetComponent<AIPanic>();
        // Panic starts disabled. It runs only after something enables it, and then it runs to the
        // exclusion of everything else.
        if (AI_Panic != null) AI_Panic.enabled = false;
    }

    public void SetEnabledTargetAI(bool enable)
    {
        target_ai_enabled = enable;
    }

    bool IsTargetAI(AIBase ai)
    {
        // Patrol, return and panic keep running while target AIs are switched off; all other
        // behaviours are held back.
        return !(ai is AIPatrol) && !(ai is AIReturn) && !(ai is AIPanic);
    }

    bool Run(AIBase ai)
    {
        if (ai == null || !ai.enabled || (!target_ai_enabled && IsTargetAI(ai)) || !ai.IsPossible()) return false;
        ai.Process();
        return true;
    }

    void Update()
    {
        if (character == null) Collect();
        // Nothing runs for a dead, uninitialised or action-locked character.
        if (character == null || character.IsDie() || !character.Initialized || !character.info.is_do_possible) return;
        if (AI_Panic != null && AI_Panic.enabled)
        {
            Run(AI_Panic);
            return;
        }
        foreach (AIBase ai in m_Pri_AI) if (Run(ai)) return;
        // The list is fetched again when the component count changes, so behaviours added or
        // removed at runtime are picked up.
        if (ais.Length == 0 || ais.Length != GetComponents<AIBase>().Length) ais = GetComponents<AIBase>();
        foreach (AIBase ai in ais)
        {
            // Patrol is the last resort, panic is handled above, and the priority behaviours were
            // already tried this frame.
            if (ai == AI_Patrol || ai == AI_Panic || System.Array.IndexOf(m_Pri_AI, ai) >= 0) continue;
            if (Run(ai)) return;
        }
        Character target = character.sight == null ? null : character.sight.Target;
        if (target != null && target_ai_enabled)
        {
            // A dedicated chasing behaviour that runs replaces the built-in Chase for that frame.
            if (AI_Chasing != null && Run(AI_Chasing)) return;
            Chase(target);
            return;
        }
        Run(AI_Patrol);
    }

    void Chase(Character target)
    {
        if (target.IsDie() || character.IsAttack() || character.IsSkill()) return;
        // The engage range is the larger of the basic skill's reach and chase_distance.
        float range = Mathf.Max(Skill.GetMaxDistance(character.info.skill_list == null ? null : character.info.skill_list.GetBasicSkill()), chase_distance);
        if (Character.GetDistanceWithoutDefenderRadius(character, target) > range)
        {
            // The goal stops short of the target's centre by the two radii. With the target at
            // (10,0,0), self at the origin and radii of 0.5 each, the goal is (9,0,0).
            Vector3 goal = target.cached_transform.position - (target.cached_transform.position - character.cached_transform.position).normalized * (target.radius + character.radius);
            // A move is issued again only when standing still or when the goal has shifted more
            // than 0.5 units (0.25 squared), so a moving chaser is not restarted every frame.
            if (!character.IsMove() || (goal - chase_goal).sqrMagnitude > 0.25f)
            {
                chase_goal = goal;
                character.Move(goal);
            }
        }
        else
        {
            if (character.IsMove()) character.MoveStop();
            character.Rotation(target.cached_transform.position - character.cached_transform.position, false, true);
            // Within range it stops, faces the target and attacks whenever IsAttackPossible
            // allows.
            if (character.IsAttackPossible()) character.Attack_E();
        }
    }
}

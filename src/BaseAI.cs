using UnityEngine;

/// <summary>
/// Shared AI base. Subclasses call Init from Start to bind the sibling components.
/// </summary>
[RequireComponent(typeof(Sight))]
[RequireComponent(typeof(Character))]
[RequireComponent(typeof(AI_State))]
public class BaseAI : MonoBehaviour
{
    public float AIUpdateTimer; //ai 호출

    public float ChasingSpeed = 5f;
    public float ChasingLimit = 100f; //Distance 
    public float AttackLimit = 2f;
    public float AttackMin = 1f;

    public float AiUpdateCycle = 1f;//ai 호출 주기 //대기

    public Sight sight;
    public Character character;
    public AI_State ai_state;

    // Use this for initialization
    void Start()
    {
    }

    //Init함수 모든 Ai를 통합해서 관리할 수 있도록 Init을 실행해주는 것이 필요///////////////

    //다른 Ai에서 BaseAi의 Init을 실행해주는것이 필요합니다 각인스턴스에서 Init을 할 시,
    //각각 해당되는 Ai만 실행이됩니다 다른 Ai도 BaseAi에 있는 Init을 실행해주도록
    //해당되는 Ai에 Init을 실행해줘야합니다 //////////////////
    //처음에 시작할 Ai에 Init을 꼭 호출해줘야합니다/////
    //다만 BaseAi Init만 호출해줘야되는 건 아닙니다////
    protected void Init()
    {
        if (character == null)
            character = this.GetComponent<Character>();
        if (sight == null)
            sight = this.GetComponent<Sight>();
        if (ai_state == null)
            ai_state = this.GetComponent<AI_State>();
        if (ai_state)
            ai_state.stateChange += StateChange;
    }

    protected void OnDestroy()
    {
        if (ai_state)
            ai_state.stateChange -= StateChange;
    }

    protected void StateChange(eAI_State prevState, eAI_State curState)
    {
    }

    protected void Idle()
    {
        if (character == null)
            return;
        character.Idle();
    }

    protected virtual void Attack()
    {
        if (character == null)
            return;
        character.Attack_E();
    }

    protected void Chasing()
    {
        if (sight == null || sight.Target == null || character == null || character.nav_agent == null)
            return;

        // The agent stops AttackMin short of the target instead of walking into it.
        character.nav_agent.stoppingDistance = AttackMin;
        Move(sight.Target.cached_transform.position, ChasingSpeed);
    }

    protected virtual void Return()
    {
    }

    public void Move(Vector3 targetPos, float speed)
    {
        if (character != null)
        {
            // Any attack in progress is cancelled before the new move is issued.
            character.AttackStop();
            character.Move(targetPos);
        }
    }
}//-------------------------------------------------------

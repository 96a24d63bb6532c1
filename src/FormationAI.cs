/*
 * Runs one formation member's decisions. With a target in sight it attacks, chases or returns
 * depending on distance band; without one it falls back to its formation slot or idles. Returning
 * is delegated to the Formation assigned as reader.
 */
using UnityEngine;

public class FormationAI : BaseAI
{
    public Formation reader;
    public float returnSpeed = 10.0f;

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (sight == null || ai_state == null || character == null)
            return;

        // Decisions wait until the accumulated AIUpdateTimer reaches AiUpdateCycle.
        if (AiUpdateCycle > AIUpdateTimer)
        {
            AIUpdateTimer += Time.deltaTime;
            return;
        }

        if (sight.Target)
        {
            float fRemainDistance = sight.fRemainDistance;
            if (fRemainDistance < AttackLimit)
            {
                Attack();
                ai_state.Set(eAI_State.ATTACK);
            }
            else if (fRemainDistance < ChasingLimit)
            {
                Chasing();
                ai_state.Set(eAI_State.CHASING);
            }
            else
            {
                Return();
                ai_state.Set(eAI_State.RETURN);
            }
        }
        else
        {
            {
                // Losing the target while attacking or chasing sends the member back to its slot.
                switch (ai_state.Get())
                {
                    case eAI_State.ATTACK:
                    case eAI_State.CHASING:
                        Return();
                        ai_state.Set(eAI_State.RETURN);
                        break;
                }
            }

            if (character.IsMove() == false)
            {
                // A stop after a formation Move counts as arrival, so the member idles without
                // checking its slot.
                if (ai_state.Get() == eAI_State.MOVE)
                {
                    Idle();
                    ai_state.Set(eAI_State.IDLE);
                }
                else if (reader != null && reader.NeedReturn(this))
                {
                    Return();
                    ai_state.Set(eAI_State.RETURN);
                }
                else
                {
                    Idle();
                    ai_state.Set(eAI_State.IDLE);
                }
            }
        }
    }

    protected override void Attack()
    {
        if (character == null)
            return;

        // Faces the target on the spot before attacking.
        character.cached_transform.rotation = Quaternion.LookRotation(sight.Target.cached_transform.position - this.transform.position);
        character.Attack_E(false);
    }

    protected override void Return()
    {
        // Without a reader, Return does nothing, yet the caller still sets the state to RETURN.
        if (reader != null)
            reader.Return(this, returnSpeed);
    }
}

/*
 * Holds an AI state and calls stateChange with the old and new values when Set gets a different
 * state; the callback runs before CurState changes.
 */
using UnityEngine;

public class AI_State : MonoBehaviour
{    
    public delegate void StateChange(eAI_State prevState, eAI_State curState);

    public eAI_State    CurState;
    public StateChange  stateChange;

    public eAI_State    Get()
    {
        return CurState;
    }

    public void         Set(eAI_State state)
    {
        if (CurState != state)
        {
            if (stateChange != null)
                stateChange(CurState, state);
            CurState = state;
        }
    }
}

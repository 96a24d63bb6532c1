/// <summary>
/// Six AI states, in declared order from IDLE (0) to RETURN (5).
/// </summary>
public enum eAI_State
{
    IDLE,
    MOVE,
    PATROLL,
    ATTACK,
    CHASING,
    RETURN,
}

/// <summary>
/// Gives three skill table target types local names.
/// </summary>
public class EventMissileScriptApply
{
    public enum _TARGET_TYPE
    {
        NONE = _TABLE_SKILL.TARGET_TYPE.NONE,
        ALLY = _TABLE_SKILL.TARGET_TYPE.ALLY,
        TARGET = _TABLE_SKILL.TARGET_TYPE.TARGET,
    }
}

/// <summary>
/// Stage type codes; the numbering has gaps, with no 5 or 7–13.
/// </summary>
public class TableConstant
{
    // _TABLE_STAGE.GetStageType values.
    public enum STAGE_TYPE
    {
        NORMAL = 1,
        PARTY = 2,
        EVENT = 3,
        PVP = 4,
        SIEGE = 6,
        CHALLENGE = 14,
    }
}

/// <summary>
/// Stage kinds reuse team-type values: PVP takes arena's, raid takes party's.
/// </summary>
public class GameDefine
{
    public enum StageKindType
    {
        STAGE_PVP = (int)eTEAM_TYPE.ARENA,
        STAGE_RAID = (int)eTEAM_TYPE.PARTY,
    }
}

public class TableConstant
{
    public enum STAGE_TYPE
    {
        NONE = 0,
        NORMAL = 1,
        PARTY = 2,
        EVENT = 3,
        PVP = 4,
        PVN = 5,
        SIEGE = 6,
        GUILD = 7,
        FIELD = 8,
        AGORA = 9,
        TUTORIAL = 10,
        CHARACTER_CREATE = 11,
        DAYS = 12,
        FIELD_PVP = 13,
        CHALLENGE = 14,
    }
}

public enum CONTENT_TYPE
{
    ARENA = (int)TableConstant.STAGE_TYPE.PVP,
    PARTY = (int)TableConstant.STAGE_TYPE.PARTY,
    CHALLENGE = (int)TableConstant.STAGE_TYPE.CHALLENGE,
}

/// <summary>
/// Content kinds counted from 0 (the stage type less one), as UINewStageList.GetStageTableIndex takes them. The arena's
/// attack stage is the siege's (type 6), as Add_USER_DATA(_SIEGEWAR_PLAYER) takes it.
/// </summary>
public enum CONTENT_TYPE
{
    ARENA = (int)TableConstant.STAGE_TYPE.SIEGE - 1,
}

// Content kinds counted from 0 (the stage type less one), as UINewStageList.GetStageTableIndex takes them.
public enum CONTENT_TYPE
{
    ARENA = (int)TableConstant.STAGE_TYPE.PVP - 1,
}

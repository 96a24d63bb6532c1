namespace GameDataStruct
{
    public class MULTI_PLAY_DATA
    {
    }
}

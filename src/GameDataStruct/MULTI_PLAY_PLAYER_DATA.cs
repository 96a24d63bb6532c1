namespace GameDataStruct
{
    public class MULTI_PLAY_PLAYER_DATA
    {
    }
}

namespace GameDataStruct
{
    public class FRIEND_COMPANION_INFO
    {
    }
}

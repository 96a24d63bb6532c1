namespace GameDataStruct
{
    public class UPGRADE_TIME
    {
    }
}

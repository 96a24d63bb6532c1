namespace GameDataStruct
{
    public class TIMER
    {
    }
}

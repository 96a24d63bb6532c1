namespace GameDataStruct
{
    /// <summary>
    /// The friend's creature chosen to come along into a stage.
    /// </summary>
    public class FRIEND_COMPANION_INFO
    {
        public uint player_id;
        public uint creature_id;
        public int serial;

        public void Init()
        {
            player_id = 0;
            creature_id = 0;
            serial = 0;
        }

        public bool IsValid()
        {
            return player_id != 0 && creature_id != 0;
        }
    }
}

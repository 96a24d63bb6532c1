/// <summary>
/// Holds a queued packet, its id, ticks and count; Release zeroes all four.
/// </summary>
public class PacketNode : PriorityQueueNode
{
    public int id;
    public object packet;
    public long ticks;
    public int count;

    public void Release()
    {
        id = 0;
        packet = null;
        ticks = 0;
        count = 0;
    }
}

/// <summary>
/// Wraps a heap priority queue behind a lock on the instance. When the heap is full, Enqueue moves
/// every node into a heap of twice the capacity, reinserting each with its stored Priority, so it
/// never rejects a node. Dequeue returns null when the queue is empty.
/// </summary>
public class SafePriorityQueue<T> where T : PriorityQueueNode
{
    private HeapPriorityQueue<T> m_Queue;

    public SafePriorityQueue(int maxNodes)
    {
        m_Queue = new HeapPriorityQueue<T>(maxNodes);
    }

    public int Count
    {
        get { lock (this) { return m_Queue.Count; } }
    }

    public void Enqueue(T node, long priority)
    {
        lock (this)
        {
            if (m_Queue.Count >= m_Queue.MaxSize)
            {
                HeapPriorityQueue<T> bigger = new HeapPriorityQueue<T>(m_Queue.MaxSize * 2);
                while (m_Queue.Count > 0)
                {
                    T old = m_Queue.Dequeue();
                    bigger.Enqueue(old, old.Priority);
                }
                m_Queue = bigger;
            }
            m_Queue.Enqueue(node, priority);
        }
    }

    public T Dequeue()
    {
        lock (this)
        {
            return m_Queue.Count > 0 ? m_Queue.Dequeue() : null;
        }
    }
}

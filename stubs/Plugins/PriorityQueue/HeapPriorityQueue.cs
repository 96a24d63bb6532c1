// Stand-in for the old BlueRaja priority queue names (HeapPriorityQueue<T>, PriorityQueueNode): a thin wrapper over OptimizedPriorityQueue's GenericPriorityQueue with double priorities (stable: equal priorities leave in insertion order).
using Priority_Queue;

public class PriorityQueueNode : GenericPriorityQueueNode<double>
{
}

public class HeapPriorityQueue<T> where T : PriorityQueueNode
{
    readonly GenericPriorityQueue<T, double> m_Queue;

    public HeapPriorityQueue(int maxNodes)
    {
        m_Queue = new GenericPriorityQueue<T, double>(maxNodes);
    }

    public int Count { get { return m_Queue.Count; } }
    public int MaxSize { get { return m_Queue.MaxSize; } }
    public T First { get { return m_Queue.Count > 0 ? m_Queue.First : null; } }

    public void Clear() { m_Queue.Clear(); }
    public bool Contains(T node) { return m_Queue.Contains(node); }
    public void Enqueue(T node, double priority) { m_Queue.Enqueue(node, priority); }
    public T Dequeue() { return m_Queue.Dequeue(); }
    public void UpdatePriority(T node, double priority) { m_Queue.UpdatePriority(node, priority); }
}

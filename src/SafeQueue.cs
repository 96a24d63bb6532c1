/*
 * A first-in, first-out queue whose operations each lock the inner queue, so several threads can
 * share it.
 */
using System.Collections.Generic;

public class SafeQueue<T>
{
    private readonly Queue<T> m_Queue = new Queue<T>();

    public int Count
    {
        get { lock (m_Queue) { return m_Queue.Count; } }
    }

    public bool IsEmpty()
    {
        return Count == 0;
    }

    public bool Contains(T item)
    {
        lock (m_Queue)
        {
            return m_Queue.Contains(item);
        }
    }

    public void Enqueue(T item)
    {
        lock (m_Queue)
        {
            m_Queue.Enqueue(item);
        }
    }

    /// <summary>
    /// Returns false with a default item when empty instead of throwing, so the check and the take
    /// happen under one lock.
    /// </summary>
    public bool Dequeue(out T item)
    {
        lock (m_Queue)
        {
            if (m_Queue.Count == 0)
            {
                item = default(T);
                return false;
            }
            item = m_Queue.Dequeue();
            return true;
        }
    }
}

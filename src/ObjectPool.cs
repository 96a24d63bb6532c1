using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : class, new()
{
    private readonly Stack<T> m_Objects = new Stack<T>();
    private readonly Func<T> m_Create;
    private readonly Action<T> m_Reset;

    public ObjectPool(Func<T> create, Action<T> reset)
    {
        m_Create = create;
        m_Reset = reset;
    }

    public T GetObject()
    {
        lock (m_Objects)
        {
            if (m_Objects.Count > 0)
            {
                return m_Objects.Pop();
            }
        }
        return m_Create != null ? m_Create() : new T();
    }

    public void PutObject(T item)
    {
        if (item == null)
        {
            return;
        }
        if (m_Reset != null)
        {
            m_Reset(item);
        }
        lock (m_Objects)
        {
            m_Objects.Push(item);
        }
    }
}

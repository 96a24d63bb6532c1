/*
 * Reuses instances of a class. GetObject pops a stored one or makes a new one and then runs the
 * get hook, while PutObject runs the reset hook and pushes the object back. Only stack access is
 * locked, so hooks run outside the lock.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : class, new()
{
    private readonly Stack<T> m_Objects = new Stack<T>();
    private readonly Action<T> m_Get;
    private readonly Action<T> m_Reset;

    public ObjectPool(Action<T> get, Action<T> reset)
    {
        m_Get = get;
        m_Reset = reset;
    }

    public T GetObject()
    {
        T item = null;
        lock (m_Objects)
        {
            if (m_Objects.Count > 0)
            {
                item = m_Objects.Pop();
            }
        }
        // When the pool is empty, a fresh instance gets the same get hook as a reused one.
        if (item == null)
        {
            item = new T();
        }
        if (m_Get != null)
        {
            m_Get(item);
        }
        return item;
    }

    public bool Contains(T item)
    {
        lock (m_Objects)
        {
            return m_Objects.Contains(item);
        }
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

/*
 * Holds the rows of one table in memory, sorted by key, behind a single lock. It offers typed
 * lookups and the non-generic IDictionary interface. Key lookups return default(T) for missing
 * keys. Range queries walk the keys in order and convert each one to long. Column queries read a
 * public field of T by name through reflection. Collections handed out are copies taken under the
 * lock, so callers can iterate them while other threads change the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class SQLCache<K, T> : IDictionary
{
    private readonly SortedDictionary<K, T> m_Rows = new SortedDictionary<K, T>();
    private readonly object m_Lock = new object();

    public string TableName { get; private set; }

    public SQLCache(string tableName)
    {
        TableName = tableName;
    }

    public int Count { get { lock (m_Lock) return m_Rows.Count; } }

    private static K ToKey(object key)
    {
        // Keys that are not K go through Convert.ChangeType, for example an int key for a
        // uint-keyed table.
        return key is K ? (K)key : (K)Convert.ChangeType(key, typeof(K));
    }

    public T Find(K id)
    {
        T row;
        lock (m_Lock) m_Rows.TryGetValue(id, out row);
        return row;
    }

    public T Find(int id)
    {
        // Negative ids return default without any conversion.
        return id < 0 ? default(T) : Find(ToKey(id));
    }

    public bool TryGetValue(K id, out T row)
    {
        row = Find(id);
        // Reports false both for a missing key and for a stored null row.
        return row != null;
    }

    public T this[K id] { get { return Find(id); } }
    public T this[int id] { get { return Find(id); } }

    public List<T> All()
    {
        lock (m_Lock) return new List<T>(m_Rows.Values);
    }

    public List<T> Find(long from, long to)
    {
        List<T> ret = new List<T>();
        lock (m_Lock)
        {
            foreach (var pair in m_Rows)
            {
                long id = Convert.ToInt64(pair.Key);
                if (id >= from && id <= to)
                    ret.Add(pair.Value);
            }
        }
        return ret;
    }

    /// <summary>
    /// Rows are filtered by key first, then by the named field of each row; both ranges are
    /// inclusive.
    /// </summary>
    public List<T> Find(long from, long to, string column, long min, long max)
    {
        FieldInfo field = typeof(T).GetField(column);
        List<T> ret = new List<T>();
        foreach (T row in Find(from, to))
        {
            long value = Convert.ToInt64(field.GetValue(row));
            if (value >= min && value <= max)
                ret.Add(row);
        }
        return ret;
    }

    public List<T> Find(string column, string value)
    {
        FieldInfo field = typeof(T).GetField(column);
        List<T> ret = new List<T>();
        foreach (T row in All())
        {
            object v = field.GetValue(row);
            // Field values are compared as invariant-culture strings, so 1.5 matches "1.5"
            // whatever the current culture is.
            if (v != null && Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) == value)
                ret.Add(row);
        }
        return ret;
    }

    #region IDictionary

    public object this[object key]
    {
        get { return Find(ToKey(key)); }
        // The setter replaces an existing row, whereas Add throws on a duplicate key.
        set { lock (m_Lock) m_Rows[ToKey(key)] = (T)value; }
    }

    public void Add(object key, object value)
    {
        lock (m_Lock) m_Rows.Add(ToKey(key), (T)value);
    }

    public bool Contains(object key)
    {
        lock (m_Lock) return m_Rows.ContainsKey(ToKey(key));
    }

    public void Remove(object key)
    {
        lock (m_Lock) m_Rows.Remove(ToKey(key));
    }

    public void Clear()
    {
        lock (m_Lock) m_Rows.Clear();
    }

    public ICollection Keys { get { lock (m_Lock) return new List<K>(m_Rows.Keys); } }
    public ICollection Values { get { return All(); } }
    public bool IsFixedSize { get { return false; } }
    public bool IsReadOnly { get { return false; } }
    public bool IsSynchronized { get { return true; } }
    public object SyncRoot { get { return m_Lock; } }

    public IDictionaryEnumerator GetEnumerator()
    {
        // Enumerates a Hashtable snapshot, so the sorted key order is not kept.
        Hashtable copy = new Hashtable();
        lock (m_Lock)
        {
            foreach (var pair in m_Rows)
                copy.Add(pair.Key, pair.Value);
        }
        return copy.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public void CopyTo(Array array, int index)
    {
        ((ICollection)All()).CopyTo(array, index);
    }

    #endregion
}

using System.Collections.Generic;

/// <summary>
/// Values under a key and an optional second key (this[k] is this[k, 0]). A missing entry reads
/// default(V), null for delegates, so handlers can be combined with += on an empty entry.
/// </summary>
public class MultiKeyDictionary<K, V>
{
    private readonly Dictionary<KeyValuePair<K, int>, V> m_Values = new Dictionary<KeyValuePair<K, int>, V>();

    public V this[K key]
    {
        get { return this[key, 0]; }
        set { this[key, 0] = value; }
    }

    public V this[K key, int sub_key]
    {
        get
        {
            V value;
            return m_Values.TryGetValue(new KeyValuePair<K, int>(key, sub_key), out value) ? value : default(V);
        }
        set
        {
            if (value == null)
                m_Values.Remove(new KeyValuePair<K, int>(key, sub_key));
            else
                m_Values[new KeyValuePair<K, int>(key, sub_key)] = value;
        }
    }

    public void Clear()
    {
        m_Values.Clear();
    }
}

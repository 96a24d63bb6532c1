/*
 * Keeps a process-wide registry of loaded tables by table name, with a function per table that
 * turns a Json.NET token into a row object of that table's type. Concrete managers override the
 * open, load and threaded-load hooks, which here throw NotSupportedException, and fill the
 * registered tables. Work finished on other threads comes back through a per-instance queue of
 * actions. Update runs those actions on whichever thread calls it, so a caller that expects
 * callbacks must call Update repeatedly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using UnityEngine;

using Newtonsoft.Json;

public class ITableManager : ScriptableObject
{
    /// <summary>
    /// Static, so every manager instance and the message classes share the same tables; nothing
    /// here removes an entry once a name is registered.
    /// </summary>
    protected static Dictionary<string, IDictionary> mTables = new Dictionary<string, IDictionary>();
    /// <summary>
    /// Filled alongside mTables by AddTable; MsgUpdate uses it to turn received JSON tokens into
    /// typed rows for the table of the same name.
    /// </summary>
    protected static Dictionary<string, Func<Newtonsoft.Json.Linq.JToken, object>> mConveter = new Dictionary<string, Func<Newtonsoft.Json.Linq.JToken, object>>();

    /// <summary>
    /// Returns the first public instance field, or null if the type has none. Callers treat this
    /// field as the row key.
    /// </summary>
    public static MemberInfo GetObjectFirstField(object o)
    {
        Type type = o.GetType();
        MemberInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        MemberInfo firstMember = null;
        foreach (var field in fields)
        {
            if(field != null && field.MemberType == MemberTypes.Field)
            {
                firstMember = field;
                break;
            }
        }

        return firstMember;
    }

    public static int TableCount() { return mTables.Count; }

    public static string[] GetNameTables()
    {
        List<string> names = new List<string>();
        foreach (var pair in mTables)
        {
            names.Add(pair.Key);
        }
        return names.ToArray();
    }

    public static IDictionary GetTable(string tableName)
    {
        IDictionary ret = null;
        if(mTables.ContainsKey(tableName))
        {
            ret = mTables[tableName];
        }
        return ret;
    }

    public static Func<Newtonsoft.Json.Linq.JToken, object> GetConverter(string tableName)
    {
        Func<Newtonsoft.Json.Linq.JToken, object> ret = null;
        if (mConveter.ContainsKey(tableName))
        {
            ret = mConveter[tableName];
        }
        return ret;
    }

    protected ConcurrentQueue<Action> mCallBackQueue = new ConcurrentQueue<Action>();

    /// <summary>
    /// Registers the cache and its converter only the first time a name is seen; a later call with
    /// the same name keeps the first cache and converter, even if T differs.
    /// </summary>
    public virtual void AddTable<T>(SQLCache<uint, T> table)
    {
        string tableName = table.TableName;
        if (!mTables.ContainsKey(tableName))
        {
            mTables.Add(tableName, table);
        }
        if(!mConveter.ContainsKey(tableName))
        {
            mConveter.Add(tableName, (Newtonsoft.Json.Linq.JToken @object) =>
            {
                return @object.ToObject<T>();
            });
        }
    }

    public virtual void Open(string path, string[] tables) { throw new NotSupportedException(); }
    public virtual void Close() {}

    public virtual bool IsOpen() { return false; }

    public virtual TABLE_MANAGER_TYPE Type() { return TABLE_MANAGER_TYPE.TABLE_MANAGER_NONE; }

    protected virtual void AddTables() { throw new NotSupportedException(); }
    public virtual TValue[] LoadDatas<TValue>(string query) { throw new NotSupportedException(); }
    protected virtual void LoadTables( string[] tables ) { throw new NotSupportedException(); }

    public virtual void ThreadOpen(MonoBehaviour go, string path, Action<float> status, Action finish) { throw new NotSupportedException(); }
    protected virtual void AnsycLoadTables(Action<float> status, Action finish) { throw new NotSupportedException(); }
    protected virtual IEnumerator AnsycDataLoading() { throw new NotSupportedException(); }

    /// <summary>
    /// Runs queued actions in enqueue order until the queue is empty, including ones enqueued while
    /// it runs; an action that throws ends the loop and leaves the rest for the next call.
    /// </summary>
    public virtual void Update()
    {
        Action action;
        while (mCallBackQueue.TryDequeue(out action))
        {
            action();
        }
    }
}

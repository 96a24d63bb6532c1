/*
 * Loads every registered table from JSON text, taken from one combined file or from Resources text
 * assets, and fills each table with typed rows keyed by their first public field. Open does this
 * in one synchronous pass. ThreadOpen splits it: a coroutine on the given MonoBehaviour reads one
 * table's text per frame and queues it, while a worker thread dequeues and parses. The two sides
 * share mDataQueue and the mDataLoadingFinish flag. The worker reports progress and completion by
 * enqueuing actions that only run when Update is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One table's raw JSON text, passed from the reading coroutine to the parsing thread and keyed by
/// table name.
/// </summary>
public class TableLoaderEntity
{
    public string   key;
    public string   buffer;
}

public class JSONManager : ITableManager
{
    [NonSerialized]
    protected bool mIsOpen;
    protected string mTablePath;
    private Newtonsoft.Json.Linq.JObject mTableFile;
    private string mTableFilePath;

    private System.Threading.Thread mLoadingThread;
    /// <summary>
    /// The coroutine sets this false when it starts and true after it has queued its last table;
    /// the worker keeps polling the queue until it sees true.
    /// </summary>
    private bool mDataLoadingFinish = false;
    protected System.Collections.Concurrent.ConcurrentQueue<TableLoaderEntity> mDataQueue = new System.Collections.Concurrent.ConcurrentQueue<TableLoaderEntity>();
    
    /// <summary>
    /// Static like the base tables, so a loader registered by one instance serves all of them;
    /// LoadTables and the worker look it up by table name.
    /// </summary>
    private static Dictionary<string, Action<string>> mConveterList = new Dictionary<string, Action<string>>();

    /// <summary>
    /// Adds a loader that parses a JSON array of T and inserts each row under its first field. A
    /// duplicate key makes IDictionary.Add throw.
    /// </summary>
    public override void AddTable<T>(SQLCache<uint, T> table)
    {
        string tableName = table.TableName;

        base.AddTable(table);    
        if(!mConveterList.ContainsKey(tableName))
        {
            mConveterList.Add(tableName, (buffer) =>
                {
                    List<T> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(buffer);
                    IDictionary dict = ITableManager.mTables[tableName];

                    MemberInfo firstField = null;

                    foreach (var item in list)
                    {
                        if (firstField == null)
                            firstField = ITableManager.GetObjectFirstField(list[0]);

                        var id = ((FieldInfo)firstField).GetValue(item);
                        dict.Add(id, item);
                    }
                });
        }
    }
    /// <summary>
    /// A table's JSON text, or null. The path is either the patch's table file (Patch asks ResourceManager for
    /// "Table.db": one JSON object, each table's rows under its name, read once) or a Resources folder, whose paths
    /// have no file extension: path "Tables" and table "Item" load "Tables/Item".
    /// </summary>
    private string LoadTableText(string table)
    {
        if (!string.IsNullOrEmpty(mTablePath) && System.IO.File.Exists(mTablePath))
        {
            // The parsed file is cached and parsed again only when the path differs from the one
            // it was read from.
            if (mTableFile == null || mTableFilePath != mTablePath)
            {
                mTableFile = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(mTablePath));
                mTableFilePath = mTablePath;
            }
            Newtonsoft.Json.Linq.JToken rows = mTableFile[table];
            return rows != null ? rows.ToString(Newtonsoft.Json.Formatting.None) : null;
        }
        var textAsset = UnityEngine.Resources.Load(mTablePath + "/" + table, typeof(TextAsset)) as TextAsset;
        return textAsset != null ? textAsset.text : null;
    }

    #region Overrides

    public override bool IsOpen() { return mIsOpen; }
    public override TABLE_MANAGER_TYPE Type() { return TABLE_MANAGER_TYPE.TABLE_MANAGER_JSON; }

    /// <summary>
    /// After a successful load this does nothing but update the path until Close clears mIsOpen;
    /// AddTables is not overridden here, so the base version throws unless a subclass supplies it.
    /// </summary>
    public override void Open(string path, string[] tables = null)
    {
        mTablePath = path; 
        if (!mIsOpen)
        {
            AddTables();
            LoadTables(tables);
        }
    }
    public override void Close()
    {
        mIsOpen = false;
        base.Close();
    }
    protected override void LoadTables( string[] tables = null)
    {
        Stopwatch total = Stopwatch.StartNew();
        foreach (var tablePair in ITableManager.mTables)
        {
            Stopwatch temp = Stopwatch.StartNew();
            // A name registered only through the base AddTable has no loader here, and this
            // indexer then throws KeyNotFoundException.
            Action<string> covertar = mConveterList[tablePair.Key];

            string buffer = LoadTableText(tablePair.Key);

            if(buffer == null)
            {
                UnityEngine.Debug.Log(string.Format("{0} table loaded false!", tablePair.Key));
                continue;
            }

            covertar(buffer);

            temp.Stop();
            // A table's time is logged only when it takes one second or more; for example, 1500 ms
            // gives 1.5 and logs "1.50s".
            if (temp.ElapsedMilliseconds / 1000.0 >= 1)
            {
                UnityEngine.Debug.Log(string.Format("'{0}' table loaded. {1} Escaped.",
                tablePair.Key,
                (temp.ElapsedMilliseconds / 1000.0).ToString("0.00s")));
            }
            
        }
        total.Stop();

        UnityEngine.Debug.Log(string.Format("tables loaded. {0} Escaped.",
        (total.ElapsedMilliseconds / 1000.0).ToString("0.00s")));

        // Set even when some tables were skipped because their text was missing.
        mIsOpen = true;
    }

    #endregion

    #region AnsycThread Options

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield, so the flag is reset and the first
    /// table is read and queued before the worker thread starts.
    /// </summary>
    public override void ThreadOpen(MonoBehaviour go, string path, Action<float> status, Action finish)
    {
        mTablePath = path;
        if (!mIsOpen)
        {
            AddTables();
            go.StartCoroutine(AnsycDataLoading());
            AnsycLoadTables(status, finish);
        }
    }

    protected override void AnsycLoadTables(Action<float> status, Action finish)
    {
        mLoadingThread = new System.Threading.Thread(() =>
            {
                int tableCount = ITableManager.mTables.Count;
                int tableIndex = 0;

                Stopwatch total = Stopwatch.StartNew();

                // While the queue is empty and the coroutine has not finished, this loop polls
                // again at once without sleeping.
                while (!mDataLoadingFinish)
                {
                    TableLoaderEntity entity;
                    while (mDataQueue.TryDequeue(out entity))
                    {
                        // Counts dequeued entries against all registered tables; with 4 tables,
                        // the second parsed reports 2/4 = 0.5, and skipped tables keep the
                        // fraction below 1 until the final 1.0 report.
                        tableIndex++;

                        if (entity == null)
                        {
                            System.Threading.Thread.SpinWait(1);
                            continue;
                        }

                        Stopwatch temp = Stopwatch.StartNew();

                        Action<string> covertar = mConveterList[entity.key];

                        covertar(entity.buffer);

                        temp.Stop();
                        if (temp.ElapsedMilliseconds / 1000.0 >= 1)
                        {
                            UnityEngine.Debug.Log(string.Format("'{0}' table loaded. {1} Escaped.",
                            entity.key,
                            (temp.ElapsedMilliseconds / 1000.0).ToString("0.00s")));
                        }

                        if (status != null)
                        {
                            // The lambda captures the tableIndex variable itself, so the fraction
                            // it reports is the count at the time Update runs it, not when it was
                            // queued.
                            mCallBackQueue.Enqueue(() =>
                                {
                                    if (status != null) status((float)tableIndex / (float)tableCount);
                                });
                        }                        
                    }
                }

                total.Stop();

                UnityEngine.Debug.Log(string.Format("tables loaded. {0} Escaped.",
                    (total.ElapsedMilliseconds / 1000.0).ToString("0.00s")));

                if (status != null)
                {
                    mCallBackQueue.Enqueue(() =>
                        {
                            if (status != null) status(1.0f);
                        });
                }                
                // Because the queue keeps order, Update reports 1.0 first, then calls finish, then
                // joins the finished thread and clears mLoadingThread.
                mCallBackQueue.Enqueue(finish);
                mCallBackQueue.Enqueue(() =>
                    {
                        if (mLoadingThread != null) mLoadingThread.Join();
                        mLoadingThread = null;
                    });
               
                // Set from the worker thread after the final callbacks are queued, so IsOpen may
                // return true before Update has run finish.
                mIsOpen = true;
            });

        mLoadingThread.Start();
    }

    protected override IEnumerator AnsycDataLoading()
    {
        // Reset here, on the first coroutine step, so a later ThreadOpen after Close starts with
        // the flag cleared before the worker thread exists.
        mDataLoadingFinish = false;

        Stopwatch time = Stopwatch.StartNew();
            
        foreach (var tablePair in ITableManager.mTables)
        {
            TableLoaderEntity entity = new TableLoaderEntity();
            entity.key = tablePair.Key;

            entity.buffer = LoadTableText(tablePair.Key);

            if(entity.buffer == null)
            {
                UnityEngine.Debug.Log(string.Format("{0} table loaded false!", tablePair.Key));
                continue;
            }

            if (entity.buffer != null)
                mDataQueue.Enqueue(entity);

            // Yielding after each queued table spreads the file reads over frames; a skipped table
            // moves on to the next without yielding.
            yield return null;
        }

        time.Stop();
        UnityEngine.Debug.Log(string.Format("tables Data loaded. {0} Escaped.",
            (time.ElapsedMilliseconds / 1000.0).ToString("0.00s")));

        yield return null;

        mDataLoadingFinish = true;
    }

    #endregion
}

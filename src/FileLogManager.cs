/*
 * Copies every Unity log message into a file that is opened in Awake and closed on destroy; errors
 * and exceptions also get their stack trace.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes the engine's log messages to a file under persistentDataPath/Logs, one file per run.
/// </summary>
public class FileLogManager : SingletonBase<FileLogManager>
{
    StreamWriter m_Writer;
    readonly object m_Lock = new object();

    void Awake()
    {
        string dir = Path.Combine(Application.persistentDataPath, "Logs");
        Directory.CreateDirectory(dir);
        // The file is named by the start time to the second, so two runs started in the same
        // second append to one file.
        string path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
        m_Writer = new StreamWriter(path, true);
        m_Writer.AutoFlush = true;
        // The threaded event may fire from any thread, which is why OnLog takes the lock.
        Application.logMessageReceivedThreaded += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        lock (m_Lock)
        {
            if (m_Writer == null)
                return;
            m_Writer.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, type, condition);
            if (type == LogType.Exception || type == LogType.Error)
                m_Writer.WriteLine(stackTrace);
        }
    }

    protected override void OnDestroy()
    {
        // Unsubscribing first and then nulling the writer under the lock makes any late callback
        // return instead of writing to a disposed stream.
        Application.logMessageReceivedThreaded -= OnLog;
        lock (m_Lock)
        {
            if (m_Writer != null)
                m_Writer.Dispose();
            m_Writer = null;
        }
        base.OnDestroy();
    }
}

/*
 * Keeps the app's asset bundle library current by comparing the local asset database with one
 * downloaded from a server, then fetching and installing whatever is missing. Work moves through a
 * State machine held in m_Mode: Checkup fetches the server database, VersionDownloadListener picks
 * a full package download, a patch download, an app Upgrade or Completed, Download fetches files
 * one at a time as coroutines, and Extract waits for a background thread to write or untar them
 * into the Library directory. Two SafeQueue objects hand FileEntry objects from the download
 * coroutines to that thread, and a third carries results back to Update on the main thread.
 * Package progress is saved as JSON in PatchStateInfo.db, so an interrupted run resumes at the
 * first unextracted package. Setup must be called before Starting, and Starting only after Start
 * has created m_Mode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;
using ICSharpCode.SharpZipLib.Tar;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Threading;

public class PatchManager : MonoBehaviour
{
    /// <summary>
    /// Pooled record for one file moving from the download queue to the extract queue. RequestFile
    /// replaces fileName (a UUID or a server file name) with its local path under the Temp
    /// directory, and size holds the byte count the download must match exactly.
    /// </summary>
    private class FileEntry
    {
        public FileType type;
        public int Id;
        public string fileName;
        public int size;
        /// <summary>
        /// Holds the downloaded bytes when the extract thread reads from memory; it stays null when
        /// a package or patch has already been written to disk.
        /// </summary>
        public byte[] buffer;

        public FileEntry()
        {
        }

        /// <summary>
        /// Resets every field so a pooled entry carries nothing over to its next use.
        /// </summary>
        public void Destory()
        {
            type = FileType.Asset;
            Id = 0;
            fileName = null;
            size = 0;
            buffer = null;
        }
    }

    /// <summary>
    /// Pooled callback request, queued from the download coroutines and run by Update, so listeners
    /// are called one after another from the Update loop.
    /// </summary>
    private class ListenerEntry
    {
        public DownloadState state;
        public string message;
        public Action<DownloadState, string> listener;

        public ListenerEntry()
        {
        }

        public void Destory()
        {
            state = DownloadState.Ok;
            message = null;
            listener = null;
        }
    }

    private enum DownloadState
    {
        Ok,
        Error
    }

    private enum FileType
    {
        Asset,
        Patch,
        Package
    }

    /// <summary>
    /// Disk writes downloaded packages and patches to Temp before extraction, while Memory keeps
    /// their bytes in FileEntry.buffer; Awake always picks Disk.
    /// </summary>
    private enum Level
    {
        Disk,
        Memory
    }

    /// <summary>
    /// Reported as the first argument of the progress listener; Completed, Upgrade, Failed and
    /// Destory are terminal, and SetState only leaves them for Initialize.
    /// </summary>
    public enum State
    {
        Initialize,
        Checkup,
        StartDownload,
        FullDownload,
        Download,
        Extract,
        Completed,
        Upgrade,
        Failed,
        Destory
    }

    /// <summary>
    /// JSON resume record kept under the bundle root; it holds the type and version being installed
    /// plus how many packages and files are already extracted.
    /// </summary>
    private static readonly string patchStateInfoFile = "PatchStateInfo.db";

    /// <summary>
    /// Negative codes passed as the second listener argument; Initialize_Init resets the code to 0.
    /// </summary>
    public const int ERROR_CODE_NETWROK = -1;
    public const int ERROR_CODE_NETWROK_INIT = -2;
    public const int ERROR_CODE_FILE_WRITE = -3;
    public const int ERROR_CODE_FILE_SIZE = -4;
    public const int ERROR_CODE_DISK_FULL = -5;

    private const int GL_EXTENSIONS = 7939;
    
    /// <summary>
    /// Becomes true only in Completed_Init and goes back to false in Initialize_Init, so other code
    /// can tell that the library is ready.
    /// </summary>
    static private bool ActiveState;
    
    static public bool activeState
    {
        get
        {
            return ActiveState;
        }
    }
    
    /// <summary>
    /// Created in Start; until then mode_state reports Initialize and SetState does nothing.
    /// </summary>
    private Mode<PatchManager, State> m_Mode;
    public State mode_state { get { return (State)((m_Mode == null) ? (int)State.Initialize : m_Mode.Get()); } }

    /// <summary>
    /// Chunk size, 512 KiB, used when unpacking the gzipped version database.
    /// </summary>
    private const int BufferSize = 1024 * 512;
    private const string VersionTableName = "aVersion";
    private const string SourceFileTable = "aSource";
    private const string PatchFileTable = "aPatch";
    private const string PackageFileTable = "aPackage";
    
    /// <summary>
    /// Switches the detailed logging off; Setup overwrites it.
    /// </summary>
    private bool mLog = true;
    private bool mStarted;

    /// <summary>
    /// Set to Disk in Awake and read by both the download coroutine and the extract thread.
    /// </summary>
    private Level mLevel;
    /// <summary>
    /// Background worker created in Starting; several state handlers and OnDestroy join it, so its
    /// loop must end on every terminal state.
    /// </summary>
    private Thread mExtractThread;

    /// <summary>
    /// Parent directory of the storage path plus "Resources/"; Temp, Library and both database
    /// paths are built from it.
    /// </summary>
    private string mAssetBundleRoot;
    private string mAssetBundleDataBase;
    private string mDownLoadDataBase;
    private string mAssetBundleLibrary;
    private string mAssetBundleTemp;

    /// <summary>
    /// The request in flight; only one file downloads at a time, so one field is enough, and
    /// Download_Proc reads its progress every frame.
    /// </summary>
    private WWW mWWW;

    private string mUrl;
    private aPlatform mMainPlatform;
    private aSubTarget mSubTarget;

    /// <summary>
    /// Last error code; it is sent to the listener with each state report.
    /// </summary>
    private int mErrorCode;
    /// <summary>
    /// Tells Completed_Init to install the downloaded database; it stays false when the server
    /// version is not newer.
    /// </summary>
    private bool mIsUpdate;

    /// <summary>
    /// Pools built with a delegate that calls Destory on an entry.
    /// </summary>
    private ObjectPool<FileEntry> mFileEntryPools = new ObjectPool<FileEntry>(null, (FileEntry o) => { o.Destory(); });
    private ObjectPool<ListenerEntry> mListenerEntryPools = new ObjectPool<ListenerEntry>(null, (ListenerEntry o) => { o.Destory(); });
    /// <summary>
    /// Filled by the Download* planning methods and drained one entry at a time by Download_Init
    /// and DownloadListener.
    /// </summary>
    private SafeQueue<FileEntry> mDownLoadQueue = new SafeQueue<FileEntry>();
    /// <summary>
    /// Total entries in the current plan, counting entries skipped on resume; used as the divisor
    /// for download progress.
    /// </summary>
    private int mDownloadCount;
    /// <summary>
    /// Index of the file downloading now; it starts at the resume index and DownloadListener
    /// increments it.
    /// </summary>
    private int mDownLoadIndex;
    /// <summary>
    /// Fed by RequestFile on the main thread and drained by the extract thread.
    /// </summary>
    private SafeQueue<FileEntry> mExtractQueue = new SafeQueue<FileEntry>();
    private int mExtractCount;
    /// <summary>
    /// Count of finished extract entries, incremented on the worker thread; Extract_Proc compares
    /// it with mExtractCount to decide completion.
    /// </summary>
    private volatile int mExtractIndex;
    /// <summary>
    /// Number of individual files expected, which differs from the package count because one tar
    /// package holds many files.
    /// </summary>
    private int mExtractFileCount;
    /// <summary>
    /// Incremented by the worker both per asset written and per tar member unpacked.
    /// </summary>
    private volatile int mExtractFileIndex;

    /// <summary>
    /// Receives the server version as "AppVersion.Version" once the version database has been read.
    /// </summary>
    private Action<string> mListenerNewVersion;

    /// <summary>
    /// Progress callback: state, error code, progress of the current file, and overall progress,
    /// both from 0 to 1.
    /// </summary>
    private Action<State, int, float, float> mListener;

    /// <summary>
    /// Completion messages from the download coroutines, drained in Update.
    /// </summary>
    private SafeQueue<ListenerEntry> mListenerQueue = new SafeQueue<ListenerEntry>();
    
    /// <summary>
    /// Works out the storage root and the derived paths before Start logs them.
    /// </summary>
    void Awake()
    {
        Debug.Log("-> PatchManager::Awake()");
        
        // With writable external storage, the internal location is kept only if a database already
        // exists there; otherwise the external location is used.
        if (NativeManager.Inst.IsExternalStorageWritable())
        {
            string internalDir = NativeManager.Inst.GetInternalStorage();
            internalDir = internalDir.Replace("\\", "/");
            string[] pathSplit = internalDir.Split(new char[] { '/' });
            int length = pathSplit.Length;
            System.Text.StringBuilder dir = new System.Text.StringBuilder();
            // Rebuilds the path without its last segment: "/a/b/files" splits into "", "a", "b",
            // "files", and the loop joins the first three into "/a/b/".
            for (int n = 0; n < length - 1; n++)
            {
                dir.Append(pathSplit[n]);
                dir.Append("/");
            }

            mAssetBundleRoot = dir.ToString() + "Resources/";
            string dowloadFile = mAssetBundleRoot + "AssetDataBase.db";
            if (!File.Exists(dowloadFile))
            {
                string externalDir = NativeManager.Inst.GetExternalStorage();
                externalDir = externalDir.Replace("\\", "/");
                pathSplit = externalDir.Split(new char[] { '/' });
                length = pathSplit.Length;
                dir.Length = 0;
                for (int n = 0; n < length - 1; n++)
                {
                    dir.Append(pathSplit[n]);
                    dir.Append("/");
                }

                mAssetBundleRoot = dir.ToString() + "Resources/";
            }
        }
        else
        {
            string internalDir = NativeManager.Inst.GetInternalStorage();
            internalDir = internalDir.Replace("\\", "/");
            string[] pathSplit = internalDir.Split(new char[] { '/' });
            int length = pathSplit.Length;
            System.Text.StringBuilder dir = new System.Text.StringBuilder();
            for (int n = 0; n < length - 1; n++)
            {
                dir.Append(pathSplit[n]);
                dir.Append("/");
            }

            mAssetBundleRoot = dir.ToString() + "Resources/";
        }

        // Platform and sub target are fixed here and shape both the version file name and every
        // download URL.
        mMainPlatform = aPlatform.Android;
        mSubTarget = SubTargetSupport();
        mAssetBundleTemp = mAssetBundleRoot + "Temp/";
        mAssetBundleLibrary = mAssetBundleRoot + "Library/";
        mAssetBundleDataBase = mAssetBundleRoot + "AssetDataBase.db";
        mDownLoadDataBase = mAssetBundleTemp + "AssetDataBase.db";
        mLevel = Level.Disk;
        Debug.Log("-> Patch Level : " + mLevel.ToString());
    }

    /// <summary>
    /// Returns Generic on every call and logs it.
    /// </summary>
    public static aSubTarget SubTargetSupport()
    {
        aSubTarget subTarget = aSubTarget.Generic;
        Debug.Log("Support subTarget : " + subTarget.ToString());
        return subTarget;
    }

    /// <summary>
    /// Builds m_Mode and starts it at Initialize; until this runs, Update does no work because
    /// mStarted is false.
    /// </summary>
    void Start()
    {
        if (mLog)
        {
            Debug.Log("Asset Bundle Root : " + mAssetBundleRoot);
            Debug.Log("Asset Bundle Temp : " + mAssetBundleTemp);
            Debug.Log("Asset Bundle Library : " + mAssetBundleLibrary);
        }

        m_Mode = new Mode<PatchManager, State>(this);
        m_Mode.Init(State.Initialize);

        mStarted = true;
    }

    /// <summary>
    /// Runs queued callbacks before stepping the state machine, so a state set by a callback is
    /// seen by Proc in the same frame.
    /// </summary>
    void Update()
    {
        if (mStarted)
        {
            if (!mListenerQueue.IsEmpty())
            {
                ListenerEntry entry;
                while (mListenerQueue.Dequeue(out entry))
                {
                    if (entry.listener != null)
                    {
                        entry.listener(entry.state, entry.message);
                    }

                    // Destory is also run by the pool's delegate; calling it here clears the entry
                    // before it goes back to the pool.
                    entry.Destory();
                    mListenerEntryPools.PutObject(entry);
                }
            }

            if (m_Mode != null)
            {
                m_Mode.Proc();
            }
        }
    }

    /// <summary>
    /// Setting Destory first lets the extract thread's loop condition fail, so the Join below can
    /// return.
    /// </summary>
    void OnDestroy()
    {
        SetState(State.Destory);

        StopAllCoroutines();

        mWWW = null;
        if (mExtractThread != null)
        {
            mExtractThread.Join();
        }

        FileEntry entry;
        while (mExtractQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }
        while (mDownLoadQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }

        // Temp contents are always discarded, while the resume file under the root stays.
        Util.DirectoryDelete(mAssetBundleTemp);
        Debug.Log("PatchManager.OnDestroy() Temp Directory Delete");
    }

    /// <summary>
    /// Must come before Starting, since Checkup_Init builds the version URL from mUrl.
    /// </summary>
    public void Setup(string url, Action<State, int, float, float> listener, Action<string> listenerNewVersion, bool logEnable = true)
    {
        mLog = logEnable;
        // Ensures a trailing slash so URLs can be appended: "host/cdn" becomes "host/cdn/", and
        // "host/cdn/" is kept as is.
        mUrl = (!url.EndsWith("/")) ? url + "/" : url;
        mListener = listener;
        mListenerNewVersion = listenerNewVersion;
    }

    /// <summary>
    /// Starts the extract worker before switching to Checkup, so the worker is already polling when
    /// RequestFile enqueues the first entry.
    /// </summary>
    public void Starting()
    {
        Debug.Log("-> PatchManager::Starting()");

        mExtractThread = new Thread(() =>
        {
            // The worker polls until a terminal state, sleeping 1 ms per pass, so entries enqueued
            // at any point in Download or Extract are picked up.
            while (mode_state != State.Completed && mode_state != State.Upgrade && mode_state != State.Failed && mode_state != State.Destory)
            {
                try
                {
                    FileEntry entry;
                    while (mExtractQueue.Dequeue(out entry))
                    {
                        // Assets are written as whole files and their database row is updated one
                        // by one; patches and packages are tar archives unpacked into Library.
                        if (entry.type == FileType.Asset)
                        {
                            if (mLog)
                            {
                                Debug.Log("copy : " + entry.fileName);
                            }

                            string directory = AssetBundleCommon.GetDirectoryName(entry.fileName);
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }

                            // Writes to the Temp path that RequestFile stored in fileName.
                            File.WriteAllBytes(entry.fileName, entry.buffer);

                            // Passes the bare UUID so UpdateFile can copy that file's row from the
                            // downloaded database into the current one.
                            UpdateFile(AssetBundleCommon.GetFileName(entry.fileName));

                            ++mExtractFileIndex;
                        }
                        else
                        {
                            if (mLog)
                            {
                                Debug.Log("extreact : " + entry.fileName);
                            }

                            if (mLevel == Level.Disk)
                            {
                                ExtractPackageFile(entry.fileName, mAssetBundleLibrary);
                            }
                            else
                            {
                                ExtractPackageMemory(entry.buffer, mAssetBundleLibrary);
                            }

                            // Saves progress after each package, before the index is incremented,
                            // so the stored index counts this package as done and a restart skips
                            // it.
                            SetDownloadIndex(mExtractIndex + 1, mExtractFileIndex);
                        }

                        Thread.Sleep(1);

                        // Counted after the work is done, so Extract_Proc sees completion only
                        // once the last entry is fully written.
                        ++mExtractIndex;
                        mFileEntryPools.PutObject(entry);
                    }

                    Thread.Sleep(1);
                }
                catch (Exception e)
                {
                    // Any I/O, tar or database error stops the whole patch with
                    // ERROR_CODE_FILE_WRITE; the resume file keeps the last finished package
                    // index.
                    Debug.LogException(e);
                    Crittercism.LogHandledException(e);

                    mErrorCode = PatchManager.ERROR_CODE_FILE_WRITE;

                    SetState(State.Failed);
                }
            }
            // Runs once the loop ends, when the worker leaves after a terminal state.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        });

        mExtractThread.Start();

        SetState(State.Checkup, true);
    }

    /// <summary>
    /// Non-immediate changes cannot leave a terminal state except to Initialize, so a late callback
    /// cannot revive a finished or failed run; immediate changes skip this check.
    /// </summary>
    private void SetState(State state, bool immediate = false)
    {
        if (m_Mode == null)
        {
            return;
        }

        if (immediate)
        {
            m_Mode.Set(state);
            return;
        }

        bool canChangeState = true;
        switch (mode_state)
        {
            case State.Completed:
            case State.Upgrade:
            case State.Failed:
            case State.Destory:
                {
                    if (state != State.Initialize)
                    {
                        canChangeState = false;
                    }
                }
                break;
        }

        if (canChangeState)
        {
            m_Mode.Set(state);
        }
    }

    /// <summary>
    /// Picks the update path once the gzipped server database has been unpacked to Temp.
    /// </summary>
    private void VersionDownloadListener(DownloadState state, string msg)
    {
        if (state == DownloadState.Ok)
        {
            // A local database counts only if it opens and is not zero bytes; any exception counts
            // as no database.
            bool isDataBase = false;
            if (File.Exists(mAssetBundleDataBase))
            {
                try
                {
                    using (Stream stream = File.OpenRead(mAssetBundleDataBase))
                    {
                        isDataBase = stream.Length != 0;
                    }
                }
                catch (Exception)
                {
                    isDataBase = false;
                }
            }

            aVersion Version = GetVersion(mDownLoadDataBase, mMainPlatform, mSubTarget);

            if (mLog)
            {
                Debug.Log(string.Format("Server version : {0}.{1}", Version.AppVersion, Version.Version));
            }

            if (mListenerNewVersion != null)
            {
                mListenerNewVersion(string.Format("{0}.{1}", Version.AppVersion, Version.Version));
            }
            // An app version mismatch wins over all asset checks, because the client build itself
            // must be replaced.
            if (AppVersionChecker(Version))
            {
                SetState(State.Upgrade);
            }
            else if (!isDataBase)
            {
                // With no usable local database, nothing can be patched, so the full package set
                // is fetched.
                DownloadFullPackage(Version);
            }
            else
            {
                aVersion current = GetVersion(mAssetBundleDataBase, mMainPlatform, mSubTarget);
                // MiniVersion is the oldest local version that patches can upgrade. Local version
                // 10 with server Version 12 and MiniVersion 8 takes the patch path; with
                // MiniVersion 11 it takes a full download.
                if (Version.MiniVersion > current.Version)
                {
                    DownloadFullPackage(Version);
                }
                else if (Version.Version <= current.Version)
                {
                    // The local data is already at or beyond the server version, so nothing is
                    // fetched and mIsUpdate stays false.
                    SetState(State.Completed);
                }
                else
                {
                    Stopwatch watch = Stopwatch.StartNew();

                    // Stale files are deleted before the patch plan is built; the stopwatch times
                    // both steps.
                    UnusedFileRemove(current, Version);

                    DownloadPatchFile(current, Version);

                    watch.Stop();
                    if (mLog)
                    {
                        Debug.Log(string.Format("Update Checking Time : {0}", (watch.ElapsedMilliseconds / 1000f).ToString("0.00s")));
                    }
                }
            }
        }
        else
        {
            SetState(State.Failed);
        }
    }

    /// <summary>
    /// Deletes Library files whose rows are marked Delete in versions after Current up to New, but
    /// only when no resume record matches New.Version, so a resumed run does not redo it.
    /// </summary>
    private void UnusedFileRemove(aVersion Current, aVersion New)
    {
        int index;
        int fileIndex;
        GetDownloadIndex(FileType.Package, New.Version, out index, out fileIndex);

        if (index == 0 && fileIndex == 0)
        {
            SqliteDatabase updateData = new SqliteDatabase(mDownLoadDataBase);
            updateData.Open();

            SqliteDatabase.SqliteResult sourceResult = updateData.ExecuteResultQuery(
                string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1} AND `State` = {2} AND `Version` > {3} AND `Version` <= {4}", SourceFileTable, New.Id, (int)aFileState.Delete, Current.Version, New.Version),
                typeof(aFile),
                SourceFileTable);
            aFile sourceFile;
            while ((sourceFile = sourceResult.Next<aFile>()) != null)
            {
                // Library files are stored under a folder named by the first two UUID characters:
                // UUID "ab12..." maps to Library/ab/ab12....
                string savedFile = string.Format("{0}{1}/{2}", mAssetBundleLibrary, sourceFile.UUID.Substring(0, 2), sourceFile.UUID);
                if (mLog)
                {
                    Debug.Log(string.Format("delete : {0}({1})", sourceFile.FileName, sourceFile.UUID));
                }
                if (File.Exists(savedFile))
                {
                    File.Delete(savedFile);
                }
            }
            sourceResult.Finalizes();

            updateData.Close();
        }
    }

    /// <summary>
    /// Plans a per-asset update: each changed file in the version range is queued if it is missing
    /// locally, marked deleted, or differs in size, CRC or UUID.
    /// </summary>
    private void DownloadAssetsFile(aVersion Current, aVersion New)
    {
        SqliteDatabase updateData = new SqliteDatabase(mDownLoadDataBase);
        SqliteDatabase currentData = new SqliteDatabase(mAssetBundleDataBase);
        updateData.Open();
        currentData.Open();

        SqliteDatabase.SqliteResult sourceResult = updateData.ExecuteResultQuery(
            string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1} AND `State` <> {2} AND `Version` > {3} AND `Version` <= {4}", SourceFileTable, New.Id, (int)aFileState.Delete, Current.Version, New.Version),
            typeof(aFile),
            SourceFileTable);
        aFile sourceFile;
        ulong size = 0;
        while ((sourceFile = sourceResult.Next<aFile>()) != null)
        {
            // Looks up the local row by file name, since a changed file keeps its name but gets a
            // new UUID.
            aFile currentFile = currentData.ExecuteQueryObject<aFile>(
                string.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, EscapeSql(sourceFile.FileName)),
                SourceFileTable);

            // A new UUID means the old stored file will never be referenced again, so it is
            // removed before the new one is fetched.
            if (currentFile != null && string.Compare(currentFile.UUID, sourceFile.UUID, true) != 0)
            {
                string savedFile = string.Format("{0}{1}/{2}", mAssetBundleLibrary, currentFile.UUID.Substring(0, 2), currentFile.UUID);
                if (mLog)
                {
                    Debug.Log("delete modify uuid : " + savedFile);
                }
                if (File.Exists(savedFile))
                {
                    File.Delete(savedFile);
                }
            }

            if (currentFile == null ||
                currentFile.State == aFileState.Delete ||
                sourceFile.Size != currentFile.Size ||
                sourceFile.Crc32 != currentFile.Crc32 ||
                string.Compare(currentFile.UUID, sourceFile.UUID, true) != 0)
            {
                size += (ulong)sourceFile.PackedSize;

                FileEntry entry = mFileEntryPools.GetObject();
                entry.type = FileType.Asset;
                entry.size = sourceFile.PackedSize;
                entry.Id = sourceFile.Id;
                entry.fileName = sourceFile.UUID;

                mDownLoadQueue.Enqueue(entry);
            }
        }
        sourceResult.Finalizes();

        currentData.Close();
        updateData.Close();

        // Assets are not resumable: all three counts equal the queue length and every index starts
        // at 0.
        mDownloadCount = mDownLoadQueue.Count;
        mExtractCount = mDownLoadQueue.Count;
        mExtractFileCount = mDownLoadQueue.Count;
        mDownLoadIndex = 0;
        mExtractIndex = 0;
        mExtractFileIndex = 0;

        mIsUpdate = true;

        // An empty plan goes straight to Extract, where Extract_Proc finds nothing pending and
        // completes.
        if (!mDownLoadQueue.IsEmpty())
        {
            DownloadStart(State.StartDownload, size);
        }
        else
        {
            SetState(State.Extract);
        }
    }

    /// <summary>
    /// Plans a patch update from the patch archives covering versions after Current up to New,
    /// skipping archives a saved resume record marks as extracted.
    /// </summary>
    private void DownloadPatchFile(aVersion Current, aVersion New)
    {
        SqliteDatabase updateData = new SqliteDatabase(mDownLoadDataBase);
        updateData.Open();

        // The file count drives extract progress, because each tar member increments
        // mExtractFileIndex.
        DataTable dataTable = updateData.ExecuteQuery(string.Format(
            "SELECT count(*) as count FROM `{0}` WHERE `VersionId` = {1} AND `Version` > {2} AND `Version` <= {3} AND `State` <> {4}",
                SourceFileTable, Current.Id, Current.Version, New.Version, (int)aFileState.Delete));
        if (dataTable != null && dataTable.Rows.Count > 0)
        {
            mExtractFileCount = (int)dataTable.Rows[0]["count"];
        }

        int index;
        int fileIndex;
        GetDownloadIndex(FileType.Package, New.Version, out index, out fileIndex);

        // On a fresh run the resume record is reset and superseded files are deleted; on a resumed
        // run both were done already.
        if (index == 0 && fileIndex == 0)
        {
            ClearDownloadIndex(FileType.Package, New.Version);

            SqliteDatabase.SqliteResult sourceResult = updateData.ExecuteResultQuery(
            string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1} AND `State` <> {2} AND `Version` > {3} AND `Version` <= {4}", SourceFileTable, Current.Id, (int)aFileState.Delete, Current.Version, New.Version),
            typeof(aFile),
            SourceFileTable);

            SqliteDatabase currentData = new SqliteDatabase(mAssetBundleDataBase);
            currentData.Open();

            aFile sourceFile;
            while ((sourceFile = sourceResult.Next<aFile>()) != null)
            {
                // Finds a local row with the same name but another UUID; its stored file is
                // deleted because the patch brings a replacement.
                dataTable = currentData.ExecuteQuery(string.Format(
                    "SELECT count(*) as count, `UUID` FROM `{0}` WHERE `FileName` = '{1}' and `UUID` <> '{2}'",
                        SourceFileTable, EscapeSql(sourceFile.FileName), EscapeSql(sourceFile.UUID)));

                if (dataTable != null && dataTable.Rows.Count > 0 && (int)dataTable.Rows[0]["count"] > 0)
                {
                    string uuid = (string)dataTable.Rows[0]["UUID"];
                    string savedFile = string.Format("{0}{1}/{2}", mAssetBundleLibrary, uuid.Substring(0, 2), uuid);
                    if (mLog)
                    {
                        Debug.Log("delete modify uuid : " + savedFile);
                    }
                    if (File.Exists(savedFile))
                    {
                        File.Delete(savedFile);
                    }
                }
            }
            sourceResult.Finalizes();

            currentData.Close();
        }

        SqliteDatabase.SqliteResult patchResult = updateData.ExecuteResultQuery(
            string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1} AND `Version` > {2} AND `Version` <= {3}", PatchFileTable, Current.Id, Current.Version, New.Version),
            typeof(aData),
            PatchFileTable);
        aData patchFile;
        int cntPatchFile = 0;
        ulong size = 0;
        while ((patchFile = patchResult.Next<aData>()) != null)
        {
            // Skips archives already extracted: with 5 patches and a saved index of 2, three are
            // queued while the counts stay 5 and both indexes start at 2.
            if (cntPatchFile >= index)
            {
                size += (ulong)patchFile.Size;

                FileEntry entry = mFileEntryPools.GetObject();
                entry.type = FileType.Patch;
                entry.Id = patchFile.Id;
                entry.fileName = patchFile.FileName;
                entry.size = patchFile.Size;

                mDownLoadQueue.Enqueue(entry);
            }

            ++cntPatchFile;
        }
        patchResult.Finalizes();

        updateData.Close();

        // Counts include skipped archives so progress fractions continue from where the last run
        // stopped.
        mDownloadCount = cntPatchFile;
        mExtractCount = cntPatchFile;
        mDownLoadIndex = index;
        mExtractIndex = index;
        mExtractFileIndex = fileIndex;

        mIsUpdate = true;

        if (!mDownLoadQueue.IsEmpty())
        {
            DownloadStart(State.StartDownload, size);
        }
        else
        {
            SetState(State.Extract);
        }
    }

    /// <summary>
    /// Plans a full reinstall from the package table, resuming from a saved package index when the
    /// record matches this version.
    /// </summary>
    private void DownloadFullPackage(aVersion version)
    {
        int index;
        int fileIndex;
        GetDownloadIndex(FileType.Package, version.Version, out index, out fileIndex);
        if (index == 0 && fileIndex == 0)
        {
            ClearDownloadIndex(FileType.Package, version.Version);

            // A fresh full install starts from an empty Library; a resumed one keeps the packages
            // already unpacked.
            Util.DirectoryDelete(mAssetBundleLibrary);
        }

        SqliteDatabase updateData = new SqliteDatabase(mDownLoadDataBase);
        updateData.Open();

        // Counts every non-deleted file of the version to size extract progress.
        DataTable dataTable = updateData.ExecuteQuery(string.Format(
            "SELECT count(*) as count FROM `{0}` WHERE `VersionId` = {1} AND `State` <> {2}",
                SourceFileTable, version.Id, (int)aFileState.Delete));
        if (dataTable != null && dataTable.Rows.Count > 0)
        {
            mExtractFileCount = (int)dataTable.Rows[0]["count"];
        }

        SqliteDatabase.SqliteResult packageResult = updateData.ExecuteResultQuery(
            string.Format("SELECT * FROM `{0}` WHERE `VersionId` = {1}", PackageFileTable, version.Id),
            typeof(aData),
            PackageFileTable);
        aData packageFile;
        int cntPackageFile = 0;
        ulong size = 0;
        while ((packageFile = packageResult.Next<aData>()) != null)
        {
            if (cntPackageFile >= index)
            {
                size += (ulong)packageFile.Size;

                FileEntry entry = mFileEntryPools.GetObject();
                entry.type = FileType.Package;
                entry.Id = packageFile.Id;
                entry.fileName = packageFile.FileName;
                entry.size = packageFile.Size;

                mDownLoadQueue.Enqueue(entry);
            }

            ++cntPackageFile;
        }
        packageResult.Finalizes();

        updateData.Close();

        mDownloadCount = cntPackageFile;
        mExtractCount = cntPackageFile;
        mDownLoadIndex = index;
        mExtractIndex = index;
        mExtractFileIndex = fileIndex;

        mIsUpdate = true;

        if (!mDownLoadQueue.IsEmpty())
        {
            DownloadStart(State.FullDownload, size);
        }
        else
        {
            // Unlike the patch plan, nothing left to download means all packages were extracted
            // before, so the run completes at once.
            SetState(State.Completed);
        }
    }

    /// <summary>
    /// Shows the download size to the user and waits for confirmation before switching to Download.
    /// </summary>
    private void DownloadStart(State listner_state, ulong download_size)
    {
        string update_alert = I2.Loc.ScriptLocalization.Get("UpdateAlert");
        string ok = I2.Loc.ScriptLocalization.Get("Ok");

        string download_size_string = StringMng.GetFileSizeString(download_size, 1024);
        // When free space is too small, the only dialog action restarts the game through
        // GameDataMng, and no state change is made here.
        if (!NativeManager.Inst.IsAvailableDiskSpace(download_size))
        {
            string message = StringMng.Format(I2.Loc.ScriptLocalization.Get("NotEnoughStorageSpace"), download_size_string);
            NativeManager.Inst.showDialog(update_alert, message, ok, string.Empty, false, 
                (string listner_result) => 
                { 
                    SingletonBase<GameDataMng>.Inst.Reboot(true);
                });
        }
        else
        {
            // A local area network connection gets a different localized message from other
            // connections.
            string message = (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ?
                StringMng.Format(I2.Loc.ScriptLocalization.Get("UpdateWifi"), download_size_string) :
                    StringMng.Format(I2.Loc.ScriptLocalization.Get("UpdateNonWifi"), download_size_string);

            NativeManager.Inst.showDialog(update_alert, message, ok, string.Empty, false,
                (string listner_result) => 
                {  
                    // Reports StartDownload or FullDownload to the listener before Download
                    // begins.
                    if (mListener != null)
                    {
                        mListener(listner_state, 0, 0.0f, 0.0f);
                    }

                    SetState(State.Download);
                });
        }
    }

    /// <summary>
    /// Returns true only when the server app version is higher in its first differing numeric
    /// component.
    /// </summary>
    private bool AppVersionChecker(aVersion version)
    {
        bool isUpdate = false;
        CurrentBundleVersion currentInfo = new CurrentBundleVersion();
        // Identical strings, compared without case, skip parsing entirely.
        if (string.Compare(currentInfo.version, version.AppVersion, true) != 0)
        {
            var clientVersion = currentInfo.version.Split('.');
            var serverVersion = version.AppVersion.Split('.');
            // Compares shared components in order: client "1.2.3" and server "1.3.0" differ at the
            // second one, 2 < 3, so an upgrade is needed; "1.10" against "1.9" stops at 10 > 9.
            // Extra components are ignored, so "1.2" and "1.2.1" give false.
            for (var i = 0; i < Math.Min(clientVersion.Length, serverVersion.Length); ++i)
            {
                // int.Parse throws on a non-numeric component, and nothing here catches it.
                int clientSubVersion = int.Parse(clientVersion[i]);
                int serverSubVersion = int.Parse(serverVersion[i]);

                if (clientSubVersion > serverSubVersion) break;
                if (clientSubVersion < serverSubVersion)
                {
                    isUpdate = true;
                    break;
                }
            }
        }
        return isUpdate;
    }

    /// <summary>
    /// Chains downloads: each success starts the next queued file, so only one request runs at a
    /// time; an empty queue moves on to Extract.
    /// </summary>
    private void DownloadListener(DownloadState state, string msg)
    {
        if (state == DownloadState.Ok)
        {
            FileEntry entry;
            if (mDownLoadQueue.Dequeue(out entry))
            {
                // Counted when the next file starts, so during the k-th download mDownLoadIndex
                // equals k, which Download_Proc relies on.
                ++mDownLoadIndex;

                switch (entry.type)
                {
                    case FileType.Asset:
                        StartCoroutine(RequestFile(GetAssetUrl(entry), entry, DownloadListener));
                        break;
                    case FileType.Patch:
                        StartCoroutine(RequestFile(GetPatchUrl(entry), entry, DownloadListener));
                        break;
                    case FileType.Package:
                        StartCoroutine(RequestFile(GetPackageUrl(entry), entry, DownloadListener));
                        break;
                }
            }
            else
            {
                SetState(State.Extract);
            }
        }
        else
        {
            // Any download error fails the run; mErrorCode was already set by DownloadException or
            // DownloadError.
            SetState(State.Failed);
        }
    }

    /// <summary>
    /// Fetches the gzipped version database and unpacks it to Temp/AssetDataBase.db, then posts the
    /// result to the listener queue.
    /// </summary>
    IEnumerator RequestVersion(string url, Action<DownloadState, string> listener)
    {
        if (mLog) Debug.Log("download : " + url);

        WWW www = null;
        try
        {
            www = new WWW(url);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Crittercism.LogHandledException(e);

            DownloadException(DownloadErrorMessage(url, e.Message), PatchManager.ERROR_CODE_NETWROK_INIT, url, listener);
            www.Dispose();
            www = null;
            yield break;
        }

        yield return www;

        try
        {
            // An empty body is treated like a network error, because a missing or empty database
            // cannot be compared.
            if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length != 0)
            {
                string directory = AssetBundleCommon.GetDirectoryName(mDownLoadDataBase);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // Streams decompression in fixed chunks and stops when Read returns 0 at the end
                // of the gzip data.
                byte[] data = new byte[BufferSize];
                using (MemoryStream ms = new MemoryStream(www.bytes))
                using (GZipInputStream gzi = new GZipInputStream(ms))
                using (FileStream fs = new FileStream(mDownLoadDataBase, FileMode.Create))
                {
                    while (true)
                    {
                        int size = gzi.Read(data, 0, BufferSize);
                        if (size == 0) break;

                        fs.Write(data, 0, size);
                    }
                }

                // The callback is queued, not called, so it runs from Update after this coroutine
                // finishes.
                if (listener != null)
                {
                    ListenerEntry entry = mListenerEntryPools.GetObject();
                    entry.listener = listener;
                    entry.state = DownloadState.Ok;
                    entry.message = string.Empty;
                    mListenerQueue.Enqueue(entry);
                }
            }
            else
            {
                // Reports the failure through the same listener, with ERROR_CODE_NETWROK.
                DownloadException(DownloadErrorMessage(url, www.error), PatchManager.ERROR_CODE_NETWROK, url, listener);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Crittercism.LogHandledException(e);

            DownloadException(DownloadErrorMessage(url, e.Message), PatchManager.ERROR_CODE_FILE_WRITE, url, listener);
        }
        finally
        {
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// Android URLs add a sub target segment: with mUrl "&lt;url&gt;/" and UUID "ab12...", the
    /// result is "&lt;url&gt;/Library/Android/Generic/ab/ab12...".
    /// </summary>
    private string GetAssetUrl(FileEntry entry)
    {
        return (mMainPlatform != aPlatform.Android) ?
            string.Format("{0}Library/{1}/{2}/{3}", mUrl, mMainPlatform, entry.fileName.Substring(0, 2), entry.fileName) :
            string.Format("{0}Library/{1}/{2}/{3}/{4}", mUrl, mMainPlatform, mSubTarget, entry.fileName.Substring(0, 2), entry.fileName);
    }

    /// <summary>
    /// Patch archives sit under Patch/ with the platform and, on Android, the sub target.
    /// </summary>
    private string GetPatchUrl(FileEntry entry)
    {
        return (mMainPlatform != aPlatform.Android) ?
            string.Format("{0}Patch/{1}/{2}", mUrl, mMainPlatform, entry.fileName) :
            string.Format("{0}Patch/{1}/{2}/{3}", mUrl, mMainPlatform, mSubTarget, entry.fileName);
    }

    /// <summary>
    /// Full packages use the same layout under Pack/.
    /// </summary>
    private string GetPackageUrl(FileEntry entry)
    {
        return (mMainPlatform != aPlatform.Android) ?
            string.Format("{0}Pack/{1}/{2}", mUrl, mMainPlatform, entry.fileName) :
            string.Format("{0}Pack/{1}/{2}/{3}", mUrl, mMainPlatform, mSubTarget, entry.fileName);
    }

    /// <summary>
    /// Downloads one queued file, checks its length against the planned size, and hands it to the
    /// extract queue before reporting the result.
    /// </summary>
    IEnumerator RequestFile(string srcUrl, FileEntry entry, Action<DownloadState, string> listener)
    {
        if (mLog) Debug.Log("download : " + srcUrl);

        string fileDir = mAssetBundleTemp;
        // Every entry gets a Temp path, even when its bytes stay in memory, because the asset
        // branch of the worker writes to this path.
        string fileName = fileDir + entry.fileName;

        try
        {
            mWWW = new WWW(srcUrl);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Crittercism.LogHandledException(e);

            DownloadException(DownloadErrorMessage(srcUrl, e.Message), PatchManager.ERROR_CODE_NETWROK_INIT, srcUrl, listener);
            mWWW.Dispose();
            mWWW = null;
            yield break;
        }

        yield return mWWW;

        try
        {
            string message = null;
            if (string.IsNullOrEmpty(mWWW.error) && mWWW.bytes != null && mWWW.bytes.Length != 0)
            {
                DownloadState downloadState = DownloadState.Error;
                // Only an exact byte match is accepted; any other length becomes an error through
                // DownloadError.
                if (entry.size == mWWW.bytes.Length)
                {
                    // On the Disk level, patches and packages are saved to Temp and extracted from
                    // the file; assets always travel in memory.
                    if (mLevel == Level.Disk && entry.type != FileType.Asset)
                    {
                        if (Util.DirectoryCreate(fileDir) &&
                            Util.FileWriteAllBytes(fileName, mWWW.bytes, "RequestPatchFail"))
                        {
                            entry.buffer = null;
                            entry.fileName = fileName;
                            mExtractQueue.Enqueue(entry);

                            downloadState = DownloadState.Ok;
                        }
                        else
                        {
                            message = DownloadError(entry.fileName);
                        }
                    }
                    else
                    {
                        // Keeps the WWW byte array for the worker to write or unpack.
                        entry.buffer = mWWW.bytes;
                        entry.fileName = fileName;
                        mExtractQueue.Enqueue(entry);

                        downloadState = DownloadState.Ok;
                    }
                }
                else
                {
                    // A length mismatch is reported as disk full or as a size error, depending on
                    // Util.IsDiskFull.
                    message = DownloadError(entry.fileName);
                }

                // Posts the outcome, Ok or Error, so DownloadListener either starts the next file
                // or fails the run.
                if (listener != null)
                {
                    ListenerEntry listenerEntry = mListenerEntryPools.GetObject();
                    listenerEntry.listener = listener;
                    listenerEntry.state = downloadState;
                    listenerEntry.message = message;
                    mListenerQueue.Enqueue(listenerEntry);
                }
            }
            else
            {
                // An HTTP error or an empty body is reported as ERROR_CODE_NETWROK.
                DownloadException(DownloadErrorMessage(srcUrl, mWWW.error), PatchManager.ERROR_CODE_NETWROK, srcUrl, listener);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Crittercism.LogHandledException(e);

            DownloadException(DownloadErrorMessage(srcUrl, e.Message), PatchManager.ERROR_CODE_FILE_WRITE, srcUrl, listener);
        }
        finally
        {
            mWWW.Dispose();
            mWWW = null;
        }
    }

    /// <summary>
    /// Records the error code and queues an Error callback; with a null listener, only the code
    /// changes.
    /// </summary>
    private void DownloadException(string message, int nErrorCode, string srcUrl, Action<DownloadState, string> listener)
    {
        if (mLog)
        {
            Debug.LogError(message);
        }

        // Stored before the callback runs, so the failure report from Failed_Init carries this
        // code.
        mErrorCode = nErrorCode;
        if (listener != null)
        {
            ListenerEntry entry = mListenerEntryPools.GetObject();
            entry.listener = listener;
            entry.state = DownloadState.Error;
            entry.message = message;
            mListenerQueue.Enqueue(entry);
        }
    }

    private string DownloadErrorMessage(string url, string message)
    {
        return string.Format("you can't download this '{0}' file. \n error message : {1}", url, message);
    }

    /// <summary>
    /// Picks the code and message for a failed write or a size mismatch, checking disk space first.
    /// </summary>
    private string DownloadError(string path)
    {
        String error = string.Empty;
        if (Util.IsDiskFull())
        {
            error = string.Format("Disk full. {0}", path);
            mErrorCode = PatchManager.ERROR_CODE_DISK_FULL;
        }
        else
        {
            error = string.Format("The size of the '{0}' file do not match.", path);
            mErrorCode = PatchManager.ERROR_CODE_FILE_SIZE;
        }

        if (mLog) Debug.LogError(error);

        return error;
    }

    /// <summary>
    /// Resets queues, counters, the error code and the update flag so the manager can start a new
    /// run.
    /// </summary>
    private void Initialize_Init()
    {
        ActiveState = false;

        FileEntry entry;
        while (mDownLoadQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }
        while (mExtractQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }

        // Every counter returns to zero, so progress fractions stay at 0 until a new plan sets
        // them.
        mDownloadCount = 0;
        mDownLoadIndex = 0;
        mExtractCount = 0;
        mExtractIndex = 0;
        mExtractFileCount = 0;
        mExtractFileIndex = 0;

        mIsUpdate = false;
        mErrorCode = 0;

        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Reports Checkup, then starts fetching the version database; VersionDownloadListener
    /// continues from here.
    /// </summary>
    private void Checkup_Init()
    {
        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 0.0f, 0.0f);
        }

        // The server file name holds the integer values of the platform and sub target enums.
        string version = string.Format("AssetDataBase.{0}.{1}.db.gz", (int)mMainPlatform, (int)mSubTarget);
        StartCoroutine(RequestVersion(mUrl + version, VersionDownloadListener));
    }

    /// <summary>
    /// Starts the first download; DownloadListener starts each one after it.
    /// </summary>
    private void Download_Init()
    {
        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 0.0f, 0.0f);
        }

        // An empty queue at this point completes the run.
        if (mDownLoadQueue.IsEmpty())
        {
            SetState(State.Completed);
        }
        else
        {
            FileEntry entry;
            if (mDownLoadQueue.Dequeue(out entry))
            {
                switch (entry.type)
                {
                    case FileType.Asset:
                        StartCoroutine(RequestFile(GetAssetUrl(entry), entry, DownloadListener));
                        break;
                    case FileType.Patch:
                        StartCoroutine(RequestFile(GetPatchUrl(entry), entry, DownloadListener));
                        break;
                    case FileType.Package:
                        StartCoroutine(RequestFile(GetPackageUrl(entry), entry, DownloadListener));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Overall progress counts finished files plus the share of the current one: with 4 files,
    /// index 1 and the request half done, 0.25 + 0.5 × 0.25 = 0.375.
    /// </summary>
    private void Download_Proc()
    {
        if (mWWW != null && mListener != null)
        {
            float total = (float)mDownLoadIndex / (float)mDownloadCount;
            float file = 1.0f / (float)mDownloadCount;
            mListener(this.mode_state, mErrorCode, mWWW.progress, total + (mWWW.progress * file));
        }
    }

    /// <summary>
    /// Cancels running requests and returns undownloaded entries to the pool when Download ends.
    /// </summary>
    private void Download_Term()
    {
        StopAllCoroutines();

        FileEntry entry;
        while (mDownLoadQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }
    }

    private void Extract_Init()
    {

    }

    /// <summary>
    /// Reports the share of extracted files and completes once the worker has emptied the queue and
    /// counted every planned entry.
    /// </summary>
    private void Extract_Proc()
    {
        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, (float)mExtractFileIndex / (float)mExtractFileCount, (float)mExtractFileIndex / (float)mExtractFileCount);
        }

        // Both checks are needed: the queue empties when the worker dequeues, before the write is
        // done and mExtractIndex is counted.
        if (mExtractQueue.IsEmpty() && mExtractCount == mExtractIndex)
        {
            SetState(State.Completed);
        }
    }

    /// <summary>
    /// Waits for the worker, whose loop ends after a terminal state, then returns leftover entries
    /// to the pool.
    /// </summary>
    private void Extract_Term()
    {
        if (mExtractThread != null)
        {
            mExtractThread.Join();
        }

        FileEntry entry;
        while (mExtractQueue.Dequeue(out entry))
        {
            mFileEntryPools.PutObject(entry);
        }
    }

    /// <summary>
    /// Installs the result: replaces the local database, removes the resume record and Temp, then
    /// marks the manager active.
    /// </summary>
    private void Completed_Init()
    {
        StopAllCoroutines();

        if (mIsUpdate)
        {
            // The downloaded database becomes the local one only after all files are in place, so
            // an interrupted run still compares against the old version next time.
            AssetBundleCommon.FileCopy(mDownLoadDataBase, mAssetBundleDataBase);
            aVersion version = GetVersion(mAssetBundleDataBase, mMainPlatform, mSubTarget);
            // The copied database is then trimmed to the installed version.
            OptimationDataBase(mAssetBundleDataBase, version);
        }

        // 패치정보파일 지우기.
        if (File.Exists(mAssetBundleRoot + patchStateInfoFile))
        {
            File.Delete(mAssetBundleRoot + patchStateInfoFile);
        }

        mWWW = null;

        // The worker must stop before Temp is deleted, because it may still hold files there.
        if (mExtractThread != null)
        {
            mExtractThread.Join();
        }

        Util.DirectoryDelete(mAssetBundleTemp);
        Debug.Log("PatchManager.Completed_Init() Temp Directory Delete");

        // Set before the final callback, so a listener that checks activeState sees true.
        ActiveState = true;

        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Waits for the worker and reports 100%; nothing is installed, because a new app build is
    /// required.
    /// </summary>
    private void Upgrade_Init()
    {
        if (mExtractThread != null)
        {
            mExtractThread.Join();
        }

        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Waits for the worker and reports the failure; the resume record and Library stay, so a later
    /// run can continue.
    /// </summary>
    private void Failed_Init()
    {
        if (mExtractThread != null)
        {
            mExtractThread.Join();
        }

        if (mListener != null)
        {
            mListener(this.mode_state, mErrorCode, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Unpacks a package or patch saved in Temp, then deletes it; on an exception the Temp file
    /// stays.
    /// </summary>
    private void ExtractPackageFile(string packageFile, string targetDirectory)
    {
        using (FileStream fs = new FileStream(packageFile, FileMode.Open, FileAccess.Read)) 
        {
            ExtractPackage(fs, targetDirectory);
        }

        if (File.Exists(packageFile))
        {
            File.Delete(packageFile);
        }
    }

    private void ExtractPackageMemory(byte[] bytes, string targetDirectory)
    {
        using (MemoryStream ms = new MemoryStream(bytes)) 
        {
            ExtractPackage(ms, targetDirectory);
        }
    }

    /// <summary>
    /// Unpacks each tar member to targetDirectory/&lt;first two name characters&gt;/&lt;name&gt;,
    /// the same layout as downloaded assets: member "ab12..." goes to Library/ab/ab12....
    /// </summary>
    private void ExtractPackage(Stream stream, string targetDirectory)
    {
        TarInputStream tar = new TarInputStream(stream);
        TarEntry entry = null;
        // The base is normalized to an absolute path ending in a separator, so the prefix test
        // below cannot match a sibling folder with a longer name.
        string baseDirectory = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory);
        if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
            !baseDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            baseDirectory += Path.DirectorySeparatorChar;
        }
        while ((entry = tar.GetNextEntry()) != null)
        {
            // Directory members are skipped, since the target folders come from the file names.
            if (entry.IsDirectory) continue;

            // A member name shorter than two characters makes Substring throw, which the worker
            // turns into Failed.
            string extractDirectory = targetDirectory + entry.Name.Substring(0, 2) + "/";
            string extractFullName = targetDirectory + entry.Name.Substring(0, 2) + "/" + entry.Name;

            // Rejects rooted names and any name that resolves outside the target directory, such
            // as one containing "..", by closing the archive and throwing.
            if (Path.IsPathRooted(entry.Name) ||
                !Path.GetFullPath(extractFullName).StartsWith(baseDirectory, StringComparison.Ordinal))
            {
                tar.Close();
                throw new IOException(string.Format("Invalid package entry name : {0}", entry.Name));
            }

            Util.DirectoryCreate(extractDirectory);

            using (FileStream fs = new FileStream(extractFullName, FileMode.Create))
            {
                tar.CopyEntryContents(fs);
            }

            // Counts unpacked files for Extract_Proc and for the resume record.
            ++mExtractFileIndex;
        }

        tar.Close();
    }

    /// <summary>
    /// Reads the version row for the given platform and sub target.
    /// </summary>
    aVersion GetVersion(string database, aPlatform platform, aSubTarget subTarget)
    {
        SqliteDatabase Database = new SqliteDatabase(database);
        Database.Open();

        aVersion version = (aVersion)Database.ExecuteQueryObject(
            string.Format("SELECT * FROM `{0}` WHERE `Platform` = {1} AND `SubTarget` = {2}",
                VersionTableName, (int)platform, (int)subTarget),
                typeof(aVersion),
                VersionTableName);

        Database.Close();

        return version;
    }

    /// <summary>
    /// Cuts the installed database down to what lookups need; errors are only logged, so completion
    /// goes on.
    /// </summary>
    void OptimationDataBase(string database, aVersion version)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();

        try
        {
            SqliteDatabase Database = new SqliteDatabase(database);
            Database.Open();

            // Patch and package tables are only needed for planning downloads, so they are dropped
            // from the installed copy.
            Database.ExecuteNonQuery(string.Format("DROP TABLE IF EXISTS `{0}`", PatchFileTable));
            Database.ExecuteNonQuery(string.Format("DROP TABLE IF EXISTS `{0}`", PackageFileTable));
            // Keeps only rows of the installed version that are not marked Delete.
            Database.ExecuteNonQuery(string.Format("DELETE FROM `{0}` WHERE `VersionId` <> {1} OR `State` = {2}", SourceFileTable, version.Id, (int)aFileState.Delete));
            // Indexes FileName and UUID, the columns that the download planners and UpdateFile
            // filter on.
            Database.ExecuteNonQuery(string.Format("CREATE INDEX IF NOT EXISTS `{0}_FileName` ON `{0}` (`FileName`)", SourceFileTable));
            Database.ExecuteNonQuery(string.Format("CREATE INDEX IF NOT EXISTS `{0}_UUID` ON `{0}` (`UUID`)", SourceFileTable));
            Database.Close();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Crittercism.LogHandledException(e);
        }

        stopwatch.Stop();
        if (mLog)
        {
            Debug.Log(string.Format("DataBase Optimation Time : {0}", (stopwatch.ElapsedMilliseconds / 1000f).ToString("0.00s")));
        }
    }

    /// <summary>
    /// Copies one file's row, found by UUID in the downloaded database, over the row with the same
    /// Id in the local database.
    /// </summary>
    void UpdateFile(string file)
    {
        SqliteDatabase updateData = new SqliteDatabase(mDownLoadDataBase);
        SqliteDatabase dataBase = new SqliteDatabase(mAssetBundleDataBase);
        updateData.Open();
        dataBase.Open();

        // With no matching row, fileConfig is null and the next line throws; on the worker that
        // fails the run.
        aFile fileConfig = updateData.ExecuteQueryObject<aFile>(
                string.Format("SELECT * FROM `{0}` WHERE `UUID` = '{1}' and `State` <> {2}", SourceFileTable, EscapeSql(file), (int)aFileState.Delete),
                    SourceFileTable);

        string strQuery = string.Format("UPDATE `{0}` SET `Version` = {2}, `BuildType` = {3}, `UUID` = '{4}', `Size` = {5}, `Crc32` = {6}, `State` = {7}, `Dependencies` = '{8}'" +
                                        "WHERE `Id` = {1}", SourceFileTable, fileConfig.Id, fileConfig.Version, (int)fileConfig.BuildType, EscapeSql(fileConfig.UUID), fileConfig.Size, fileConfig.Crc32, (int)fileConfig.State, EscapeSql(fileConfig.Dependencies));
        dataBase.ExecuteNonQuery(strQuery);

        updateData.Close();
        dataBase.Close();
    }

    /// <summary>
    /// Doubles single quotes for SQL string literals: "it's" becomes "it''s"; null is returned
    /// unchanged.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return (value == null) ? value : value.Replace("'", "''");
    }

    /// <summary>
    /// Starts a fresh resume record for this type and version with both indexes at 0.
    /// </summary>
    private void ClearDownloadIndex(FileType type, int version)
    {
        string path = mAssetBundleRoot + patchStateInfoFile;
        FullVersion fullVersion = new FullVersion();
        fullVersion.type = (int)type;
        fullVersion.version = version;
        fullVersion.index = 0;

        using (StreamWriter sw = File.CreateText(path))
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.Serialize(sw, fullVersion);
        }
    }

    /// <summary>
    /// Returns the saved indexes only for a record of the same type and version; a missing or
    /// unreadable file, or any mismatch, gives 0 and 0, which callers treat as a fresh run.
    /// </summary>
    private void GetDownloadIndex(FileType type, int version, out int index, out int fileIndex)
    {
        string path = mAssetBundleRoot + patchStateInfoFile;
        try
        {
            FullVersion fullVersion = new FullVersion();
            using (StreamReader sr = File.OpenText(path))
            {
                JsonSerializer serializer = new JsonSerializer();
                fullVersion = (FullVersion)serializer.Deserialize(sr, typeof(FullVersion));
            }
            if (fullVersion.version == version && fullVersion.type == (int)type)
            {
                index = fullVersion.index;
                fileIndex = fullVersion.fileIndex;
            }
            else
            {
                index = 0;
                fileIndex = 0;
            }
        }
        catch
        {
            index = 0;
            fileIndex = 0;
        }
    }

    /// <summary>
    /// Read-modify-write of the resume record, keeping type and version; it throws if the file is
    /// missing, which on the worker fails the run.
    /// </summary>
    private void SetDownloadIndex(int index, int fileIndex)
    {
        string path = mAssetBundleRoot + patchStateInfoFile;
        FullVersion fullVersion = new FullVersion();
        using (StreamReader sr = File.OpenText(path))
        {
            JsonSerializer serializer = new JsonSerializer();
            fullVersion = (FullVersion)serializer.Deserialize(sr, typeof(FullVersion));
        }
        fullVersion.index = index;
        fullVersion.fileIndex = fileIndex;

        using (StreamWriter sw = File.CreateText(path))
        {
            JsonSerializer serializer = new JsonSerializer();
            serializer.Serialize(sw, fullVersion);
        }
    }
}

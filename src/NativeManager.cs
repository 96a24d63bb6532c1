/*
 * Each public call first asks the lazily created Plugin, which is non-null only on Android, and
 * returns its answer. Otherwise the call falls through to a local implementation. Dialogs share
 * one path: showDialog stores the listener under a new sequence id. Either the plug-in's
 * OnDialogResult message or the message box's button methods bring that id back to DialogResult,
 * which hands the button index to the listener. Setup gives the plug-in this object's name, which
 * it needs to message results back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Bridge to the game's native plug-in. On Android every call goes to the plug-in; elsewhere the
/// same services are done here: dialogs through the game's message boxes, the indicator and toasts
/// through the UI, DNS through System.Net, storage and memory from the file system and runtime.
/// </summary>
public class NativeManager : SingletonBase<NativeManager>
{
    /// <summary>
    /// Fills on first read, so the culture lookup runs at most once per process unless it fails.
    /// </summary>
    static CultureInfo s_Korea;

    public static CultureInfo KoreaCultureInfo
    {
        get
        {
            if (s_Korea == null)
            {
                // A runtime without culture data (invariant globalization) has no ko-KR.
                try { s_Korea = CultureInfo.GetCultureInfo("ko-KR"); }
                catch (CultureNotFoundException) { s_Korea = CultureInfo.InvariantCulture; }
            }
            return s_Korea;
        }
    }

    const string PluginClass = "com.jalberix.nativemanager.NativeManager";

    AndroidJavaObject m_Plugin;
    GameObject m_Indicator;
    int m_DialogSeq;
    /// <summary>
    /// Holds listeners waiting for a dialog answer, keyed by the id sent with the dialog. An entry
    /// leaves the map when its answer arrives.
    /// </summary>
    Dictionary<int, Action<string>> m_Dialogs = new Dictionary<int, Action<string>>();

    static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    AndroidJavaObject Plugin
    {
        get
        {
            // Fetches the Java object on first use and keeps it. On other platforms it stays null,
            // and every method uses that as its switch to the local path.
            if (m_Plugin == null && IsAndroid)
            {
                AndroidJavaClass jc = new AndroidJavaClass(PluginClass);
                m_Plugin = jc.CallStatic<AndroidJavaObject>("Instance");
            }
            return m_Plugin;
        }
    }

    public void Setup()
    {
        if (Plugin != null)
            Plugin.Call("Setup", new object[] { gameObject.name });
    }

    #region Dialog, indicator, toast
    /// <summary>
    /// The listener gets the pressed button's index as a string: "0" for button1, "1" for button2.
    /// </summary>
    public void showDialog(string title, string message, string button1, string button2, bool cancelable = false, Action<string> listener = null)
    {
        // Ids rise from 1 for each dialog, even one without a listener, so an answer for an old id
        // never reaches a newer dialog's listener.
        int id = ++m_DialogSeq;
        if (listener != null)
            m_Dialogs[id] = listener;

        if (Plugin != null)
        {
            // Sends the plug-in the id as a string and the name of the method to message back, so
            // the answer arrives in OnDialogResult as "id,button". A missing second button is sent
            // as an empty string.
            Plugin.Call("showDialog", new object[] { title, message, button1, button2 ?? string.Empty, cancelable, id.ToString(), "OnDialogResult" });
            return;
        }

        UIMessagebox.MessageBox box = new UIMessagebox.MessageBox();
        box.strTitle = title;
        box.strMessage = message;
        box.Type = UIMessagebox.TYPE.BASIC;
        box.ButtonType = string.IsNullOrEmpty(button2) ? UIMessagebox.BUTTON_TYPE.OK : UIMessagebox.BUTTON_TYPE.OK_CANCEL;
        box.strOkFuncName = "OnNativeDialogButton0";
        // With one button, cancelling also reports button 0, so the listener only ever sees "0".
        box.strCancelFuncName = string.IsNullOrEmpty(button2) ? "OnNativeDialogButton0" : "OnNativeDialogButton1";
        box.goTarget = gameObject;
        // The id rides along as the message box parameter and returns as the argument of the named
        // button method.
        box.objParam = id;
        box.bEscape = cancelable;
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(box);
    }

    void OnNativeDialogButton0(int id)
    {
        DialogResult(id, "0");
    }

    void OnNativeDialogButton1(int id)
    {
        DialogResult(id, "1");
    }

    /// <summary>
    /// Plug-in callback: "id,button".
    /// </summary>
    void OnDialogResult(string message)
    {
        // Drops anything other than exactly two fields with a numeric id. Example: "3,1" answers
        // dialog 3 with "1".
        string[] args = message.Split(',');
        int id;
        if (args.Length == 2 && int.TryParse(args[0], out id))
            DialogResult(id, args[1]);
    }

    void DialogResult(int id, string result)
    {
        Action<string> listener;
        if (!m_Dialogs.TryGetValue(id, out listener))
            return;
        // Removing the entry before the call means each dialog answers at most once.
        m_Dialogs.Remove(id);
        listener(result);
    }

    public void ShowIndicator()
    {
        if (Plugin != null)
        {
            Plugin.Call("ShowIndicator");
            return;
        }

        // Builds the local spinner once as a child of this object, then only toggles it.
        if (m_Indicator == null)
        {
            m_Indicator = new GameObject("LoadingCircle");
            m_Indicator.transform.parent = transform;
            m_Indicator.AddComponent<UILoadingCircle>();
        }
        m_Indicator.SetActive(true);
    }

    public void HideIndicator()
    {
        if (Plugin != null)
        {
            Plugin.Call("HideIndicator");
            return;
        }

        if (m_Indicator != null)
            m_Indicator.SetActive(false);
    }

    public void ShowToast(string message)
    {
        if (Plugin != null)
        {
            Plugin.Call("ShowToast", new object[] { message });
            return;
        }

        // Local toasts appear for 2 seconds as a lobby message.
        SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(message, 2f, UIMessageSimple.MessageType.Lobby_Message);
    }
    #endregion

    #region Device checks
    public bool IsDebuggable()
    {
        if (Plugin != null)
            return Plugin.Call<bool>("IsDebuggable");

        return System.Diagnostics.Debugger.IsAttached;
    }

    /// <summary>
    /// Tamper check: code injected into the process at start-up (startup hooks, a profiler).
    /// </summary>
    public bool IsDectection()
    {
        if (Plugin != null)
            return Plugin.Call<bool>("IsDectection");

        // Any one of these environment settings counts as a detection.
        return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DOTNET_STARTUP_HOOKS"))
            || Environment.GetEnvironmentVariable("CORECLR_ENABLE_PROFILING") == "1"
            || Environment.GetEnvironmentVariable("COR_ENABLE_PROFILING") == "1";
    }

    public bool IsGoogleServices()
    {
        return Plugin != null && Plugin.Call<bool>("IsGoogleServices");
    }

    public void SetupGooglePlayServices()
    {
        if (Plugin != null)
            Plugin.Call("SetupGooglePlayServices");
    }

    public bool IsGenymotionDevice()
    {
        if (Plugin != null)
            return Plugin.Call<bool>("IsGenymotionDevice");

        // Off Android, this only checks whether the device name contains that word, ignoring case.
        return SystemInfo.deviceName != null && SystemInfo.deviceName.IndexOf("genymotion", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Desktop: 16 hex digits derived from the machine id, stable like Android's per-device id.
    /// </summary>
    public string GetAndroidID()
    {
        if (Plugin != null)
            return Plugin.Call<string>("GetAndroidID");

        // The seed is the machine name, replaced by the machine-id file's trimmed text where that
        // file exists.
        string seed = Environment.MachineName;
        const string machineId = "/etc/machine-id";
        if (File.Exists(machineId))
            seed = File.ReadAllText(machineId).Trim();

        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(seed));
            // Keeps only the first 8 hash bytes, giving 16 lowercase hex digits, and the same seed
            // always yields the same id.
            return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    public int GetSdkVersion()
    {
        if (Plugin != null)
            return Plugin.Call<int>("GetSdkVersion");

        // There is no local SDK level, so callers get 0.
        return 0;
    }

    /// <summary>
    /// The app's signing key. Desktop: the game assembly's strong-name public key, empty when the
    /// assembly is not signed.
    /// </summary>
    public string SecurityKey
    {
        get
        {
            if (Plugin != null)
                return Plugin.Call<string>("SecurityKey");

            byte[] key = typeof(NativeManager).Assembly.GetName().GetPublicKey();
            // Returns the key as hex digits with the separators removed, uppercase as BitConverter
            // writes them.
            return key == null ? string.Empty : BitConverter.ToString(key).Replace("-", string.Empty);
        }
    }
    #endregion

    #region Network
    public string[] GetHostAddress(string host, string port)
    {
        if (Plugin != null)
            return Plugin.Call<string[]>("GetHostAddress", new object[] { host, port });

        IPAddress address;
        // A literal IP address comes back as a single entry with no DNS query.
        if (IPAddress.TryParse(host, out address))
            return new string[] { address.ToString() };

        try
        {
            IPAddress[] list = Dns.GetHostAddresses(host);
            string[] result = new string[list.Length];
            for (int i = 0; i < list.Length; i++)
                result[i] = list[i].ToString();
            return result;
        }
        catch (Exception)
        {
            // A failed lookup returns null rather than an empty array, so callers must check for
            // null.
            return null;
        }
    }
    #endregion

    #region Storage, memory
    public bool IsExternalStorageWritable()
    {
        if (Plugin != null)
            return Plugin.Call<bool>("IsExternalStorageWritable");

        try
        {
            string dir = GetExternalStorage();
            Directory.CreateDirectory(dir);
            // Creates the directory if needed, then counts it writable unless it carries the
            // read-only attribute. Any exception reads as not writable.
            return (new DirectoryInfo(dir).Attributes & FileAttributes.ReadOnly) == 0;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public string GetInternalStorage()
    {
        if (Plugin != null)
            return Plugin.Call<string>("GetInternalStorage");

        return Path.Combine(Application.persistentDataPath, "files");
    }

    public string GetExternalStorage()
    {
        if (Plugin != null)
            return Plugin.Call<string>("GetExternalStorage");

        return Path.Combine(Path.Combine(Application.persistentDataPath, "external"), "files");
    }

    string CacheDirectory
    {
        get { return Path.Combine(Application.persistentDataPath, "cache"); }
    }

    public bool IsAvailableDiskSpace(ulong size)
    {
        if (Plugin != null)
            return Plugin.Call<bool>("IsAvailableDiskSpace", new object[] { (long)size });

        string dir = Path.GetFullPath(Application.persistentDataPath);
        Directory.CreateDirectory(dir);
        DriveInfo drive = null;
        // Picks the drive whose root is the longest prefix of the data path, so a nested mount
        // beats the root. Example: with roots "/" and "/home/", a path under "/home/" uses the
        // second. With no match the answer is false.
        foreach (DriveInfo d in DriveInfo.GetDrives())
        {
            if (dir.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal)
                && (drive == null || d.RootDirectory.FullName.Length > drive.RootDirectory.FullName.Length))
                drive = d;
        }
        return drive != null && (ulong)drive.AvailableFreeSpace >= size;
    }

    /// <summary>
    /// Total memory in MB.
    /// </summary>
    public int GetTotalMemory()
    {
        if (Plugin != null)
            return Plugin.Call<int>("GetTotalMemory");

        const string meminfo = "/proc/meminfo";
        if (File.Exists(meminfo))
        {
            foreach (string line in File.ReadAllLines(meminfo))
            {
                long kb;
                string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // MemTotal is listed in kB, so dividing by 1024 gives MB. Example: 8000000 kB
                // gives 7812.
                if (parts.Length >= 2 && parts[0] == "MemTotal:" && long.TryParse(parts[1], out kb))
                    return (int)(kb / 1024);
            }
        }
        System.GC.Collect(0);
        // Without that file, falls back to the total available memory the GC reports, read after a
        // generation 0 collection.
        return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public void GC()
    {
        if (Plugin != null)
        {
            Plugin.Call("GC");
            return;
        }

        // Runs finalizers already queued before the full collection.
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
    }

    /// <summary>
    /// Empties the app's cache directory.
    /// </summary>
    public void CleanCache()
    {
        if (Plugin != null)
        {
            Plugin.Call("CleanCache");
            return;
        }

        // Deletes the whole cache directory with its contents, and it is not recreated here.
        if (Directory.Exists(CacheDirectory))
            Directory.Delete(CacheDirectory, true);
    }

    #endregion
}

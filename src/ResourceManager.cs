/*
 * Loads assets and scenes from asset bundles listed in a SQLite table, keeps the loaded entries in
 * a cache keyed by lowercased file name, and unloads them after their expiry time passes.
 * Synchronous loads build entries at once. Asynchronous loads queue DecompressionEntry requests,
 * which Update drains through the UpdateAssetBundel coroutine; that coroutine's callback refreshes
 * each entry's expiry and releases dependencies. Every cached entry also sits in a heap ordered by
 * expiry ticks. LateUpdate starts a timed garbage pass over that heap every five seconds while no
 * loading runs, and StartGC runs a full pass after scene changes. Dependencies, stored as Id
 * lists, are requested before the asset that needs them, and files missing from the table fall
 * back to Resources.Load or plain Unity scene loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reached through SingletonBase. Awake must run before any load, because it opens the database and
/// fills the per-type expiry table that every load reads.
/// </summary>
public class ResourceManager : SingletonBase<ResourceManager>
{
	#region Define

	/// <summary>
	/// Cache tier picked in Awake from NativeManager's total memory: Height for values of 2000 or
	/// more, Middle from 1500, Low below that. Each tier has its own expiry durations.
	/// </summary>
	public enum cacheLevel
	{
		Height,
		Middle,
		Low,
	}

	public delegate void SceneChangeEvent();

	/// <summary>
	/// Raised by OnSceneChange at the start of LoadScene and LoadSceneAsync only; the additive
	/// loaders do not raise it.
	/// </summary>
	public event SceneChangeEvent sceneChange;

	//! Constants
	const long ticksToMilliseconds = TimeSpan.TicksPerMillisecond;
	/// <summary>
	/// TimeSpan ticks are 100 ns, so one second is 10,000,000 ticks; all timing and expiry values
	/// in this class use these units.
	/// </summary>
	const long ticksToSeconds = TimeSpan.TicksPerSecond;


	//! Warning
	const long woringTicks = ticksToSeconds / 10;
	/// <summary>
	/// One fiftieth of a second, which is 200,000 ticks.
	/// </summary>
	const long durationGC = ticksToSeconds / 50;

	// 캐싱 Config
	static long[] ticksOfDuration = new long[4];


	/// <summary>
	/// Delay, counted from the pass's start time, before an entry the garbage pass could not unload
	/// is due again: one second.
	/// </summary>
	const long nextTicks = 1 * ticksToSeconds;
	/// <summary>
	/// Passed to both heap constructors and used as the initial capacity of the cache dictionary.
	/// </summary>
	const int maxCacheCount = 4096;
	/// <summary>
	/// Cap on loads in flight used by UpdateAssetBundel.
	/// </summary>
	const int maxAsyncQueue = 5;
	const int BufferSize = 1024 * 1024;
	/// <summary>
	/// Table of aFile rows, queried by FileName, Id or GroupId.
	/// </summary>
	const string SourceFileTable = "aSource";
	/// <summary>
	/// Table queried in Awake for the aVersion row of the fixed platform and sub-target.
	/// </summary>
	const string VersionTableName = "aVersion";
	/// <summary>
	/// Seconds between timed garbage passes, counted down in LateUpdate.
	/// </summary>
	const float updateInterval = 5.0F;

	#endregion

	#region Member fields

	/// <summary>
	/// When true, UpdateAssetBundel stops starting loads while five are in flight; the cap is
	/// lifted while a GC coroutine runs.
	/// </summary>
	public bool mIsAsyncLimit = true;
	/// <summary>
	/// Offset added to async priorities so that requests made in the same frame keep their call
	/// order. LoadAsync adds 5, LoadAsyncScene adds 20, and LateUpdate clears it every frame.
	/// </summary>
	long tickOfPriority = 0;
	/// <summary>
	/// Separators of the Dependencies column, so "12,15;20" yields the Ids 12, 15 and 20.
	/// </summary>
	char[] separator = { ',', ';' };

	#endregion

	#region Internal data

	/// <summary>
	/// Set in Awake; the static getters return these values, which are null before Awake has run.
	/// </summary>
	static string mAssetBundleRoot;
	static string mAssetBundleLibrary;
	static string mAssetBundleDataBase;

	//! Variables
	SqliteDatabase mDb;
	/// <summary>
	/// Fixed in Awake to Android and Generic and used only to pick the version row.
	/// </summary>
	aPlatform mPlatform;
	aSubTarget mSubTarget;
	aVersion mVersion;
	/// <summary>
	/// Overwritten in Awake according to total memory.
	/// </summary>
	public cacheLevel Level = cacheLevel.Low;

	//! Priority Queue
	HeapPriorityQueue<DecompressionEntry> mCompletedQueue = new HeapPriorityQueue<DecompressionEntry>(maxCacheCount);	// No need priority
	/// <summary>
	/// Holds cached entries ordered by expiry ticks, smallest first, so First is the next entry to
	/// expire. Entries created for scene loads are not added here.
	/// </summary>
	HeapPriorityQueue<CacheEntry> mPriorityQueue = new HeapPriorityQueue<CacheEntry>(maxCacheCount);			// Need priority, the result of a small value is first.

	//! AssetBundle Cache
	Dictionary<string, CacheRef> mCache = new Dictionary<string, CacheRef>(maxCacheCount);

	//! Object pool
	ObjectPool<CacheEntry> EntryPools = new ObjectPool<CacheEntry>(o => o.OnReset(), o => o.Release());
	/// <summary>
	/// Each pooled DecompressionEntry carries one queued async request. UpdateAssetBundel returns
	/// it to the pool when the request is cancelled or when its load callback finishes.
	/// </summary>
	ObjectPool<DecompressionEntry> DecompressionPools = new ObjectPool<DecompressionEntry>(null, o => o.Release());
	#endregion

	#region Intervals Members

	/// <summary>
	/// Sum of timeScale/deltaTime over the frames since the last reset. For example, three frames
	/// of 0.02 s at timeScale 1 add 150. It is reset together with timeleft.
	/// </summary>
	float accum = 0f;
	/// <summary>
	/// Seconds left before LateUpdate starts the next garbage pass; reset by ResetGarbageCollection
	/// and by Update when an async drain starts.
	/// </summary>
	float timeleft = updateInterval;
	#endregion

	#region Thread control flags
	/// <summary>
	/// True while UpdateAssetBundel drains the async queue. It blocks the timed garbage pass and
	/// makes GC wait.
	/// </summary>
	bool m_IsUpdateAssetProcess = false;
	/// <summary>
	/// True while the GC coroutine runs; UpdateAssetBundel ignores the in-flight cap meanwhile.
	/// </summary>
	bool m_IsGCProcess = false;
	public Coroutine GC_coroutine;
	/// <summary>
	/// Kept so that StartGC and StopGC can stop a running GC coroutine before another one starts.
	/// </summary>
	public IEnumerator GC_enumerator;
	/// <summary>
	/// True while a GarbageCollection coroutine walks the heap.
	/// </summary>
	bool m_IsGarbageCollectionProcess = false;
	/// <summary>
	/// Holds the timed pass started by LateUpdate, which scene loads and GC stop. The pass that GC
	/// starts itself is not stored here.
	/// </summary>
	IEnumerator m_GarbageCollectionEnumerator;

	#endregion

	#region Public support methods

	public bool version_valid
	{
		get { return mVersion != null; }
	}

	public string version_string
	{
		// For example, AppVersion 3 and Version 12 give "3.12". The result is empty when Awake
		// found no version row.
		get { return mVersion == null ? string.Empty : StringMng.Format("{0}.{1}", new object[] { mVersion.AppVersion, mVersion.Version }); }
	}

	public static string GetAssetBundleRoot()
	{
		return mAssetBundleRoot;
	}

	public static string GetAssetBundleLibrary()
	{
		return mAssetBundleLibrary;
	}

	public static string GetAssetDatabase()
	{
		return mAssetBundleDataBase;
	}

	#endregion

	#region Unity methods

	void Awake()
	{
		Debug.Log("-> ResourceManager::Awake()");

		// Logs an error when the manager is created while the Intro or Login level is loaded, or
		// when PatchManager.activeState is false.
		bool isInit = Application.loadedLevelName == "Intro" || Application.loadedLevelName == "Login";

		if (!isInit)
			isInit = !PatchManager.activeState;

		if (isInit)
			Debug.LogError("패치가 완료되지 않은상태에서 생성되었다. 패치가 완료된 후 생성되도록 수정해주세요.");

		// With writable external storage, the internal root is kept only if AssetDataBase.db
		// exists there; otherwise the parent of the external storage is used.
		if (SingletonBase<NativeManager>.Inst.IsExternalStorageWritable())
		{
			string conn = SingletonBase<NativeManager>.Inst.GetInternalStorage();
			conn = conn.Replace("\\", "/");
			string[] args = conn.Split('/');
			int length = args.Length;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// The root is the parent directory plus "Resources/". For example, "/data/app/files"
			// splits into "", "data", "app" and "files"; the last part is dropped, which gives
			// "/data/app/Resources/".
			for (int i = 0; i < length - 1; ++i)
			{
				builder.Append(args[i]);
				builder.Append("/");
			}
			mAssetBundleRoot = builder.ToString() + "Resources/";

			string adb = mAssetBundleRoot + "AssetDataBase.db";
			if (!System.IO.File.Exists(adb))
			{
				conn = SingletonBase<NativeManager>.Inst.GetExternalStorage();
				conn = conn.Replace("\\", "/");
				args = conn.Split('/');
				length = args.Length;
				// Clears the reused builder; without this the external path would be appended to
				// the internal one.
				builder.Length = 0;
				for (int i = 0; i < length - 1; ++i)
				{
					builder.Append(args[i]);
					builder.Append("/");
				}
				mAssetBundleRoot = builder.ToString() + "Resources/";
			}
		}
		else
		{
			string conn = SingletonBase<NativeManager>.Inst.GetInternalStorage();
			conn = conn.Replace("\\", "/");
			string[] args = conn.Split('/');
			int length = args.Length;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			for (int i = 0; i < length - 1; ++i)
			{
				builder.Append(args[i]);
				builder.Append("/");
			}
			mAssetBundleRoot = builder.ToString() + "Resources/";
		}

		mAssetBundleLibrary = mAssetBundleRoot + "Library/";
		mAssetBundleDataBase = mAssetBundleRoot + "AssetDataBase.db";
		// The database stays open for the life of the manager and is closed in OnDestroy; every
		// later lookup goes through it.
		mDb = new SqliteDatabase(mAssetBundleDataBase);
		mDb.Open();

		mPlatform = aPlatform.Android;
		mSubTarget = aSubTarget.Generic;

		// Load asset version
		mVersion = mDb.ExecuteQueryObject(String.Format("SELECT * FROM `{0}` WHERE `Platform` = {1} AND `SubTarget` = {2}", VersionTableName, (int)mPlatform, (int)mSubTarget), typeof(aVersion), VersionTableName) as aVersion;
		timeleft = updateInterval;

		#region Check ResourceLevel
		// The memory tier decides how long each asset type stays cached after its last use.
		int mem = SingletonBase<NativeManager>.Inst.GetTotalMemory();

		if (mem >= 2000)
		{
			Level = cacheLevel.Height;
			// Durations are in ticks: 20 s is 200,000,000. The largest, 60 s, is 600,000,000 and
			// still fits the int that FloorToInt returns.
			ticksOfDuration[(int)CacheEntry.TYPE.Bunlde] = Mathf.FloorToInt(20F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Scene] = Mathf.FloorToInt(20F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.File] = Mathf.FloorToInt(60F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Texture] = Mathf.FloorToInt(30F * (float)ticksToSeconds);
		}
		else if (mem >= 1500)
		{
			Level = cacheLevel.Middle;
			ticksOfDuration[(int)CacheEntry.TYPE.Bunlde] = Mathf.FloorToInt(15F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Scene] = Mathf.FloorToInt(20F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.File] = Mathf.FloorToInt(45F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Texture] = Mathf.FloorToInt(20F * (float)ticksToSeconds);
		}
		else
		{
			// Low
			Level = cacheLevel.Low;
			ticksOfDuration[(int)CacheEntry.TYPE.Bunlde] = Mathf.FloorToInt(10F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Scene] = Mathf.FloorToInt(15F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.File] = Mathf.FloorToInt(30F * (float)ticksToSeconds);
			ticksOfDuration[(int)CacheEntry.TYPE.Texture] = Mathf.FloorToInt(15F * (float)ticksToSeconds);
		}

		Debug.Log("-> Resource Level : " + Level.ToString());
		#endregion
	}

	protected override void OnDestroy()
	{
		// Coroutines are stopped first so that no pending load callback touches the cache while it
		// is torn down.
		StopAllCoroutines();
		mPriorityQueue.Clear();

		foreach (var iter in mCache)
		{
			CacheEntry entry = (CacheEntry)iter.Value;
			entry.Unload();
		}

		mCache.Clear();

		if (mDb != null)
			mDb.Close();

		base.OnDestroy();
	}
	
	public void AddIgnoreAsset(string path)
	{
		// Normalized the same way as in every loader (lowercased, with single quotes
		// backslash-escaped) so that the path matches cache keys and query text.
		path = path.ToLower();
		path = path.Replace("'", "\\'");

		// Registers the path in CacheEntry's shared ignore list and also flags an entry that is
		// already cached.
		CacheEntry.AddIgnoreAssets(path);

		if (mCache.ContainsKey(path))
		{
			CacheEntry entry = (CacheEntry)mCache[path];
			entry.SetIgnoreAsset(true);
		}
	}

	public void RemoveIgnoreAsset(string path)
	{
		path = path.ToLower();
		path = path.Replace("'", "\\'");

		CacheEntry.RemoveIgnoreAsset(path);

		if (mCache.ContainsKey(path))
		{
			CacheEntry entry = (CacheEntry)mCache[path];
			// If the entry is no longer in the heap, it is put back with its current ticks so that
			// the garbage pass can reach it again. A pass can drop an entry from the heap while it
			// stays in the cache.
			entry.SetIgnoreAsset(false);

			// Invalid된 에셋의 긴급처리
			if(!mPriorityQueue.Contains(entry))
				mPriorityQueue.Enqueue(entry, entry.ticks);
		}
	}

	void Update()
	{
		// Check async load 
		if (mCompletedQueue.First != null)
		{
			// Starts one draining coroutine when queued async work exists and none is running. The
			// garbage timer is reset so that a timed pass does not start right after.
			if (!m_IsUpdateAssetProcess)
			{
				timeleft = updateInterval;
				accum = 0;

				m_IsUpdateAssetProcess = true;
				StartCoroutine(UpdateAssetBundel());
			}
		}
	}

	void LateUpdate()
	{
		// Check garbage collection
		if (!m_IsUpdateAssetProcess && !m_IsGarbageCollectionProcess)
		{
			// Counts down only while no drain and no garbage pass run, so loading pauses the
			// five-second timer.
			timeleft -= Time.deltaTime;
			accum += Time.timeScale / Time.deltaTime;

			if (timeleft <= 0.0f)
			{
				// StartCoroutine runs GarbageCollection up to its first yield at once, which sets
				// m_IsGarbageCollectionProcess before the next frame, so this branch fires only
				// once. With an empty heap, the pass instead resets the timer and ends.
				m_GarbageCollectionEnumerator = GarbageCollection();
				StartCoroutine(m_GarbageCollectionEnumerator);
			}
		}

		// Cleared every frame, so the per-call offset only orders requests within one frame.
		tickOfPriority = 0L;
	}

	IEnumerator UpdateAssetBundel()
	{
		// Starts of LoadAnsyc raise this count and their callbacks lower it again, so it tracks
		// the loads still in flight.
		int count = 0;

		while (mCompletedQueue.Count > 0)
		{
			// Don't need remove(Unreferenced object garbage collect)
			var asyncEntry = mCompletedQueue.Dequeue();

			// Loading cancle
			if (!asyncEntry.IsValid())
			{
				// Cancelled requests go back to the pool without loading.
				DecompressionPools.PutObject(asyncEntry);
				continue;
			}

			StartCoroutine(asyncEntry.target.LoadAnsyc(asyncEntry,
				(result)=>
				{
					// The lambda shares count with the loop, so this decrement is what releases
					// the wait below.
					--count;

					CacheEntry entry = result.target;

					// Check scene (additive, async 변경 수용)
					if (result.scene)
					{
						// The scene entry, and its dependencies when requested, are released one
						// frame later by SceneResourceClear. Only non-additive scenes start a full
						// GC, which first waits for result.async to finish.
						StartCoroutine(SceneResourceClear(entry, result.removeDependencies ? result.dependencies : null));

						if (!result.additive)
							StartGC(result.async);

						if (entry.state == CacheEntry.STATE.LOADED)
						{
							if (AssetBundleManagerOptions.enableLog)
							{
								long ticks = result.accessTicks;
								// Loads longer than woringTicks, 1,000,000 ticks (0.1 s), are
								// logged as warnings; for example, 1,500,000 ticks prints "0.15s".
								if (ticks > woringTicks)
									Debug.LogWarning(string.Format("Load(a) success. Time : {1}, Path : '{0}'", result.sceneName, (ticks / (float)ticksToSeconds).ToString("0.00s")));
								else
									Debug.Log(string.Format("Load(a) success. Time : {1}, Path : '{0}'", result.sceneName, (ticks / (float)ticksToSeconds).ToString("0.00s")));
							}
						}
						else
						{
							Debug.LogError(string.Format("Can't load asynchronously scene of the '{0}'.", result.sceneName));
						}
					}
					else
					{
						// Dependencie bundle remove
						if (result.dependencies != null && result.removeDependencies)
						{
							for (int i = 0; i < result.dependencies.Count; ++i)
							{
								// Unloaded as dependencies, which still allows a reference count
								// of 2.
								Unload((CacheEntry)result.dependencies[i], true);
							}
						}

						result.ClearDependencies();

						if (entry.state == CacheEntry.STATE.LOADED)
						{
							if (AssetBundleManagerOptions.enableLog)
							{
								long ticks = result.accessTicks;
								if (ticks > woringTicks)
									Debug.LogWarning(string.Format("Load(a) success. Time : {1}, Path : '{0}'", entry.file.FileName, (ticks / (float)ticksToSeconds).ToString("0.00s")));
								else
									Debug.Log(string.Format("Load(a) success. Time : {1}, Path : '{0}'", entry.file.FileName, (ticks / (float)ticksToSeconds).ToString("0.00s")));
							}

							// Expiry restarts at the end of the load. At the Low tier a texture
							// gets now plus 15 s, that is, 150,000,000 ticks.
							entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];

							// Entries flagged ignoreUnload keep their old place in the heap.
							if (!entry.ignoreUnload)
								mPriorityQueue.UpdatePriority(entry, entry.ticks);
						}
						else
						{
							Debug.LogError(string.Format("Can't load asynchronously the '{0}'.", entry.file.FileName));
						}
					}

					// The request returns to the pool only after the callback has read everything
					// it needs from result.
					DecompressionPools.PutObject(result);
				}
			)
			);

			count++;

			// Wait when async load max
			while ((mIsAsyncLimit && m_IsGCProcess == false) && count >= maxAsyncQueue)
				yield return null;
		}

		// Reached only once the queue is empty; Update may then start a new drain the next frame.
		m_IsUpdateAssetProcess = false;
	}

	/// <summary>
	/// 파일명으로 AssetBundle경로 반환합니다.
	/// string.Format("{0}{1}/{2}", ResourceManager.GetAssetBundleLibrary(), CommonFunc.GetPlatfomrName(), m.AssetBundleName);
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public string GetAssetPath(string path)
	{
		// 파일명 전체소문가
		path = path.ToLower();
		// 싱글~ 문자 변환
		path = path.Replace("'", "\\'");


		// A cached entry answers without a query. Otherwise the row found by FileName gives the
		// path under the library root, and null means that no such file is listed.
		if (mCache.ContainsKey(path))
		{
			var entry = (CacheEntry)mCache[path];
			return mAssetBundleLibrary + entry.file.path;
		}

		// Load query
		aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, path), SourceFileTable) as aFile;

		string fileName = null;

		if (file != null)
			fileName = mAssetBundleLibrary + file.path;

		return fileName;

	}

	public bool IsCache(string path)
	{
		path = path.ToLower();
		path = path.Replace("'", "\\'");

		if (mCache.ContainsKey(path))
		{
			CacheEntry entry = (CacheEntry)mCache[path];
			// Touching a cached entry sets its expiry to now rather than to now plus a duration,
			// so the next garbage pass already treats it as due. The return value only says
			// whether the entry is valid.
			entry.ticks = DateTime.Now.Ticks;

			if (!entry.ignoreUnload)
			{
				mPriorityQueue.UpdatePriority(entry, entry.ticks);
			}

			return entry.IsValid();
		}

		return false;
	}

	public bool IsAsyncLoadWarning()
	{
		return mCompletedQueue.Count < 2048;
	}

	#region Library

	/// <summary>
	/// Returns groups of its group id.
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	public aFile[] GetGroupInAssets(int Id)
	{
		object[] result = mDb.ExecuteQueryArray(String.Format("SELECT * FROM `{0}` WHERE `GroupId` = {1}", SourceFileTable, Id), typeof(aFile), SourceFileTable);

		// Returns null rather than an empty array when no file has this group Id.
		if (result == null || result.Length == 0)
			return null;

		aFile[] converted = Array.ConvertAll<object, aFile>(result, value => (aFile)value);

		return converted;
	}

	#endregion

	public void LoadScene(string name)
	{
		// Raises sceneChange, then stops any timed garbage pass so that it does not run during the
		// load.
		OnSceneChange();
		//! -add- 2014/03/07 --------------------------------------------------------------------------------
		if (m_GarbageCollectionEnumerator != null)
			StopCoroutine(m_GarbageCollectionEnumerator);
		ResetGarbageCollection();
		//! ------------------------------------------------------------------------------------------------

		// NOTE : Ticks test
		long elapsedTicks = DateTime.Now.Ticks;

		// Scene rows are stored as lowercased "<name>.unity"; for example, "Town" looks up
		// "town.unity".
		string sceneName = (name + ".unity").ToLower();
		sceneName = sceneName.Replace("'", "\\'");

		// Load query
		aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, sceneName), SourceFileTable) as aFile;
		if (file != null)
		{
			// Bundled scenes load synchronously and release their dependencies afterwards;
			// unbundled scenes go through plain LoadLevel followed by a full GC.
			AssetSceneLoad(name, file, false, true);
		}
		else
		{
			Application.LoadLevel(name);
			StartGC();
		}

		elapsedTicks = DateTime.Now.Ticks - elapsedTicks;

		if (AssetBundleManagerOptions.enableLog)
		{
			if (elapsedTicks > woringTicks)
				Debug.LogWarning(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), name));
			else
				Debug.Log(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), name));
		}
	}

	/// <summary>
	/// Unlike LoadScene, this raises no sceneChange event, leaves the garbage pass running and
	/// starts no GC on either path.
	/// </summary>
	public void LoadAdditiveScene(string name)
	{
		// NOTE : Ticks test
		long elapsedTicks = DateTime.Now.Ticks;

		string sceneName = (name + ".unity").ToLower();
		sceneName = sceneName.Replace("'", "\\'");

		// Load query
		aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, sceneName), SourceFileTable) as aFile;
		if (file != null)
		{
			AssetSceneLoad(name, file, true, true);
		}
		else
		{
			Application.LoadLevelAdditive(name);
		}

		elapsedTicks = DateTime.Now.Ticks - elapsedTicks;

		if (AssetBundleManagerOptions.enableLog)
		{
			if (elapsedTicks > woringTicks)
				Debug.LogWarning(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), name));
			else
				Debug.Log(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), name));
		}
	}

	public void LoadSceneAsync(string name, Action<AsyncOperation> listener)
	{
		OnSceneChange();

		string sceneName = (name + ".unity").ToLower();
		sceneName = sceneName.Replace("'", "\\'");

		// Load query
		aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, sceneName), SourceFileTable) as aFile;
		if (file != null)
		{
			// Bundled scenes are queued through LoadAsyncScene. Otherwise the listener gets the
			// AsyncOperation at once, and the GC waits until that operation completes.
			LoadAsyncScene(name, file, false, listener);
		}
		else
		{
			AsyncOperation async = Application.LoadLevelAsync(name);
			if (listener != null)
				listener(async);
			StartGC(async);
		}
	}

	/// <summary>
	/// Additive form of LoadSceneAsync, without the sceneChange event or a GC.
	/// </summary>
	public void LoadAdditiveSceneAsync(string name, Action<AsyncOperation> listener)
	{
		string sceneName = (name + ".unity").ToLower();
		sceneName = sceneName.Replace("'", "\\'");

		// Load query
		aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, sceneName), SourceFileTable) as aFile;
		if (file != null)
		{
			LoadAsyncScene(name, file, true, listener);
		}
		else
		{
			AsyncOperation async = Application.LoadLevelAdditiveAsync(name);
			if (listener != null)
				listener(async);
		}
	}

	#region Support methods

	/// <summary>
	/// Synchronous load. Success is logged only for a first load, while a failure always logs an
	/// error.
	/// </summary>
	public UnityEngine.Object Load(string path, bool removeDependencies = false)
	{
		UnityEngine.Object result = null;

		path = path.ToLower();
		path = path.Replace("'", "\\'");

		string string_without_extension = AssetBundleCommon.GetFilePathWithoutExtension(path);

		bool first = true;

		// NOTE : Ticks test
		long elapsedTicks = DateTime.Now.Ticks;

		// Cache hits never fall back to Resources, so they always return the entry's mainAsset,
		// whatever it holds after the reload.
		if (mCache.ContainsKey(path))
		{
			#region Loaded Asset
			CacheEntry entry = (CacheEntry)mCache[path];

			// Entries can stay in the cache after Unload has released their assets, so an invalid
			// entry reloads its dependencies first and then itself.
			if (!entry.IsValid())
			{
				// Load dependencies
				if (!string.IsNullOrEmpty(entry.file.Dependencies))
				{
					DependencesLoads(entry.file.Dependencies);
				}

				entry.Load();
				entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];
			}
			else
			{
				first = false;
				entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];
			}

			if (!entry.ignoreUnload)
			{
				mPriorityQueue.UpdatePriority(entry, entry.ticks);
			}

			//! -modified- 2014/05/10 오류 수정
			result = entry.mainAsset;
			//! ------------------------------------------------------------------------------------------------
			#endregion
		}
		else
		{
			// Load query
			aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, path.ToLower()), SourceFileTable);
			// LoadAssetFile registers the new entry in both the cache and the heap.
			if (file != null)
			{
				// No Cache
				CacheEntry entry = LoadAssetFile(file, removeDependencies);
				if (entry != null)
				{
					result = entry.mainAsset;
				}
			}

			// Check SD Asset
			// db에서 검색이 안될경우, Assets/Resources에서 에셋을 검색합니다.
			if (result == null)
				result = Resources.Load(string_without_extension);
		}

		elapsedTicks = DateTime.Now.Ticks - elapsedTicks;
		// Reached after both the table and Resources.Load found nothing, or after a cached entry
		// yielded no mainAsset.
		if (result == null)
		{
			Debug.LogError(string.Format("Load fail, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), path));	//! -modified- 2014/05/20
		}
		else
		{
			if (AssetBundleManagerOptions.enableLog)
			{
				// 첫 로드시 로그 찍는 부분 Low플랫폼은 0.05정도 딜레이를 찍는다
				//! -modified- 2014/06/09 오타 수정
				if (first)
				{
					if (elapsedTicks > woringTicks)
						Debug.LogWarning(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), path));
					else
						Debug.Log(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), path));
				}
			}
		}

		return result;
	}

	public T Load<T>(string path, bool removeDependencies = false) where T : UnityEngine.Object
	{
		UnityEngine.Object result = Load(path, removeDependencies);

		// Convert asset
		T convert = result as T;
		// If the asset is not a T itself but a GameObject, the T component on it is returned,
		// otherwise null. Load<Shaderbundles> on a prefab, for example, yields its Shaderbundles
		// component.
		if (convert == null)
		{
			var go = result as UnityEngine.GameObject;
			if (go != null)
				convert = go.GetComponent(typeof(T)) as T;
		}

		return convert;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="path"></param>
	/// <param name="listener"></param>
	/// <param name="priority">A smaller value means faster.</param>
	public void LoadAsync(string path, Action<UnityEngine.Object> listener, long priority = 5000L)
	{
		// Priority is the frame number plus the caller's value plus the in-frame offset. At frame
		// 300, the third default call of that frame gets 300 + 5000 + 10 = 5310. Smaller values
		// are dequeued first, so requests from earlier frames generally go first.
		path = path.ToLower();
		//! -modified- 2014/03/25 Change the priority.
		// BG씬이나 기본데이터 로딩과 같이 우선순위가 필요한 로딩을 위하여 Priority 를 프레임단위로 수정합니다.
		priority = Time.frameCount + priority + tickOfPriority;
		tickOfPriority += 5L;	//! -modified- 2014/04/05 10 -> 5로 변경
		#region Parameter check

		path = path.Replace("'", "\\'");
		#endregion

		CacheEntry entry;
		if (mCache.ContainsKey(path))
		{
			// Re load
			entry = (CacheEntry)mCache[path];

			// A valid entry answers the listener at once without queuing anything.
			if (entry.IsValid())
			{
				//// If the loaded resource, the call returns if the callback handle.
				entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];

				if (listener != null)
					listener(entry.mainAsset);

			}
			else if (entry.state != CacheEntry.STATE.LOADED)
			{
				// Load dependencies
				List<CacheRef> dependencies = null;

				if (!string.IsNullOrEmpty(entry.file.Dependencies))
				{
					// Dependencies start from the request's priority minus one, so they rank ahead
					// of it.
					dependencies = DependencesLoadsAsync(entry.file.Dependencies, priority - 1L);
				}

				// Reload requests for a cached but unloaded entry keep their dependencies after
				// the load, unlike new requests from this method.
				DecompressionEntry assetentry = DecompressionPools.GetObject();
				assetentry.target = entry;
				assetentry.scene = false;
				assetentry.additive = false;
				assetentry.removeDependencies = false;
				assetentry.assetListener = listener;
				assetentry.sceneListener = null;
				assetentry.dependencies = dependencies;

				// Change state.
				if (entry.state == CacheEntry.STATE.NONE || entry.state == CacheEntry.STATE.FAILED)
					entry.state = CacheEntry.STATE.WAIT;

				mCompletedQueue.Enqueue(assetentry, priority);

				// The queued entry gets the bundle-type duration rather than the one for its own
				// asset type.
				entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)CacheEntry.TYPE.Bunlde];
			}
			else
			{
				// Update priority
				entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];
			}

			if (!entry.ignoreUnload)
			{
				mPriorityQueue.UpdatePriority(entry, entry.ticks);
			}

		}
		else
		{
			// Load query
			aFile file = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `FileName` = '{1}'", SourceFileTable, path.ToLower()), SourceFileTable);

			if (file != null)
			{
				// New files are queued with removeDependencies set, so their dependencies are
				// unloaded once the asset has loaded.
				LoadAsyncAssetBundle(file, priority, true, listener);
			}
			else
			{
				// Unlisted files load synchronously from Resources, and the listener is called at
				// once, with null if nothing was found.
				string string_without_extension = AssetBundleCommon.GetFilePathWithoutExtension(path);
				// Load asset
				UnityEngine.Object asset = Resources.Load(string_without_extension);
				if (listener != null)
					listener(asset);
			}
		}
	}

	// Shader 이름으로 Shader에 접근하는 방식이었다. 
	// Standart 쉐이더만 가능했고, PC,IOS,AOS 등에 따라 mobile, pc 접두어 처리한 것으로 보인다.

	public Shader LoadShader(string shaderName)
	{
		// A shader found by name is returned directly. Otherwise the last path segment names a
		// prefab: "mobile/GUI/Text Shader" loads "shaders/text shader.prefab" (Load lowercases it)
		// and returns its first shader, or null if the prefab has no Shaderbundles.
		Shader shader = Shader.Find(shaderName);

		if (shader != null)	// 여기서 리턴되는 것이 PC용 행동
			return shader;

		// 공유 목록을 로드 한다
		//  /를 구분자로 shader이름을 파싱한다	
		var splits = shaderName.Split(new char[] { '/' });
		string last = splits[splits.Length - 1];

		// Shader : GUI/Text Shader, mobile/GUI/Text Shader
		// 셰이더는 쉐이더 번들링만 경로를 추측할 수 없다.
		Shaderbundles shaders = Load<Shaderbundles>("shaders/" + last + ".prefab");

		if (shaders == null)
			return null;

		return shaders.shaders[0];
	}

	//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
	public void Unload(CacheEntry entry, bool is_dependencies = false)
	{
		// A dependency may still be unloaded with a reference count of 2, a directly requested
		// entry only with 1 or less, and entries on the ignore list are kept. The entry stays in
		// the cache and the heap either way.
		if (entry == null)
			return;

		// Check reference counting
		if (entry.GetRefcount() > (is_dependencies ? 2 : 1))
			return;

		// Check ignore unload asset
		if (CacheEntry.IsIgnoreUnload(entry))
			return;

		entry.Unload();
	}

	//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
	List<CacheRef> DependencesLoads(string dependences, bool removeDependencies = false)
	{
		// Synchronously loads each Id listed in the string and returns the entries, cached or new,
		// in list order; Ids without a row are skipped. Nested dependencies load first through
		// recursion and, when removeDependencies is set, are unloaded again once their parent has
		// loaded.
		List<CacheRef> dependenciesEntry = new List<CacheRef>();

		if (!string.IsNullOrEmpty(dependences))
		{
			string[] splits = dependences.Split(separator);
			for (int i = 0; i < splits.Length; ++i)
			{
				// Load dependencies
				string dependence = splits[i];
				// Each Id is trimmed, so "12, 15" works as well.
				aFile dependenceFile = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `Id` = {1}", SourceFileTable, dependence.Trim()), SourceFileTable);
				if (dependenceFile != null)
				{
					bool first = true;

					// Check save asset
					if (mCache.ContainsKey(dependenceFile.FileName))
					{
						CacheEntry dependenceEntry = (CacheEntry)mCache[dependenceFile.FileName];
						if (!dependenceEntry.IsValid())
						{
							List<CacheRef> dependenciesEntryEntry = null;

							if (!string.IsNullOrEmpty(dependenceEntry.file.Dependencies))
							{
								//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
								dependenciesEntryEntry = DependencesLoads(dependenceEntry.file.Dependencies, removeDependencies);
							}

							dependenceEntry.Load();
							dependenceEntry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)dependenceEntry.assetType];

							// Dependece
							if (removeDependencies && dependenciesEntryEntry != null)
							{
								for (int j = 0; j < dependenciesEntryEntry.Count; ++j)
								{
									Unload((CacheEntry)dependenciesEntryEntry[j], true);
								}
							}
						}
						else
						{
							first = false;
							// Already valid dependencies only get a new expiry.
							dependenceEntry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)dependenceEntry.assetType];
						}

						if (!dependenceEntry.ignoreUnload)
						{
							mPriorityQueue.UpdatePriority(dependenceEntry, dependenceEntry.ticks);
						}

						dependenciesEntry.Add(dependenceEntry);
					}
					else
					{
						// NOTE : Ticks test
						long elapsedTicks = DateTime.Now.Ticks;

						// Dependencie bundle load
						CacheEntry entry = LoadAssetFile(dependenceFile, removeDependencies);
						if (entry != null)
							dependenciesEntry.Add(entry);

						elapsedTicks = DateTime.Now.Ticks - elapsedTicks;
						if (entry != null)
						{
							//! -modified- 2014/03/01 로그 출력 지연 문제 수정

							// 첫 로드시 로그 찍는 부분 Low플랫폼은 0.05정도 딜레이를 찍는다
							if (first && AssetBundleManagerOptions.enableLog)
							{
								if (elapsedTicks > woringTicks)
									Debug.LogWarning(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), dependenceFile.FileName));
								else
									Debug.Log(string.Format("Load success, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), dependenceFile.FileName));
							}
						}
						else
						{
							Debug.LogError(string.Format("Load fail, Time : {0}, Path : '{1}'", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), dependenceFile.FileName));
						}
					}
				}
			}
		}

		return dependenciesEntry;
	}

	//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
	List<CacheRef> DependencesLoadsAsync(string dependences, long priority, bool removeDependencies = false)
	{
		// Queues each listed dependency with consecutive priorities that end just below the
		// caller's. With priority 5309 and three Ids, index runs 5306, 5307, 5308, so the
		// dependencies are dequeued in list order ahead of their parent at 5310; a missing row
		// does not advance index.
		List<CacheRef> dependenciesEntry = new List<CacheRef>();

		if (!string.IsNullOrEmpty(dependences))
		{
			string[] splits = dependences.Split(separator);

			// 로딩 순서를 우선순위를 이용하여 결정한다.
			long index = priority - splits.Length;

			for (int i = 0; i < splits.Length; ++i)
			{
				var dependence = splits[i];

				// Load dependencies
				aFile dependenceFile = mDb.ExecuteQueryObject<aFile>(String.Format("SELECT * FROM `{0}` WHERE `Id` = {1}", SourceFileTable, dependence.Trim()), SourceFileTable);
				if (dependenceFile != null)
				{
					// Check save asset
					if (mCache.ContainsKey(dependenceFile.FileName))
					{
						CacheEntry entry = (CacheEntry)mCache[dependenceFile.FileName];
						// Cached entries that are not yet LOADED are queued again, while loaded
						// ones only get a new expiry.
						if (entry.state != CacheEntry.STATE.LOADED)
						{
							List<CacheRef> dependenciesEntryEntry = null;

							if (!string.IsNullOrEmpty(entry.file.Dependencies))
							{
								//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
								dependenciesEntryEntry = DependencesLoadsAsync(entry.file.Dependencies, priority - splits.Length, removeDependencies);
							}

							DecompressionEntry decompressionEntry = DecompressionPools.GetObject();
							decompressionEntry.target = entry;
							decompressionEntry.scene = false;
							decompressionEntry.additive = false;
							decompressionEntry.removeDependencies = removeDependencies;
							decompressionEntry.dependencies = dependenciesEntryEntry;
							decompressionEntry.assetListener = null;
							decompressionEntry.sceneListener = null;

							// Change state.
							if (entry.state == CacheEntry.STATE.FAILED || entry.state == CacheEntry.STATE.NONE)
								entry.state = CacheEntry.STATE.WAIT;

							mCompletedQueue.Enqueue(decompressionEntry, index++);
						}
						else
						{
							// Update priority
							entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];
							if (!entry.ignoreUnload)
								mPriorityQueue.UpdatePriority(entry, entry.ticks);
						}

						// Cached entries are added to the result whether or not they needed
						// queuing.
						dependenciesEntry.Add(entry);
					}
					else
					{
						CacheEntry entry = LoadAsyncAssetBundle(dependenceFile, index++, removeDependencies, null);
						if (entry != null)
							dependenciesEntry.Add(entry);
					}
				}
			}
		}

		return dependenciesEntry;
	}

	/// <summary>
	/// Loads the dependencies, then takes a pooled entry, loads it and registers it in the cache
	/// and the heap under file.FileName.
	/// </summary>
	CacheEntry LoadAssetFile(aFile file, bool removeDependencies = false)
	{
		if (file == null)
			return null;

		// Load dependencies
		List<CacheRef> dependenciesEntry = null;

		if (!string.IsNullOrEmpty(file.Dependencies))
		{
			dependenciesEntry = DependencesLoads(file.Dependencies, removeDependencies);
		}

		CacheEntry entry = EntryPools.GetObject();
		entry.file = file;
		entry.Load();
		entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)entry.assetType];

		// Dictionary.Add throws on an existing key, so this path must only be reached for files
		// that are not cached yet.
		mCache.Add(file.FileName, entry);
		mPriorityQueue.Enqueue(entry, entry.ticks);

		// Depenennce
		if (removeDependencies && dependenciesEntry != null)
		{
			for (int i = 0; i < dependenciesEntry.Count; ++i)
			{
				Unload((CacheEntry)dependenciesEntry[i], true);
			}
		}

		return entry;
	}

	CacheEntry LoadAsyncScene(string name, aFile file, bool additive, Action<AsyncOperation> listener)
	{
		//! -modified- 2014/03/06 CacheEntry를 반환하면서 Loading중이 아닌 완료상태의 항목에 대한 ticks 변경이 잘못되어 그부분 수정하면서 GC로직 호출을 로딩 시작 전으로 수정
		if (m_GarbageCollectionEnumerator != null)
			StopCoroutine(m_GarbageCollectionEnumerator);
		ResetGarbageCollection();

		// 씬로딩 시점은 가장 우선순위가 높음
		long priority = Time.frameCount + 100 + tickOfPriority;
		tickOfPriority += 20L;

		// Load dependencies
		List<CacheRef> dependenciesEntry = null;
		if (!string.IsNullOrEmpty(file.Dependencies))
		{
			// NOTE : 테스트 로직
			dependenciesEntry = DependencesLoadsAsync(file.Dependencies, priority - 1, true);
		}

		// The scene entry is neither cached nor put in the heap. The drain callback hands it to
		// SceneResourceClear, which returns it to the pool.
		CacheEntry entry = EntryPools.GetObject();
		entry.file = file;
		//! -modified- 2014/03/25 우선순위에 따른 실행을 위해 수정
		entry.state = CacheEntry.STATE.WAIT;
		entry.ticks = DateTime.Now.Ticks;

		DecompressionEntry assetentry = DecompressionPools.GetObject();
		assetentry.target = entry;
		assetentry.scene = true;
		assetentry.additive = additive;
		// Dependencies are always released after a queued scene load.
		assetentry.removeDependencies = true;	//! -modified- 2014/05/10 씬 종료시점에 dependencies 제거함
		assetentry.sceneName = name;
		assetentry.assetListener = null;
		assetentry.sceneListener = listener;
		assetentry.dependencies = dependenciesEntry;

		mCompletedQueue.Enqueue(assetentry, priority);

		return entry;
	}

	CacheEntry LoadAsyncAssetBundle(aFile file, long priority, bool removeDependencies = false, Action<UnityEngine.Object> listener = null)
	{
		// Load dependencies
		List<CacheRef> dependenciesEntry = null;
		if (!string.IsNullOrEmpty(file.Dependencies))
		{
			// NOTE : 테스트 로직
			dependenciesEntry = DependencesLoadsAsync(file.Dependencies, priority - 1, removeDependencies);
		}

		CacheEntry entry = EntryPools.GetObject();
		entry.file = file;
		//! -modified- 2014/03/25 우선순위에 따른 실행을 위해 수정
		entry.state = CacheEntry.STATE.WAIT;
		// Until the load callback sets the asset type's own expiry, the bundle duration applies.
		entry.ticks = DateTime.Now.Ticks + ticksOfDuration[(int)CacheEntry.TYPE.Bunlde];
		// The entry enters the cache and the heap right away in WAIT state. Repeated requests
		// therefore find it, and the garbage pass skips it while it waits or loads.
		mCache.Add(file.FileName, entry);
		mPriorityQueue.Enqueue(entry, entry.ticks);

		// Add Queue
		DecompressionEntry assetentry = DecompressionPools.GetObject();
		assetentry.target = entry;
		assetentry.scene = false;
		assetentry.additive = false;
		assetentry.removeDependencies = removeDependencies;
		assetentry.dependencies = dependenciesEntry;
		assetentry.assetListener = listener;
		assetentry.sceneListener = null;

		mCompletedQueue.Enqueue(assetentry, priority);

		return entry;
	}

	void AssetSceneLoad(string name, aFile file, bool additive, bool removeDependencies = false)
	{
		// Load dependencies
		List<CacheRef> dependenciesEntry = null;
		if (!string.IsNullOrEmpty(file.Dependencies))
		{
			// Loaded synchronously before the scene bundle itself.
			dependenciesEntry = DependencesLoads(file.Dependencies
												, removeDependencies);	//! -modified- 2014/05/10 MLC 지원
		}

		// Load scene
		CacheEntry entry = EntryPools.GetObject();
		entry.file = file;
		entry.ticks = DateTime.Now.Ticks;
		entry.Load();


		// 로딩에러가 발생하면 모두 종료하고 GC하고 종료처리, 로딩에러에 대한...
		if (entry.bundle != null)
		{
			// The level load is requested only when the bundle loaded. On failure an error is
			// logged, yet cleanup and GC still run.
			if (!additive)
				Application.LoadLevel(name);
			else
				Application.LoadLevelAdditive(name);

			if (AssetBundleManagerOptions.enableLog)
			{
				Debug.Log(string.Format("Loaded scene : '{0}'.", name));
			}
		}
		else
		{
			Debug.LogError(string.Format("Load falied scene : '{0}'.", name));
		}

		StartCoroutine(SceneResourceClear(entry, removeDependencies ? dependenciesEntry : null));

		if (!additive)
			StartGC();				//! -modified- 2014/05/10 씬로딩시 GC 예외처리 (MLC니까 모든 리소스 반납할 필요 없음)

	}

	/// <summary>
	/// Waits one frame first, because a level requested with LoadLevel in this frame loads only at
	/// its end. It then returns the scene entry to the pool and unloads the dependencies.
	/// </summary>
	IEnumerator SceneResourceClear(CacheEntry scene = null, List<CacheRef> Dependencies = null)
	{
		// NOTE : 테스트 로직	//! -modified- 2014/03/01 Frame Skip 최대 00.18초 IOS 기준 (phase 2 의미없음)
		yield return null;

		// Return
		if (scene != null)
		{
			EntryPools.PutObject(scene);
		}

		// Dependencie remove
		//! -modified- 2014/04/26 Change the name 'dependences' -> 'dependencies'
		if (Dependencies != null)
		{
			for (int i = 0; i < Dependencies.Count; ++i)
			{
				Unload((CacheEntry)Dependencies[i], true);
			}
		}
	}

	#endregion

	/// <summary>
	/// Full collection. It waits for the given operation, cancels the timed pass and waits until no
	/// drain or pass runs. It then runs managed and native GC, an immediate garbage pass over the
	/// heap, and finally Resources.UnloadUnusedAssets.
	/// </summary>
	public IEnumerator GC(AsyncOperation async = null)
	{
		// While this flag is set, the drain ignores the in-flight cap and so finishes without
		// waiting, which the wait below depends on.
		m_IsGCProcess = true;

		// Wait until done
		if (async != null)
		{
			while (async.isDone == false)
				yield return null;
		}

		// Check until garbage collect progress
		//! -add- 2014/03/07 -----------------------------------------------
		if (m_GarbageCollectionEnumerator != null)
			StopCoroutine(m_GarbageCollectionEnumerator);	// 이미 Garbage 중이라면 중지하고 새로 시작
		ResetGarbageCollection();
		//! ----------------------------------------------------------------

		//! -modified- 2014/05/10 renew ...
		do
		{
			// Polls each frame so that a GC never overlaps the drain or a running pass.
			yield return null;
		} while (m_IsUpdateAssetProcess == true || m_IsGarbageCollectionProcess == true);

		System.GC.Collect();
		SingletonBase<NativeManager>.Inst.GC();

		// Start garbage collect
		StartCoroutine(GarbageCollection(true));

		do
		{
			yield return null;
		} while (m_IsGarbageCollectionProcess == true);

		// free : Mesh, Resource, Java reference를 유보하고 메모리를 잡고 있는 상황일 수 있다. 정밀한 판단이 필요
		Resources.UnloadUnusedAssets();

		m_IsGCProcess = false;
	}

	public void StartGC(AsyncOperation async = null)
	{
		// Only one GC coroutine runs at a time; each new call restarts it.
		StopGC();
		GC_enumerator = GC(async);
		GC_coroutine = StartCoroutine(GC_enumerator);
	}

	public void StopGC()
	{
		if (GC_enumerator != null)
			StopCoroutine(GC_enumerator);
		// Cleared here because a stopped GC never reaches its own reset.
		m_IsGCProcess = false;
	}


	/// <summary>
	/// Walks the heap from the earliest expiry. Normal passes take only expired entries, one per
	/// frame. Immediate passes take entries regardless of expiry and without yielding, until the
	/// heap empties or the first re-queued entry comes round again.
	/// </summary>
	IEnumerator GarbageCollection(bool immediate = false)
	{
		if (mPriorityQueue.First == null)
		{
			// Reset
			ResetGarbageCollection();
			yield break;
		}
			
		m_IsGarbageCollectionProcess = true;

		int beforCount = mCache.Count;
		long elapsedTicks = DateTime.Now.Ticks;

		// One reference time serves the whole pass, so entries re-queued at now plus one second
		// are not due again within it.
		long nowTicks = DateTime.Now.Ticks;

		// NOTE : 테스트 로직	// time 소진 + || immediate 이 코드는 의미없다. 가비지 컬렉션과 같이 수행한다면, 최초 LoadLevel처리하고
		//						// yliedn(null) 하여 유니티가 제어권을 가져간 뒤에 루프처리하는 구조라서, time 소진이 일어나지 않도록 설계하는 것임
		//						// immediate는 항상 일어나야할 법한 코드나 네이티브코드 호출이 빌드에서 스킵되고 실행되기 때문에 LoadLevel전에
		//						// 한번씩 호출해 줄 필요가 있음.
		if (mPriorityQueue.First.ticks < nowTicks || immediate)
		{
			CacheEntry firstEntry = null;
			CacheEntry entry = null;

			// NOTE : 테스트 로직
			int count = 0;

			// BG나 페이지에 Unity외의 도큐먼트 뷰에서 animated gif같은 것을 점유하지나, 처리중이면 루프를 돌수 가 없다.
			// First check
			while (mPriorityQueue.First != null && (mPriorityQueue.First.ticks < nowTicks || immediate) && (firstEntry == null || firstEntry != entry))
			{
				// A dequeued entry that is neither unloaded nor re-queued leaves the heap but
				// stays in the cache.
				entry = mPriorityQueue.Dequeue();

				// Unloadable entries leave the cache and go back to the pool.
				if (IsUnloadPossible(entry))			//! -modified- 2014/03/17 사용여부 체크 강화
				{
					// Remove cache
					mCache.Remove(entry.file.FileName);
					EntryPools.PutObject(entry);
				}
				else if (!IsUnloadBundlePossible(entry) && (!entry.ignoreUnload || (entry.ignoreUnload && entry.ignoreAsset)))	//! -modified- 2014/05/10 Object에 대한 unload 체크 추가
				{
					// 언로드시간이 되어 처리했으나 언로드되지 않음, 임시 삭제하여 우회시킨후 방치함
					entry.ticks = nowTicks + nextTicks;
					// Entries still in use, other than those flagged only ignoreUnload, come back
					// one second later.
					mPriorityQueue.Enqueue(entry, entry.ticks);

					if (firstEntry == null)
					{
						firstEntry = entry;
						// The first re-queued entry is remembered and entry is cleared, so that
						// the loop condition does not stop at once. When that entry is dequeued
						// again, the loop ends after handling it.
						entry = null;
					}
				}

				if (!immediate)
				{
					// Wait anothe garbage eof frame
					yield return null;
				}
				count++;
			}
		}

		elapsedTicks = DateTime.Now.Ticks - elapsedTicks;

		// Reset
		ResetGarbageCollection();

		// For example, 40 entries before and 31 after are logged as 9 unloaded.
		if (AssetBundleManagerOptions.enableLog)
			//! -modified- 2014/02/06
			Debug.Log(string.Format("Unload assetbundle Time : {0} (befor : {1} loaded : {2} unloaded : {3})", (elapsedTicks / (float)ticksToSeconds).ToString("0.00s"), beforCount, mCache.Count, beforCount - mCache.Count));
	}

	/// <summary>
	/// Resets the pass flag and the timer, so the next timed pass starts a full five seconds later.
	/// </summary>
	void ResetGarbageCollection()
	{
		m_IsGarbageCollectionProcess = false;
		timeleft = updateInterval;
		accum = 0;
	}

	/// <summary>
	/// An entry is unloadable when it is referenced at most once, is neither waiting nor loading,
	/// and is not on the ignore list.
	/// </summary>
	bool IsUnloadPossible(CacheEntry entry)
	{
		// Check reference counting
		if (entry.GetRefcount() > 1)
			return false;

		// Check asynchronous loading now
		//! -modified- 2014/01/26 : 올바르게 체크할 수 있도록 수정 중
		//! -modified- 2014/05/10 : 주석 다시 해제함
		if (entry.state == CacheEntry.STATE.WAIT || entry.state == CacheEntry.STATE.LOADING)
			return false;

		// Check resource flg
		if (CacheEntry.IsIgnoreUnload(entry))
			return false;

		return true;
	}

	//! -add- 2014/05/10 : 에셋에 대한 언로드 체크 강화
	bool IsUnloadBundlePossible(CacheEntry entry)
	{
		// Check reference counting
		if (entry.GetRefcount() > 1)
			return false;

		// Check asynchronous loading now
		//! -modified- 2014/01/26 : 올바르게 체크할 수 있도록 수정 중
		//! -modified- 2014/05/10 : 주석 다시 해제함
		if (entry.state == CacheEntry.STATE.WAIT || entry.state == CacheEntry.STATE.LOADING)
			return false;

		// Same reference and state checks as IsUnloadPossible, but true only for entries flagged
		// both ignoreUnload and ignoreAsset. The garbage pass neither unloads nor re-queues such
		// entries.
		return (entry.ignoreUnload && entry.ignoreAsset);
	}

	void OnSceneChange()
	{
		// The event is null while no handler is subscribed.
		if (sceneChange != null)
		{
			sceneChange();
		}
	}
	#endregion
}

/*
 * Keeps one asset bundle file in a cache, loading it at once from bytes on disk (Load) or over
 * several frames through WWW (LoadAnsyc), then holding its main asset and a category for it. A
 * DecompressionEntry drives LoadAnsyc: the caller that finds WAIT claims the entry by moving it to
 * LOADING, while later callers wait that out and just receive the main asset. Static ignore lists
 * feed IsIgnoreUnload, which caches each positive answer in the entry's flags.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CacheEntry : PriorityQueueNode {
	
	public enum AssetType
	{
		None = 0,
		Texture,
		AnimationClip,
		AudioClip,
	}

	// The lifetimes of ResourceManager.ticksOfDuration, which it reads by an entry's assetType: None is a plain bundle,
	// Texture a texture.
	public enum TYPE { Bunlde, Texture, Scene, File }

	/// <summary>
	/// Static, so all entries share this one lock for state and reference count.
	/// </summary>
	private static readonly object SyncLock = new object();
	
	public enum STATE
	{
		NONE = 0,
		WAIT,
		LOADING,
		LOADED,
		FAILED
	}
	
	public STATE state { 
		get {  
			lock(SyncLock)
			{
				return State;
			}
		}
		set {   
			lock(SyncLock)
			{
				State = value;
			}
		}
	}
	
	public long ticks;
	
	public aFile file;

	private volatile int refCount;
	private volatile STATE State;
	/// <summary>
	/// Unloads the held bundle with false, keeping objects already taken from it. Assigning null
	/// leaves mainAsset unchanged, so assetType then reflects the previous asset.
	/// </summary>
	public AssetBundle bundle { 
		get {
			return mainBundle; 
		}
		set { 
			
			if(mainBundle != null) {
				mainBundle.Unload(false);
			}
			
			if(value != null) {
				mainAsset = value.mainAsset;
			}
			
			mainBundle = value;
			
			if(mainAsset != null) 
			{
				// IsSubclassOf excludes the type itself, so Texture2D matches but an object of
				// exact type Texture gets None.
				if(mainAsset.GetType().IsSubclassOf(typeof(Texture))) {
					assetType = AssetType.Texture;
				} else if(mainAsset.GetType().IsSubclassOf(typeof(Motion))) {
					assetType = AssetType.AnimationClip;
				} else if(mainAsset is AudioClip) {
					assetType = AssetType.AudioClip;
				} else { 
					assetType = AssetType.None;
				}
			} else {
				assetType = AssetType.None;
			}
		}
	}
	
	private AssetBundle mainBundle;
	
	public UnityEngine.Object mainAsset { get; private set; }
	
	public AssetType assetType { get; private set; }
	public bool ignoreUnload { get; private set; }
	public bool ignoreAsset { get; private set; }
	
	public bool IsValid()
	{
		return state == STATE.LOADED && mainAsset != null? true : false;
	}
	
	public void Load()
	{
		if(mainBundle != null) return;
		
		string filePath = ResourceManager.GetAssetBundleLibrary() + file.path;
		
		AssetBundle bundle = null;
		try {

			//모두 메모리에 적재함.
			if(bundle == null)
			{
				byte[] bytes = File.ReadAllBytes(filePath);
				bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
			}
		}
		catch(Exception e) {
			Debug.LogError(string.Format("'{0}' loading error. message : {1}", file.FileName, e.Message));
		}
		
		this.bundle = bundle;
		
		// A read or create exception leaves bundle null, so the entry ends FAILED instead of
		// throwing.
		state = bundle != null ? STATE.LOADED : STATE.FAILED;
	}
	
	public IEnumerator LoadAnsyc(DecompressionEntry asyncEntry, Action<DecompressionEntry> listener)
	{
		// Setting LOADING below is what sends every later caller to the waiting branch.
		if(state == STATE.WAIT) // Thread방식
		{
			state = STATE.LOADING;
			
			//Dependencies 선 로딩 체크
			while(asyncEntry.IsCompletedDependencies() == false) {
				yield return null;
			}
			
			DateTime start = DateTime.Now; //offload실행 시간을 분석하자.
			// Ticks are 100 ns units; the time counted into accessTicks starts only after the
			// dependencies are ready.
			long elapsedTicks = start.Ticks;
			
			string srcFile = ResourceManager.GetAssetBundleLibrary() + file.path;
			string url = "file://" + srcFile;

			using(WWW www = new WWW(url))
			{
				yield return www;
				
				bundle = www.assetBundle;
			}

			if(asyncEntry.scene)
			{
				// 씬 로딩 체크
				AsyncOperation op;

				if(!asyncEntry.additive)
				{
					op = Application.LoadLevelAsync(asyncEntry.sceneName);
					// The listener gets the operation before it is awaited, so it can follow
					// progress.
					if(asyncEntry.sceneListener != null) asyncEntry.sceneListener(op);
					
					yield return op;
				}
				else
				{
					op = Application.LoadLevelAdditiveAsync(asyncEntry.sceneName);
					if(asyncEntry.sceneListener != null) asyncEntry.sceneListener(op);

					yield return op;
				}
				
				asyncEntry.async = op;
				
				long ticks = DateTime.Now.Ticks;
				asyncEntry.accessTicks += (ticks - elapsedTicks);
				
				//씬로딩 체크는 프레임당 한번 더 호출 해줘야(구조상 체크 로직이 늦게 도므로).
				yield return null;

				state = op != null? STATE.LOADED : STATE.FAILED;
			} 
			else if(mainAsset != null)
			{
				if(asyncEntry.assetListener != null) asyncEntry.assetListener(mainAsset);
				
				long ticks = DateTime.Now.Ticks;
				asyncEntry.accessTicks += (ticks - elapsedTicks);
				
				//씬로딩 체크는 프레임당 한번 더 호출 해줘야(구조상 체크 로직이 늦게 도므로).
				yield return null;

				state = STATE.LOADED;
			}
			else
			{
				if(asyncEntry.assetListener != null) asyncEntry.assetListener(null);
				
				yield return null;
				state = STATE.FAILED;
			}
		}
		else
		{
			while(state == STATE.LOADING) yield return null; // 선로딩 체크 !!!!
			
			// Any state but WAIT lands here, and the listener gets whatever mainAsset is held,
			// null when none is.
			if(asyncEntry.assetListener != null) asyncEntry.assetListener(mainAsset);
		}
	
		if(listener != null) listener(asyncEntry);

	}
	
	/// <summary>
	/// Unlike Unload, this keeps mainAsset and state, so IsValid stays true; prefab-group entries
	/// keep their bundle too.
	/// </summary>
	public void UnloadBundle(bool unloadAllLoadedObjects)
	{
		if(state != STATE.LOADED) return;
		
		if(file.GroupId == (int)GroupFlag.Prefab) {
			return;
		}
		
		if(mainBundle != null) mainBundle.Unload(unloadAllLoadedObjects);
		
		mainBundle = null;
	}
	
	public void Unload(bool unloadAllLoadedObjects = false)
	{
		// Elapsed time is printed in seconds: 25,000,000 ticks since ticks prints "2.50s".
		if(AssetBundleManagerOptions.enableLog) 
			Debug.Log("CacheEntry::Unload() -> " + file.FileName + ", " + ((DateTime.Now.Ticks-ticks)/10000000.0f).ToString("0.00s"));
		
		if(mainBundle != null) mainBundle.Unload(unloadAllLoadedObjects);
		
		mainBundle = null;
		mainAsset = null;
		
		// NONE, not WAIT: LoadAnsyc loads only from WAIT, so the state must be set to WAIT again
		// before another asynchronous load.
		state = STATE.NONE;
	}
	
	public void AddRef()
	{
		lock(SyncLock)
		{
			refCount++;
		}
	}
	
	/// <summary>
	/// No floor at zero.
	/// </summary>
	public void RemoveRef()
	{
		lock(SyncLock)
		{
			refCount--;
		}
	}
	
	public int GetRefcount()
	{
		int value = 0;
		
		lock(SyncLock)
		{
			value = refCount;
		}
		
		return value;
	}
	
	/// <summary>
	/// Clearing both flags lets IsIgnoreUnload decide afresh.
	/// </summary>
	public void OnReset()
	{
		refCount = 0;
		ignoreUnload = false;
		ignoreAsset = false;
	}
	
	public void Release()
	{
		Unload(false);
		
		refCount = 0;
		ticks = 0;
		file = null;
	}
	
	public void SetIgnoreAsset(bool ignore)
	{
		ignoreUnload = ignore;
		ignoreAsset = ignore;
	}
	
	static List<string> IgnoreFiles = null;
	static List<string> IgnoreAssets = null;
	
	public static void SetupIgnoreFiles(List<string> files)
	{
		IgnoreFiles = files;
	}
	
	public static void SetupIgnoreAssets(List<string> assets)
	{
		IgnoreAssets = assets;
	}
	
	/// <summary>
	/// Needs SetupIgnoreAssets first, as the list starts null.
	/// </summary>
	public static void AddIgnoreAssets(string asset)
	{
		IgnoreAssets.Add(asset);
	}
	
	public static void RemoveIgnoreAsset(string asset)
	{
		IgnoreAssets.Remove(asset);
	}
	
	/// <summary>
	/// Checks the cached flag, the prefab group, the file list, then the asset list, matching by
	/// FileName. Only positive answers are cached, so removing a name from a list does not clear a
	/// flag already set until OnReset or SetIgnoreAsset(false).
	/// </summary>
	public static bool IsIgnoreUnload(CacheEntry entry)
	{
		if(entry == null || entry.file == null) return false;
		
		if(entry.ignoreUnload)return true;
		
		//어지간하면  Prefab은 언로딩 하지 않음.
		if(entry.file.GroupId == (int)GroupFlag.Prefab) {
			entry.ignoreUnload = true;
			return true;
		}
		
		if(IgnoreFiles == null && IgnoreAssets == null)
			return false;
		
		string filename = entry.file.FileName;
		
		if(IgnoreFiles != null && IgnoreFiles.Contains(filename)) {
			entry.ignoreUnload = true;
			return true;
		}
		
		// Only an asset-list match also sets ignoreAsset.
		if(IgnoreAssets != null && IgnoreAssets.Contains(filename)) {
			entry.ignoreUnload = true;
			entry.ignoreAsset = true;
			return true;
		}
		
		return false;
	}
}

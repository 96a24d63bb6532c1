/*
 * Drives two loading displays: a small circle shown by StartLoading and EndLoading, and a full
 * progress screen for scene loads. StartLoadingProgress shows the progress screen and schedules
 * LoadSceneAsync. That method starts the asynchronous load, and the LoadingProgressScene coroutine
 * then tracks progress, runs a garbage collection pass, and calls the registered end-of-loading
 * callbacks. Setting is_loading to false notifies TriggerMng.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILoading : SingletonBase<UILoading>
{
    public UILoadingCircle uiLoadingCircle = null;
	public UILoadingProgress uiLoadingProgress = null;

	public bool is_loading
	{
		get
		{
			return isLoading;
		}
		// Each assignment of false calls LoadingComplete, even if loading was already false.
		set
		{
			isLoading = value;
			if (!value)
			{
				SingletonBase<TriggerMng>.Inst.LoadingComplete();
			}
		}
	}

	bool isLoading = false;

	AsyncOperation async_operation = null;
	string levelName = "";

	/// <summary>
	/// Callbacks stay in the list after they run, and only Clear_EndLoadingProgress_Delegate
	/// removes them. Without clearing, they run again after the next scene load.
	/// </summary>
	List<EndLoadingProgress_Message_Info> list_EndLoadingProgress_Message = new List<EndLoadingProgress_Message_Info>();
	
	public void Clear_EndLoadingProgress_Delegate()
	{
		list_EndLoadingProgress_Message.Clear();
	}

	public void Add_EndLoadingProgress_Delegate(EndLoadingProgress_Message_Info delegate_info)
	{
		list_EndLoadingProgress_Message.Add(delegate_info);
	}

	public void Call_EndLoadingProgress_Delegate()
	{
		for (int i =0; i< list_EndLoadingProgress_Message.Count; i++)
		{
			EndLoadingProgress_Message_Info info = list_EndLoadingProgress_Message[i];
			if (info != null)
			{
				info.Call();
			}
		}
	}

	/// <summary>
	/// Delivers a callback through SendMessage, which calls function_name on the target's
	/// components with index as the argument. A null target is skipped.
	/// </summary>
	public class EndLoadingProgress_Message_Info
	{
		public GameObject target;
		public string function_name;
		public int index;

		public EndLoadingProgress_Message_Info(GameObject _target, string _function_name, int _index)
		{
			target = _target;
			function_name = _function_name;
			index = _index;
		}

		public void Call()
		{
			if (target != null)
			{
				target.SendMessage(function_name, index);
			}
		}
	}

	/// <summary>
	/// Creates the progress prefab only if none exists, puts it under the UI root, shows it, and
	/// resets it to 0 with empty text.
	/// </summary>
	public void StartLoadingProgress()
	{
        LoadLoadingProgressUI();

		SingletonBase<UIMng>.Inst.ParentSet(uiLoadingProgress.gameObject, true);
        NGUITools.SetActive(uiLoadingProgress.gameObject, true);

		LoadingProgress(0f, string.Empty);
	}

	public void StartLoadingProgress(string _levelName, bool same_level_load_ignore = true, bool enableWebView = false)
	{
		// The request is ignored only when the name matches the level already stored and
		// same_level_load_ignore is false.
		if (levelName == _levelName && same_level_load_ignore == false)
			return;

		levelName = _levelName;

		StartLoadingProgress();

		// The short delay lets the progress screen appear before the load starts. Cancelling first
		// keeps only one pending load.
		if (IsInvoking("LoadSceneAsync"))
		{
			CancelInvoke("LoadSceneAsync");
		}
		Invoke("LoadSceneAsync", 0.01f);
	}

	void LoadSceneAsync()
	{
        LoadingProgress(0f, I2.Loc.ScriptLocalization.Get("BackgroundLoading"));

		SingletonBase<ResourceManager>.Inst.LoadSceneAsync(levelName, (async) =>
		{
			async_operation = async;
			
			// The coroutine is started by name, so stopping it by name ends any earlier run before
			// the new one reads async_operation.
			StopCoroutine("LoadingProgressScene");
			StartCoroutine("LoadingProgressScene");
		});
	}

    public int LoadingProgress(float fPercent, string text)
	{
		// The fraction is truncated to whole percent. For example, 0.456 gives 45, and 1.0 gives
		// 100.
		int nPercent = (int)(fPercent * 100f);

		if (uiLoadingProgress)
		{
			uiLoadingProgress.Set(fPercent, text);
        }

		return nPercent;
	}


	public IEnumerator LoadingProgressScene()
	{
        string background_loading = I2.Loc.ScriptLocalization.Get("BackgroundLoading");
        string memory_cleanup = I2.Loc.ScriptLocalization.Get("MemoryCleanup");
        string stage_loading = I2.Loc.ScriptLocalization.Get("StageLoading");

        Util.BeginTick(background_loading);

        LoadingProgress(0f, background_loading);

        yield return null;

		// Without a progress screen, the load is not polled at all, and the steps go straight to
		// garbage collection and callbacks.
		if (uiLoadingProgress != null)
        {
            int nPercent = 0;
			float fPercent = 0f;
			int nPrevPercent = 0;

			while (async_operation != null && !async_operation.isDone)
			{
				fPercent = async_operation.progress;
                nPercent = LoadingProgress(fPercent, background_loading);
                
				if (nPercent != nPrevPercent)
				{
					nPrevPercent = nPercent;
				}

				yield return null;
			}

			async_operation = null;

			nPercent = LoadingProgress(1f, background_loading);

			yield return null;
		}

		Util.EndTick(background_loading);
		
		LoadingProgress(1f, background_loading);
		
		yield return null;

        LoadingProgress(1f, memory_cleanup);

        yield return null;
        Util.BeginTick(memory_cleanup);
        
        if (SingletonBase<ResourceManager>.Get)
    	{
			SingletonBase<ResourceManager>.Get.StartGC();

			// Waits until ResourceManager's garbage collection coroutine has finished before
			// moving on.
			yield return SingletonBase<ResourceManager>.Get.GC_coroutine;
		}

		Util.EndTick(memory_cleanup);
        
		LoadingProgress(1f, stage_loading);

		yield return null;
		Call_EndLoadingProgress_Delegate();

		// Clearing the stored name lets the same level be requested again.
		levelName = "";
	}

    /// <summary>
    /// Delays showing the circle. EndLoading or a direct call to StartLoading cancels the pending
    /// call.
    /// </summary>
    public void StartLoading(float delay)
    {
        Invoke("StartLoading", delay);
    }

    public void StartLoading()
	{
        if (IsInvoking("StartLoading"))
        {
            CancelInvoke("StartLoading");
        }

        LoadLoadingUI();

		if (uiLoadingCircle) {
			SingletonBase<UIMng>.Inst.ParentSet(uiLoadingCircle.gameObject, true);
			NGUITools.SetActive(uiLoadingCircle.gameObject, true);
		}
	}

	public void EndLoading(string logmessage = "")
	{
        if (IsInvoking("StartLoading"))
        {
            CancelInvoke("StartLoading");
        }

        // The circle is destroyed, not hidden, so the next StartLoading creates it again from the
        // prefab.
        if (uiLoadingCircle) {
            Destroy(uiLoadingCircle.gameObject);
            uiLoadingCircle = null;
		}
	}

    /// <summary>
    /// Hands the screen over to its own OnFinished, which restores the camera and destroys it.
    /// Dropping the reference makes the next load create a new one.
    /// </summary>
    public void EndSceneLoading()
    {
        if (uiLoadingProgress)
        {
            uiLoadingProgress.OnFinished();
            uiLoadingProgress = null;
        }
    }

    private void LoadLoadingUI()
    {
        if (uiLoadingCircle == null)
        {
            uiLoadingCircle = Util.InstantiateComponent<UILoadingCircle>("ui/prefab/Loading/UILoading.prefab");
        }
    }

    private void LoadLoadingProgressUI()
    {
        if (uiLoadingProgress == null)
        {
            uiLoadingProgress = Util.InstantiateComponent<UILoadingProgress>("ui/prefab/Loading/bas_loading_progress.prefab");
        }
    }
}

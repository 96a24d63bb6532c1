/*
 * Runs the full-screen loading view. It adds a random decoration prefab, switches the root camera
 * to depth-only clearing while it is shown, and on finish restores the camera, optionally warms up
 * shaders, collects garbage and destroys itself. Enabling and disabling it set
 * UILoading.is_loading and show or hide a banner ad.
 */
using UnityEngine;
using System.Collections;

public class UILoadingProgress : MonoBehaviour
{
	public UILabel m_DisplayLabel;
	public UIProgressBar m_Progress;
	public string[] m_List;

	/// <summary>
	/// Holds the camera's clear flags saved at Start, which OnFinished restores.
	/// </summary>
	CameraClearFlags clearFlags = CameraClearFlags.Nothing;
	
	public string Label
    {
		set
        {
			if(m_DisplayLabel)
				m_DisplayLabel.text = value;
		}
	}

	public float Value
	{
		get { return m_Progress ? m_Progress.value : 0f; }
		// Clamped into 0 to 1, so 1.3 is stored as 1.
		set { if (m_Progress) m_Progress.value = Mathf.Clamp(value, 0f, 1f); }
	}
	
	/// <summary>
	/// Becomes true 0.5 seconds after Start, and false again on destroy.
	/// </summary>
	public bool IsStarted { get; private set; }

	private void Awake()
	{
		IsStarted = false;

		// Chooses one prefab path from m_List at random and adds it as a child when it loads.
		if (m_List.Length > 0)
		{
			int rand = UnityEngine.Random.Range(0, m_List.Length);
			string prefab = m_List[rand];

			GameObject obj = SingletonBase<ResourceManager>.Inst.Load<GameObject>(prefab, false);
			
			if(obj != null)
            {
				NGUITools.AddChild(gameObject, obj);
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		SingletonBase<NativeManager>.Inst.ShowIndicator();

		GameObject root = NGUITools.GetRoot(gameObject);

        if (root != null)
        {
            var cam = root.GetComponentInChildren<Camera>();

            if (cam != null)
            {
                clearFlags = cam.clearFlags;

                // Depth-only clearing keeps what the camera drew earlier showing behind the
                // loading view.
                cam.clearFlags = CameraClearFlags.Depth;
            }
        }

		StartCoroutine(OnStart());
	}

    public void Set(float value, string label)
    {
        Value = value;
        Label = label;
    }

	public void OnFinished()
    {
		GameObject root = NGUITools.GetRoot(gameObject);
		
        if (root != null)
        {
            var cam = root.GetComponentInChildren<Camera>();

            if (cam != null)
            {
                cam.clearFlags = clearFlags;
            }
        }

        StartCoroutine(OnEnd());
	}

	IEnumerator OnStart()
    {
		yield return new WaitForSeconds(0.5f);

		IsStarted = true;
    }

	IEnumerator OnEnd()
    {
        // Shader warm-up runs only when the option is above 0. The label is set and a frame is
        // yielded first, so the text is drawn before the work starts.
        if (SingletonBase<OptionMng>.Inst.Shader_Warmup > 0)
        {
            string shader_warmup = I2.Loc.ScriptLocalization.Get("ShaderWarmup");
            Set(1f, shader_warmup);

            yield return null;
            
            Util.BeginTick("WarmupAllShaders Time");
            Shader.WarmupAllShaders();
            Util.EndTick("WarmupAllShaders Time");
        }

        string memory_cleanup = I2.Loc.ScriptLocalization.Get("MemoryCleanup");
        Set(1f, memory_cleanup);

        yield return null;

        SingletonBase<ResourceManager>.Inst.StartGC();

        yield return SingletonBase<ResourceManager>.Inst.GC_coroutine;

        yield return null;

        Destroy(gameObject);
    }

	void OnEnable()
	{
        Util.BeginTick("Loading Time");

		SingletonBase<UILoading>.Inst.is_loading = true;
		
		SingletonBase<AdMng>.Inst.LoadBannerViewAd();
	}

	/// <summary>
	/// Setting is_loading to false here also triggers TriggerMng.LoadingComplete through the
	/// UILoading setter.
	/// </summary>
	void OnDisable()
	{
		if(SingletonBase<UILoading>.Get)
		{
			SingletonBase<UILoading>.Get.is_loading = false;
		}

		if(SingletonBase<UIFadeInOut>.Get)
		{
			SingletonBase<UIFadeInOut>.Get.FadeIn();
		}

		SingletonBase<AdMng>.Inst.HideBannerViewAd();

        Util.EndTick("Loading Time");
	}
	
	void OnDestroy()
	{
		if(SingletonBase<NativeManager>.Get)
		{
			SingletonBase<NativeManager>.Get.HideIndicator();
		}

		IsStarted = false;
	}
}

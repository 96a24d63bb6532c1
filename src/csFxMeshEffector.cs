/*
 * Drives transform, sub-UV, colour and UV-flow animators for a mesh renderer from one
 * playback-scaled clock, and can make the transform follow a chain target. Awake caches the
 * transform and adds missing animators. Start wires the renderer, transform and follow target into
 * their settings and initializes each animator. Update advances them while playing and stops the
 * effect after EFX_DURATION. SCALE rescales the object's scale and local position from values
 * captured on its first call, and passes the factor to the transform animator.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("CustomFx/EFFECTOR/MeshEffector")]
public class csFxMeshEffector : MonoBehaviour, iCsFxInterface
{
    private float _fTimeElapsed;

    public float EFX_DURATION;
    public int EFX_LOOPCOUNT;

    public bool UseTransformAnimation;
    public csFxAnimatorTransform _AnimatorTransfom;
    public bool UseSubUV;
    public csFxAnimatorSubUV _AnimatorSubUV;
    public csFxAnimatorColor _AnimatorColor;

    public bool UseUVFlowAnimation;
    public csFxAnimatorUVFlow _AnimatorUVFlow;
    /// <summary>
    /// Handed to the transform animator as its follow target; when set, the transform animator runs
    /// even if UseTransformAnimation is off.
    /// </summary>
    public Transform TrChainTarget;

    private Transform _transform;

    #region HIDE IN INSPECTOR
    private csFxDefinition.FxSTATE STATE;

    

    public bool _edUseTransformAni;
    public bool _edUseSubUV;
    public bool _edUseColorAni;
    public bool _edUseUVFlow;
    #endregion

    #region Setting Adress
    public csFxSettingTransform TransformAniSetting = new csFxSettingTransform();
    public csFxSettingSubUV SubUVSetting = new csFxSettingSubUV();
    public csFxSettingColor ColorSetting = new csFxSettingColor();
    public csFxSettingUVFlow UVFlowSetting = new csFxSettingUVFlow();
    #endregion


    #region ACCESSORS
    /// <summary>
    /// Negative values clamp to zero, which pauses all animators and the duration timer.
    /// </summary>
    public float PlaybackSpeed
    {
        set
        {
            if (value < 0)
            {
                _playbackSpeed = 0;
            }
            else
            {
                _playbackSpeed = value;
            }
        }
    }

    private float _playbackSpeed = 1f;


    /// <summary>
    /// Relies on Init having filled all four animator references.
    /// </summary>
    public void RESET()
    {
        _fTimeElapsed = 0;
        _AnimatorTransfom.RESET();
        _AnimatorSubUV.RESET();
        _AnimatorColor.RESET();
        _AnimatorUVFlow.RESET();
    }

    /// <summary>
    /// Re-points each animator at the current setting object; values derived at INIT stay as they
    /// are.
    /// </summary>
    public void UPDATE_INITIALSETTING()
    {
        _AnimatorColor.INITIALSETTING_UPDATE(ColorSetting);
        _AnimatorTransfom.INITIALSETTING_UPDATE(TransformAniSetting);
        _AnimatorUVFlow.INITIALSETTING_UPDATE(UVFlowSetting);
        _AnimatorSubUV.INITIALSETTING_UPDATE(SubUVSetting);
    }

    public void PLAY()
    {
        STATE = csFxDefinition.FxSTATE.PLAY;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hiding colour before deactivating; OnDisable then lowers FXMng.m_MeshCount.
    /// </summary>
    public void STOP()
    {
        STATE = csFxDefinition.FxSTATE.STOP;
        _AnimatorColor.HIDE();
        gameObject.SetActive(false);
    }

    
    
    #region SCALE
    private bool _SCALE_bInitialized;
    private Vector3 _SCALE_localScale;
    private Vector3 _SCALE_localPosition;

    private float _SCALE_adjustmentValue = 1f;
    /// <summary>
    /// Both local scale and local position scale from their first-captured values, so an original
    /// position of (0,1,0) with SCALE(2) becomes (0,2,0). Repeated calls do not compound.
    /// </summary>
    public void SCALE(float ScaleAdjustmentValue)
    {
        _SCALE_adjustmentValue = ScaleAdjustmentValue;        
		_AnimatorTransfom.ScaleAdjustmentValue = ScaleAdjustmentValue;
		SCALE_Update();
    }
    #endregion SCALE

    [ContextMenu("Init")]
    private void Init()
    {
        _transform = gameObject.transform;

        if (_AnimatorColor == null) 
        {
            _AnimatorColor = gameObject.AddComponent<csFxAnimatorColor>();
        }
        if (_AnimatorSubUV == null) 
        {
            _AnimatorSubUV = gameObject.AddComponent<csFxAnimatorSubUV>();
        }
        if (_AnimatorUVFlow == null) 
        {
            _AnimatorUVFlow = gameObject.AddComponent<csFxAnimatorUVFlow>();
        }
        // Missing animators are created on this object, so a fresh object gets all four without
        // setup.
        if(_AnimatorTransfom == null)
        {
            _AnimatorTransfom = gameObject.AddComponent<csFxAnimatorTransform>();
        }
    }
    #endregion ACCESSORS 

    #region BEHAVIOR
    void Awake()
    {
        Init();
    }
    private void OnDestroy()
    {
        Util.DestroyMaterial(renderer);
    }

    private void OnEnable()
    {
        // Paired with OnDisable so FXMng.m_MeshCount counts the enabled mesh effectors.
        FXMng.m_MeshCount++;
    }

    private void OnDisable()
    {
        FXMng.m_MeshCount--;
    }

    void Start()
    {
        // Follow target is set before INIT so the animator sees it from its first setup.
        _AnimatorTransfom.trFollowTarget = this.TrChainTarget;

        SubUVSetting.renderer = renderer;
        ColorSetting.renderer = renderer;
        UVFlowSetting.renderer = renderer;

        // IsMeshEffector tells the shared transform animator that it is driven by a mesh effector
        // rather than a particle one.
        TransformAniSetting.transform = _transform;
        TransformAniSetting.IsMeshEffector = true;

        _AnimatorSubUV.INIT(SubUVSetting);
        _AnimatorColor.INIT(ColorSetting);
        _AnimatorUVFlow.INIT(UVFlowSetting);
        _AnimatorTransfom.INIT(TransformAniSetting);

        STATE = csFxDefinition.FxSTATE.PLAY;
    }

    void Update()
    {
        if (STATE == csFxDefinition.FxSTATE.PLAY)
        {
            // One scaled delta is shared by every animator, so they stay in step at any playback
            // speed.
            float elapsedTime = Time.deltaTime * _playbackSpeed;

            if (UseSubUV)
            {
                _AnimatorSubUV.UPDATEANIMATION(elapsedTime);
            }

            _AnimatorColor.UPDATEANIMATION(elapsedTime);

            // Runs when transform animation is enabled or a chain target exists.
            if (UseTransformAnimation || (TrChainTarget != null))
            {
                _AnimatorTransfom.UPDATEANIMATION(elapsedTime);
            }

            if (UseUVFlowAnimation)
            {
                _AnimatorUVFlow.UPDATEANIMATION(elapsedTime);
            }

            _fTimeElapsed += elapsedTime;
            // Zero means endless; otherwise STOP deactivates the object once the time is exceeded.
            if (EFX_DURATION != 0)
            {
                if (_fTimeElapsed > EFX_DURATION)
                {
                    STOP();
                }
            }
        }
    }
    #endregion BEHAVIOR

    #region FUNC
    private void SCALE_Update()
    {
        SCALE_INIT();
        // Uses the cached transform when Init has run, and the transform property otherwise.
        if (_transform != null)
        {
            _transform.localScale = _SCALE_localScale * _SCALE_adjustmentValue;
            _transform.localPosition = _SCALE_localPosition * _SCALE_adjustmentValue;
        }
        else
        {
            transform.localScale = _SCALE_localScale * _SCALE_adjustmentValue;
            transform.localPosition = _SCALE_localPosition * _SCALE_adjustmentValue;
        }
    }

    private void SCALE_INIT()
    {
        if (_SCALE_bInitialized)
        {
            return;
        }
        _SCALE_bInitialized = true;
        // Captured only once, so later SCALE calls always multiply the original values.
        if (_transform != null)
        {
            _SCALE_localScale = _transform.localScale;
            _SCALE_localPosition = _transform.localPosition;
        }
        else
        {
            _SCALE_localScale = transform.localScale;
            _SCALE_localPosition = transform.localPosition;
        }
    }
    #endregion FUNC
}

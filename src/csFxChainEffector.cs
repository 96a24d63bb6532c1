/*
 * Draws a two-point line between two transforms and drives sub-UV, colour and UV-flow animators on
 * the same renderer. Awake fills in any missing animators. Start gives each animator the shared
 * renderer and initializes it. Update then advances them by playback-scaled time until
 * EFX_DURATION runs out. PLAY and STOP switch state and toggle the object, whose enable and
 * disable keep an FXMng counter of active chains.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("CustomFx/EFFECTOR/ChainEffector")]
public class csFxChainEffector : MonoBehaviour, iCsFxInterface
{
    /// <summary>
    /// Both endpoints are copied into the LineRenderer each playing frame; if either is null, the
    /// line keeps its last positions.
    /// </summary>
    public Transform _trChainStart; 
    public Transform _trChainEnd  ;

    private LineRenderer  _lineRenderer;

    private float         _fTimeElapsed              ;

    public float      EFX_DURATION      ;
	public int        EFX_LOOPCOUNT     ;

    		 public bool                 UseSubUV            ;    
    public csFxAnimatorSubUV _AnimatorSubUV      ;

    public csFxSettingSubUV SubUVSetting        = new csFxSettingSubUV();

    		 public bool                                 UseUVFlowAnimation    ;
    public csFxAnimatorUVFlow _AnimatorUVFlow       ;
    public csFxSettingUVFlow UVFlowSetting         = new csFxSettingUVFlow();

    public csFxAnimatorColor _AnimatorColor        ;
    public csFxSettingColor ColorSetting     = new csFxSettingColor();

    private csFxDefinition.FxSTATE STATE;
    
    public bool _edUseSubUV;
    public bool _edUseColorAni;
    public bool _edUseUVFlow;

    #region ACCESSORS
    /// <summary>
    /// Negative values clamp to zero; zero freezes every animator and the duration timer, so the
    /// effect then never stops on its own.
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
    /// Needs the animator references filled in by Init; the UV-flow animator ignores RESET before
    /// its INIT.
    /// </summary>
    public void RESET()
    {
        _fTimeElapsed = 0;
        _AnimatorSubUV.RESET();
        _AnimatorColor.RESET();
        _AnimatorUVFlow.RESET();
    }

    /// <summary>
    /// Hands the current setting objects to the animators without recomputing anything they derived
    /// at INIT.
    /// </summary>
    public void UPDATE_INITIALSETTING()
    {
        _AnimatorColor.INITIALSETTING_UPDATE(ColorSetting);
        _AnimatorUVFlow.INITIALSETTING_UPDATE(UVFlowSetting);
        _AnimatorSubUV.INITIALSETTING_UPDATE(SubUVSetting);
    }

    public void PLAY() 
    {
        STATE = csFxDefinition.FxSTATE.PLAY;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The colour animator is hidden first; deactivating the object then fires OnDisable, which
    /// lowers the chain counter.
    /// </summary>
    public void STOP() 
    {
        STATE = csFxDefinition.FxSTATE.STOP;
        _AnimatorColor.HIDE();
        gameObject.SetActive(false);
    }

    private           bool          _SCALE_bInitialized   ;
    private           Vector3       _SCALE_localScale     ;
    private 		  float 		_SCALE_adjustmentValue 		=	1f;
    /// <summary>
    /// The first call records the original localScale, so each call scales from that original: a
    /// scale of 2 then SCALE(0.5) gives 1, and a later SCALE(3) gives 6, not 3.
    /// </summary>
    public  void SCALE(float ScaleAdjustmentValue)
    {
        _SCALE_adjustmentValue = ScaleAdjustmentValue;
        SCALE_Update();
    }

    [ContextMenu("Init")]
    private void Init() 
    {
        // Also runs from the context menu; only missing references are filled, so repeated calls
        // add no duplicate components.
        if (_lineRenderer == null)
        {
            _lineRenderer = gameObject.GetComponent<LineRenderer>();
        }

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
        // Paired with OnDisable so FXMng.m_ChainCount counts the currently enabled chain
        // effectors.
        FXMng.m_ChainCount++;
    }

    private void OnDisable()
    {
        FXMng.m_ChainCount--;
    }

    void Start()
    {
        // All three settings share this renderer before INIT, because the animators write to its
        // material.
        SubUVSetting.renderer = renderer;
        ColorSetting.renderer = renderer;
        UVFlowSetting.renderer = renderer;

        _AnimatorSubUV.INIT(SubUVSetting);
        _AnimatorColor.INIT(ColorSetting);
        _AnimatorUVFlow.INIT(UVFlowSetting);
        
        STATE = csFxDefinition.FxSTATE.PLAY;
    }
    
    void Update()
    {
        if (STATE == csFxDefinition.FxSTATE.PLAY)
        {
            float elapsedTime = Time.deltaTime * _playbackSpeed;

            if (_trChainStart != null && _trChainEnd != null)
            {
                _lineRenderer.SetPosition(0, _trChainStart.position);
                _lineRenderer.SetPosition(1, _trChainEnd.position);
            }

            if (UseSubUV)
            {
                _AnimatorSubUV.UPDATEANIMATION(elapsedTime);
            }
            
            // The colour animator runs every playing frame; no Use flag gates it.
            _AnimatorColor.UPDATEANIMATION(elapsedTime);
            
            if ( UseUVFlowAnimation )
            {
                _AnimatorUVFlow.UPDATEANIMATION(elapsedTime);
            }

            _fTimeElapsed += elapsedTime;
            // An EFX_DURATION of 0 means no time limit; otherwise STOP fires once the scaled time
            // passes it.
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
        transform.localScale = _SCALE_localScale * _SCALE_adjustmentValue;                
    } 

    private void SCALE_INIT()
    {
        if (_SCALE_bInitialized)
        {
            return;
        }
        _SCALE_bInitialized = true;
        _SCALE_localScale = transform.localScale;
    }
    #endregion FUNC
}

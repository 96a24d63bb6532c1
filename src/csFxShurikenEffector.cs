/*
 * Wraps a particle system with playback speed, duration, scaling and an optional transform
 * animator that can follow a chain target. PLAY and STOP switch state, start or stop emission and
 * toggle the object; enable and disable keep an FXMng particle counter. Update copies playback
 * speed into the particle system and advances the transform animator until EFX_DURATION runs out.
 * SCALE multiplies start size, start speed, scale and position captured on its first call, then
 * restarts the system.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("CustomFx/EFFECTOR/ShurikenEffector")]
public class csFxShurikenEffector : MonoBehaviour, iCsFxInterface
{
    private Transform     _transform      ;
    private float         _fTimeElapsed   ;

    public  float      EFX_DURATION    ;
    public  int        EFX_LOOPCOUNT   ;

    public  bool                           UseTransformAnimation     ;
    public  csFxAnimatorTransform _AnimatorTransfom        ;
    
	public  bool  _edUseTransformAni;
    public         Transform      TrChainTarget              ;

    #region HIDE IN INSPECTOR
    
    

    private csFxDefinition.FxSTATE  STATE           ;
    /// <summary>
    /// While set, RESET and UPDATE_INITIALSETTING leave the transform animator untouched.
    /// </summary>
    private     bool                _bFollow        ;
    #endregion 

    #region Struct
    public  csFxSettingTransform TransformAniSetting      = new csFxSettingTransform();
    #endregion

    #region ACCESSORS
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

    public void RESET()
    {

        // Clear removes live particles without stopping emission.
        particleSystem.Clear();
        _fTimeElapsed = 0;
        // Unity's object-to-bool check is false for a missing or destroyed animator.
        if (_AnimatorTransfom && !_bFollow)
        {
            _AnimatorTransfom.RESET();
        }
    }

    public void UPDATE_INITIALSETTING()
    {
        if (_AnimatorTransfom && !_bFollow)
        {
            _AnimatorTransfom.INITIALSETTING_UPDATE(TransformAniSetting);
        }
    }

    public void PLAY()
    {
        STATE = csFxDefinition.FxSTATE.PLAY;
        // The object is activated first: an inactive particle system does not play.
        gameObject.SetActive(true);
        particleSystem.Play();
    }

    public void STOP()
    {
        // Emission stops before the object is deactivated; OnDisable then lowers
        // FXMng.m_ShurikenCount.
        STATE = csFxDefinition.FxSTATE.STOP;
        particleSystem.Stop();
        gameObject.SetActive(false);
    }

    #region SCALE
    private bool _SCALE_bInitialized;
    private Vector3 _SCALE_localScale;
    private float _SCALE_startSize;
    private float _SCALE_startSpeed;
    private Vector3 _SCALE_localPosition;

    private float _SCALE_adjustmentValue = 1f;
    /// <summary>
    /// Values scale from those captured on the first call, so repeated calls do not compound.
    /// </summary>
    public void SCALE(float ScaleAdjustmentValue)
    {
        _SCALE_adjustmentValue = ScaleAdjustmentValue;
        SCALE_Update();
    }
    #endregion SCALE

    [ContextMenu("Init")]
    private void Init()
    {
        _transform = gameObject.transform;

        if (_AnimatorTransfom == null)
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
        FXMng.m_ShurikenCount++;
    }

    private void OnDisable()
    {
        FXMng.m_ShurikenCount--;
    }

    void Start()
    {
        TransformAniSetting.transform = _transform;
        TransformAniSetting.IsMeshEffector = false;

        // Here the follow target is given after INIT, unlike the mesh effector, which sets it
        // before.
        _AnimatorTransfom.INIT(TransformAniSetting);
        _AnimatorTransfom.trFollowTarget = this.TrChainTarget;
    }
    void Update()
    {
        // Applied every frame, even while stopped, so the particle simulation always matches the
        // clamped playback speed.
        particleSystem.playbackSpeed = _playbackSpeed;
        if (STATE == csFxDefinition.FxSTATE.PLAY)
        {
            float elapsedTime = Time.deltaTime * _playbackSpeed;

            // Runs when transform animation is enabled or a chain target exists.
            if (UseTransformAnimation || (TrChainTarget != null))
            {
                _AnimatorTransfom.UPDATEANIMATION(elapsedTime);
            }
            
            _fTimeElapsed += elapsedTime;
            // Zero means endless; otherwise STOP once the scaled time exceeds EFX_DURATION.
            if(EFX_DURATION != 0)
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
        // Start size and start speed scale together with the transform, so the same motion looks
        // the same size at any factor.
        particleSystem.startSize = _SCALE_startSize * _SCALE_adjustmentValue;
        particleSystem.startSpeed = _SCALE_startSpeed * _SCALE_adjustmentValue;
        particleSystem.transform.localScale = _SCALE_localScale * _SCALE_adjustmentValue;
        particleSystem.transform.localPosition = _SCALE_localPosition * _SCALE_adjustmentValue;

        // Clear and Play with true include child systems, restarting them so particles emitted at
        // the old size do not linger.
        particleSystem.Clear(true);
        particleSystem.Play(true);
    }

    private void SCALE_INIT()
    {
        if (_SCALE_bInitialized)
        {
            return;
        }
        _SCALE_bInitialized = true;
        // Captured once, the first time SCALE runs, from whatever the particle system holds then.
        _SCALE_startSize = particleSystem.startSize;
        _SCALE_startSpeed = particleSystem.startSpeed;
        _SCALE_localScale = particleSystem.transform.localScale;
        _SCALE_localPosition = particleSystem.transform.localPosition;
    }
    #endregion FUNC
}

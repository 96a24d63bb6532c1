/*
 * Plays a group of effect units on one timeline. Update advances elapsed time scaled by
 * FxPlaybackSpeed and fires each FXLIST unit once its StartDelay is reached, instantiating it
 * under the pack on first use and only restarting it on later plays. PLAY, reached from Start and
 * from re-enables after Start, rewinds every unit, optionally starts a tween, and schedules
 * Collection after FxDuration; Collection hands the pack to the FXMng singleton or destroys it.
 * Scale, playback speed and chain endpoints are pushed into whichever effector component each unit
 * carries.
 */
using UnityEngine;

using FxPackType = csFxDefinition.FxPackType;
using FxSTATE = csFxDefinition.FxSTATE;
using FxTYPE = csFxDefinition.FxTYPE;
using FxChainTarget = csFxDefinition.FxChainTarget;


[AddComponentMenu("CustomFx/FXPACK")]
public class csFxPack : MonoBehaviour, iCsFxInterface {
	public FxPackType PACKTYPE = FxPackType.NORMAL;
	public bool REUSABLE = true;
	/// <summary>
	/// Gates Update: in STOP, elapsed time freezes and no unit fires, and SCALE does not push the
	/// new factor to instances.
	/// </summary>
	private FxSTATE STATE = FxSTATE.PLAY;
	
	
	
	public float FxScaleAdjustment = 1;
	public float FxPlaybackSpeed = 1;
	/// <summary>
	/// Read only when REUSABLE is false; Start clamps negative values to 0, and 0 turns
	/// self-destruction off.
	/// </summary>
	public float SelfDestructionTime = 5;
	/// <summary>
	/// Seconds from PLAY until Collection is invoked; 0 or less schedules nothing. InitialDuration
	/// restores the value captured in Awake.
	/// </summary>
	public float FxDuration = 2;
	private float _InitialFxDuration = 0;
	
	// TWEEN OPTIONS
	public bool USE_TWEEN = false;
	public Vector3 TweenMoveTo = Vector3.zero;
	public float TweenDuration = 0.3f;
	
	private Transform _transform;
	private bool _bStarted;
	private bool _bAllFxFired;
	private int _iFiredFxUnitCount;
	private float _fTimeElapsed;
	private Vector3 _InitialPosition;
	
	public csFxUnit[] FXLIST = null;

	[System.NonSerialized][HideInInspector] public string path;
	[System.NonSerialized][HideInInspector] public float time_last_use;



	/// <summary>
	/// Destroys each unit's instance and marks it uninstantiated, then replays the pack.
	/// </summary>
	public void RESET_4_EDITOR()
	{
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null)
			{
				Destroy(FX.FxUnitInstantiated);
				FX.bInstantiated = false;
			}
		}
		this.PLAY();
	}

	
	// FX PLAY
	public void RESET()
	{
		// Rewinds the timeline: zeroes time and the fired count, stops and rewinds each
		// instantiated unit, then reapplies the current FxScaleAdjustment.
		_bAllFxFired = false;
		_fTimeElapsed = 0;
		_iFiredFxUnitCount = 0;
		
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null)
			{
				FxUnitReset(FX);
				if(FX.bFired || FX.bInstantiated)
				{	FxScaleApply(FX);	}
			}
		}
	}
	
	public void PLAY()
	{
		// Ignored until Start has run, so the first activation plays once through Start and not
		// also through OnEnable.
		if(!_bStarted)
		{	return;	}
		
		STATE = FxSTATE.PLAY;
		
		_InitialPosition = _transform.localPosition;
		
		RESET();

		if(USE_TWEEN)
		{	ADD_TWEEN();	}

		// Cancels a Collection still pending from an earlier PLAY, so replaying restarts the
		// FxDuration countdown.
		if(this.IsInvoking("Collection"))
		{	CancelInvoke("Collection");	}

		// Invoke runs on game time, not playback speed: FxDuration 2 at speed 2 still collects
		// after 2 seconds.
		if(this.FxDuration > 0)
        {   Invoke("Collection", FxDuration);   }
	}
	
	/// <summary>
	/// Stops every instantiated unit; a Collection already scheduled stays pending.
	/// </summary>
	public void STOP()
	{
		STATE = FxSTATE.STOP;
		
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null)
			{	FxUnitStop(FX);	}
		}
	}
	
	/// <summary>
	/// The factor is always stored, but reaches instances now only while active and playing;
	/// otherwise the next RESET or firing applies it.
	/// </summary>
	public void SCALE(float ScaleAdjustmentValue)
	{
		FxScaleAdjustment = ScaleAdjustmentValue;
		if(gameObject.activeInHierarchy)
		{
			if(STATE == FxSTATE.PLAY)
			{	FxScaleApplyALL();	}
		}
	}
	
	/// <summary>
	/// Units not yet fired receive FxPlaybackSpeed when Update instantiates them.
	/// </summary>
	public void CHANGE_PlaybackSpeed(float playbackSpeed)
	{
		FxPlaybackSpeed = playbackSpeed;
		if(!gameObject.activeInHierarchy)
		{	return; }
		
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null && FX.bFired)
			{	FxPlaybackSpeedApply(FX, FxPlaybackSpeed);	}
		}
	}
	
	// TWEEN
	private void ADD_TWEEN()
	{
		// TweenMoveTo is rotated by the pack's world rotation: a move of (0,0,1) on a pack turned
		// 90° about Y ends one unit along world +X.
		csFxTween.MoveBy(gameObject, _InitialPosition, _InitialPosition + transform.rotation*TweenMoveTo, TweenDuration);
	}
	
	// OTHER
	public void Collection()
	{
       
		// Cancelling first means a manual call is not followed by a second, scheduled collection.
		if(IsInvoking("Collection"))
		{	CancelInvoke("Collection");	}

        if (SingletonBase<FXMng>.Get)
        {
            SingletonBase<FXMng>.Get.FXPackCollection(this);
        }
        else
        {
            Destroy(gameObject);
        }
	}
	/// <summary>
	/// Does not cancel a Collection already pending from PLAY.
	/// </summary>
	public void CollectionDefferd(float time)
	{
		Invoke("Collection", time);
	}
	public void InitialDuration()
	{
		FxDuration = _InitialFxDuration;
	}


    // Monobehaviour
	void Awake()
	{
		// Records the authored FxDuration before callers change it, so InitialDuration can restore
		// it.
		_transform = this.gameObject.transform;
		_InitialFxDuration = FxDuration;
	}

	void Start()
	{
        if (SelfDestructionTime < 0)
        {   SelfDestructionTime = 0;    }

		_bStarted = true;
		PLAY();
	}
	void OnDestroy()
	{
		if(SingletonBase<FXMng>.Get)
		{
			SingletonBase<FXMng>.Get.FxPackCollectionDestroy(this);
		}
	}
	/// <summary>
	/// A re-enabled pack replays from the start. Each enable raises FXMng.m_PackCount and each
	/// disable lowers it.
	/// </summary>
	void OnEnable()
	{
		if(_bStarted)
		{	PLAY();	}
		FXMng.m_PackCount += 1;
	}
	void OnDisable()
	{
		--FXMng.m_PackCount;
	}

	
	[ContextMenu("Init_4_Editor")]
	public void Init_4_Editor()
	{
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null)
			{	FX.Init_4_Editor();	}
		}
	}
	
	void Update ()
	{
		if(STATE == FxSTATE.PLAY)
		{
			// Time advances at playback speed, so the delay below is compared without further
			// scaling.
			_fTimeElapsed += Time.deltaTime*FxPlaybackSpeed;
			
			// Self-destruction uses playback-scaled time: SelfDestructionTime 5 at speed 2
			// destroys after 2.5 real seconds.
			if(!REUSABLE)
			{
				if(SelfDestructionTime != 0)
				{
					if(_fTimeElapsed >= SelfDestructionTime)
					{	Destroy(gameObject);	}
				}
			}
			
			// Once every unit has fired, the scan is skipped until RESET.
			if(_bAllFxFired || FXLIST == null)
			{	return;	}
			
			for(int i=0; i<FXLIST.Length; ++i)
			{
				csFxUnit fx = FXLIST[i];
				if(fx == null || fx.FxUnit == null || fx.bFired)
				{	continue;	}
				
				// For example, StartDelay 1 at FxPlaybackSpeed 0.5 fires after 2 real seconds.
				if(_fTimeElapsed >= fx.StartDelay)
				{
					// Instance kept from an earlier play: restart its effector instead of
					// instantiating again.
					if(fx.bInstantiated)
					{
						fx.bFired = true;
						FxUnitPlay(fx);
						CheckAllFxUnitFired();
					}
					else
					{
                        Transform trFXUnitPrefab = fx.FxUnit.transform;
                        fx.CreateInstantiate(_transform.position, gameObject.layer);
						
						// On failure Update ends for this frame with the unit still unfired, so
						// creation is tried again next frame.
						if(fx.FxUnitInstantiated == null)
						{	return;	}
						
						fx.bFired = true;
						Transform trInstantiated = fx.FxUnitInstantiated.transform;

						switch(fx.fxType)
						{
						case FxTYPE.SHURIKEN:
							fx.ShurikenEffector.PlaybackSpeed = FxPlaybackSpeed;
							
							trInstantiated.parent = _transform;
							// Offsets are added to the prefab's own local pose, so zero offsets
							// keep its authored placement under the pack.
							trInstantiated.localPosition = trFXUnitPrefab.localPosition + fx.PositionOffset;
							trInstantiated.localEulerAngles = trFXUnitPrefab.localEulerAngles + fx.RotationOffset;
							
							if(PACKTYPE == FxPackType.CHAIN)
							{	FxChainTargetUpdate(fx);	}
							break;
							
						case FxTYPE.MESHEFFECTOR:
							fx.MeshEffector.PlaybackSpeed = FxPlaybackSpeed;
							
							if(fx.ColorOverride)
							{								
								fx.MeshEffector.ColorSetting.colorGradient = fx.ColorRamp;
								fx.MeshEffector.ColorSetting.alphaTestGradient = fx.AlphaTestRamp;
							}
							
							trInstantiated.parent = _transform;
							trInstantiated.localPosition = trFXUnitPrefab.localPosition + fx.PositionOffset;
							trInstantiated.localEulerAngles = trFXUnitPrefab.localEulerAngles + fx.RotationOffset;
							// ScaleOffset multiplies per axis: scale (2,2,2) with offset (1,0.5,1)
							// becomes (2,1,2).
							trInstantiated.localScale = new Vector3 (trInstantiated.localScale.x * fx.ScaleOffset.x, trInstantiated.localScale.y * fx.ScaleOffset.y, trInstantiated.localScale.z * fx.ScaleOffset.z);
							
							if(PACKTYPE == FxPackType.CHAIN)
							{	FxChainTargetUpdate(fx);	}
							break;
							
						case FxTYPE.CHAINEFFECTOR:
							// Chain effectors take both pack endpoints whatever PACKTYPE is, and
							// get no position or rotation offsets.
							FxChainTargetUpdate(fx);
							
							trInstantiated.parent = _transform;
							
							if(fx.ColorOverride)
							{
								fx.ChainEffector.ColorSetting.colorGradient = fx.ColorRamp;
								fx.ChainEffector.ColorSetting.alphaTestGradient = fx.AlphaTestRamp;
							}
							
							fx.ChainEffector.PlaybackSpeed = FxPlaybackSpeed;
							break;
							
						case FxTYPE.NONE:
                            fx.fxType = FxTYPE.NONE;
							break;
							
						default: break;
						}
						
						FxScaleApply(fx);
						CheckAllFxUnitFired();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts a reused instance; scale is reapplied only when FxScaleAdjustment differs from 1.
	/// </summary>
	private void FxUnitPlay(csFxUnit FX)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{	FX.ShurikenEffector.PLAY();	}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{	FX.MeshEffector.PLAY();	}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{	FX.ChainEffector.PLAY();	}
			break;
		}
		
		if(FxScaleAdjustment != 1)
		{	FxScaleApply(FX);	}
	}
	
	private void FxUnitStop(csFxUnit FX)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{	FX.ShurikenEffector.STOP();	}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{	FX.MeshEffector.STOP();	}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{	FX.ChainEffector.STOP();	}
			break;
		}
	}
	
	/// <summary>
	/// Chain targets are re-pointed first so endpoints changed since the last play are used. Units
	/// never instantiated return early and keep their bFired flag.
	/// </summary>
	private void FxUnitReset(csFxUnit FX)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		if(PACKTYPE == FxPackType.CHAIN)
		{	FxChainTargetUpdate(FX);	}
		
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{
				FX.ShurikenEffector.STOP();
				FX.ShurikenEffector.RESET();
			}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{
				FX.MeshEffector.STOP();
				FX.MeshEffector.RESET();
			}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{
				FX.ChainEffector.STOP();
				FX.ChainEffector.RESET();
			}
			break;
		}
		
		FX.bFired = false;
	}
	
	/// <summary>
	/// Reaching FXLIST.Length sets _bAllFxFired, which makes Update skip the scan.
	/// </summary>
	private void CheckAllFxUnitFired()
	{
		_iFiredFxUnitCount++;
		if(_iFiredFxUnitCount == FXLIST.Length)
		{	_bAllFxFired = true;	}
	}
	
	private void FxScaleApplyALL()
	{
		for(int i=0; i<FXLIST.Length; ++i)
		{
			csFxUnit FX = FXLIST[i];
			if(FX != null)
			{	if(FX.bFired || FX.bInstantiated)
				{	FxScaleApply(FX);	}
			}
		}
	}
	
	private void FxScaleApply(csFxUnit FX)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{	FX.ShurikenEffector.SCALE(FxScaleAdjustment);	}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{	FX.MeshEffector.SCALE(FxScaleAdjustment);	}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{	FX.ChainEffector.SCALE(FxScaleAdjustment);	}
			break;
		}
	}
	
	private void FxPlaybackSpeedApply(csFxUnit FX, float playbackSpeed)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{	FX.ShurikenEffector.PlaybackSpeed = playbackSpeed;	}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{	FX.MeshEffector.PlaybackSpeed = playbackSpeed;	}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{	FX.ChainEffector.PlaybackSpeed = playbackSpeed;	}
			break;
		}
	}
	
	/// <summary>
	/// Shuriken and mesh effectors follow one endpoint: START selects TrChainStart, NONE and END
	/// select TrChainEnd. Chain effectors get both.
	/// </summary>
	private void FxChainTargetUpdate(csFxUnit FX)
	{
		if(!FX.bInstantiated)
		{   return; }
		
		switch(FX.fxType)
		{
		case FxTYPE.SHURIKEN:
			if(FX.ShurikenEffector)
			{
				if(FX.ChainTarget == FxChainTarget.START)
				{	FX.ShurikenEffector.TrChainTarget = TrChainStart;}
				else
				{	FX.ShurikenEffector.TrChainTarget = TrChainEnd;	}
			}
			break;
		
		case FxTYPE.MESHEFFECTOR:
			if(FX.MeshEffector)
			{
				if(FX.ChainTarget == FxChainTarget.START)
				{	FX.MeshEffector.TrChainTarget = TrChainStart;	}
				else
				{	FX.MeshEffector.TrChainTarget = TrChainEnd;	}
			}
			break;
		
		case FxTYPE.CHAINEFFECTOR:
			if(FX.ChainEffector)
			{
				FX.ChainEffector._trChainStart = TrChainStart;
				FX.ChainEffector._trChainEnd = TrChainEnd;
			}
			break;
		}
	}

    /// <summary>
    /// Copied into effectors when units fire or reset, so later changes reach instances only after
    /// RESET or PLAY.
    /// </summary>
    public Transform TrChainStart = null;
    public Transform TrChainEnd = null;
}

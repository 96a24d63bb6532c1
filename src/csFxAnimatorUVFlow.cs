/*
 * Animates a renderer's texture transform by moving a UV offset each frame and writing the result
 * into the material as a matrix. There are three motions: constant flow, a move toward an end
 * coordinate, or a sine ping-pong. With FixedPivot set, it instead only spins about a pivot. INIT
 * stores the settings and derives the start offset and speed. UPDATEANIMATION then advances the
 * chosen motion and builds the matrix from the offset, the elapsed-time rotation and the tiling.
 * With CheckLoopCount set, speeds are derived so each cycle lasts Duration / LoopCount seconds,
 * and every finished cycle re-rolls the start offset and speed.
 */
using UnityEngine;

[System.Serializable]
public class csFxSettingUVFlow
{
    public float Duration;
	public int   LoopCount;
    public bool  CheckLoopCount;
    public Vector2 TileScale;
	/// <summary>
	/// Selects which UPDATE_UVFLOW_* method runs each frame; ignored while FixedPivot is set.
	/// </summary>
	public csFxDefinition.FxUVFlowMotion MotionType;

    public Vector2 COORD_START;
	public Vector2 COORD_START_RANDOMRANGE;

    public Vector2 MOVE_CoordEnd;

	public csFxDefinition.FxClampSign PINGPONG_CLAMPMETHOD_X;
	public csFxDefinition.FxClampSign PINGPONG_CLAMPMETHOD_Y;
	public bool  PINGPONG_LOOP_X;
    public float PINGPONG_LOOPRATIO;
    public Vector2 PINGPONG_Amplitude;

    public bool FixedPivot;
    public Vector2 uvPivot;
    /// <summary>
    /// Turns per second: the angle is elapsed seconds * RotationSpeed * 360, so 0.5 gives 180
    /// degrees after one second.
    /// </summary>
    public float RotationSpeed;
    public Vector2 UVTiling = new Vector2(1,1);

    /// <summary>
    /// Read only when CheckLoopCount is off; with it on, CalculateSpeed derives the speed from
    /// Duration and LoopCount instead.
    /// </summary>
    public Vector2 Speed;
    public Vector2 SpeedRandomRange;

    public Renderer renderer;
}

public class csFxAnimatorUVFlow : csFxAnimator<csFxSettingUVFlow>
{
    private float _fTimeElapsed;
    /// <summary>
    /// Time spent inside the current cycle, compared against _OneCycleTime by
    /// Check_OneCycleFinished.
    /// </summary>
    private float _fOneCycleTimeElapsed;
    private float _OneCycleTime;
    private int   _iLoopedCount;

    /// <summary>
    /// Lets RESET do nothing until INIT has supplied a settings object.
    /// </summary>
    private bool  bInitialized;

    private csFxSettingUVFlow _InitialSetting;

    private Vector2 _speed;
    private Vector2 _uv         ;
    private Vector2 _uvInitial  ;

    override public void INIT(csFxSettingUVFlow InitialSetting)
    {
        _InitialSetting = InitialSetting;
        INITIALIZE();
        bInitialized = true;
    }

    /// <summary>
    /// Only swaps the settings reference; the start offset and speed keep their old values until
    /// RESET or the next finished cycle re-derives them.
    /// </summary>
    public void INITIALSETTING_UPDATE(csFxSettingUVFlow InitialSetting) 
    {
        _InitialSetting = InitialSetting;
    }

    override public void RESET()
    {
        if(bInitialized)
        {
             INITIALIZE();
        }
    }

    private void INITIALIZE()
    {
        _fTimeElapsed = 0f;
        _iLoopedCount = 0;
        INITIALIZE_SET_VALUES();
    }

    private void INITIALIZE_SET_VALUES() 
    {
        // Start offset is COORD_START spread by the random range, so each cycle can begin at a
        // different spot.
        _uvInitial = csFxUTIL.ReturnRandomVectorByBaseAndRange(_InitialSetting.COORD_START, _InitialSetting.COORD_START_RANDOMRANGE);

        _uv = _uvInitial;

        if (_InitialSetting.CheckLoopCount) 
        {
            // With CheckLoopCount on, FLOW gets zero speed here because CalculateSpeed leaves it
            // at Vector2.zero.
            _speed = CalculateSpeed();
        } 
        else 
        {
			_speed = csFxUTIL.ReturnRandomVectorByBaseAndRange(_InitialSetting.Speed,_InitialSetting.SpeedRandomRange);
        }
    }

    override public void UPDATEANIMATION(float DeltaTime)
    {
        // Once elapsed time passes a positive Duration, updates stop and the material keeps its
        // last matrix; a zero or negative Duration runs without end.
        if (_InitialSetting.Duration > 0f) 
        {
            if (_fTimeElapsed > _InitialSetting.Duration) 
            {
                return;
            }
        }
        if (_InitialSetting.FixedPivot)
        {
            UPDATE_UV_MATRIX_FIXEDPIVOT(DeltaTime);
        }
        else
        {
			#region UVFLOW
			switch (_InitialSetting.MotionType)
	        {
	        	case csFxDefinition.FxUVFlowMotion.FLOW            : UPDATE_UVFLOW_FLOW(DeltaTime)   ;   break;
	            case csFxDefinition.FxUVFlowMotion.MOVE_START_TO_END: UPDATE_UVFLOW_MOVE(DeltaTime)  ;   break;
	            case csFxDefinition.FxUVFlowMotion.PINGPONG        : UPDATE_UVFLOW_PINGPONG(DeltaTime);   break;
			}
	        #endregion UVFLOW
	        UPDATE_UV_MATRIX(DeltaTime);
        }
        // Time is advanced after the matrix is written, so the first frame draws with zero
        // rotation and zero ping-pong phase.
        _fTimeElapsed += DeltaTime;
    }

    #region UVFLOW_FUNC
    private void UPDATE_UVFLOW_FLOW(float DeltaTime)
    {
        // Offset accumulates frame by frame and is not wrapped here.
        _uv += _speed * DeltaTime;
    }

    private void UPDATE_UVFLOW_MOVE(float DeltaTime) 
    {
        Vector2 diffDist = _InitialSetting.MOVE_CoordEnd - _uv;
		float   diffMag  = diffDist.magnitude;
		// Only _speed.x is used, as a scalar speed along the straight line toward MOVE_CoordEnd.
		Vector2 diffDir  = diffDist.normalized * _speed.x * DeltaTime;

        // Stops the last step from overshooting: with 0.05 left and a step of 0.1, the offset
        // moves exactly 0.05 and lands on the end.
        if (diffMag < diffDir.magnitude)
        {
			diffDir = diffDist;
        }

        _uv += diffDir;

        if (_InitialSetting.CheckLoopCount) 
        {
            // A finished cycle calls INITIALIZE_SET_VALUES, which puts _uv back at the start so
            // the move repeats.
            Check_OneCycleFinished(DeltaTime);
        }
    }

    private void UPDATE_UVFLOW_PINGPONG(float DeltaTime) 
    {
        //  y = a * sin(bx - c) + d

        float x = csFxUTIL.ReturnClampedValue(_InitialSetting.PINGPONG_CLAMPMETHOD_X,Mathf.Sin(Mathf.PI * 2 * _fTimeElapsed * _speed.x));
        // Phase is 2π * time * speed, so speed is in cycles per second: speed.y of 2 gives a full
        // sine period every 0.5 s on that axis.
        float y = csFxUTIL.ReturnClampedValue(_InitialSetting.PINGPONG_CLAMPMETHOD_Y,Mathf.Sin(Mathf.PI * 2 * _fTimeElapsed * _speed.y));

        Vector2 magnitude = new Vector2(x * _InitialSetting.PINGPONG_Amplitude.x,y * _InitialSetting.PINGPONG_Amplitude.y);
        // The offset is rebuilt from _uvInitial every frame rather than accumulated, so rounding
        // error cannot drift it.
        _uv = _uvInitial + magnitude;

        if (_InitialSetting.CheckLoopCount) 
        {
            Check_OneCycleFinished(DeltaTime);
        }
    }
    #endregion UVFLOW_FUNC

    private void UPDATE_UV_MATRIX(float DeltaTime) 
    {
        // Translation comes from _uv, rotation is about z, and UVTiling becomes the x/y scale with
        // z fixed at 1.
        Matrix4x4 textureMatrix = Matrix4x4.TRS
        (
            new Vector3(_uv.x,_uv.y,0),
            Quaternion.Euler(new Vector3(0f,0f,_fTimeElapsed * _InitialSetting.RotationSpeed * 360)),
            new Vector3(_InitialSetting.UVTiling.x,_InitialSetting.UVTiling.y,1.0f)
        );
        _InitialSetting.renderer.material.SetMatrix(SingletonBase<HashIDMng>.Inst._Rotation,textureMatrix);
    }

    private void UPDATE_UV_MATRIX_FIXEDPIVOT(float DeltaTime) 
    {
        // Translating by -pivot, rotating, then translating back by +pivot rotates about uvPivot;
        // _uv and UVTiling are not used on this path.
        Matrix4x4 mtrxPivot = Matrix4x4.TRS(-_InitialSetting.uvPivot     ,Quaternion.identity,Vector3.one);
        Quaternion quatRotation = Quaternion.Euler(new Vector3(0f,0f,_fTimeElapsed * _InitialSetting.RotationSpeed * 360));
        Matrix4x4 mtrxRotation = Matrix4x4.TRS(Vector2.zero             ,quatRotation       ,Vector3.one);
        Matrix4x4 mtrxPivot2 = Matrix4x4.TRS(_InitialSetting.uvPivot     ,Quaternion.identity,Vector3.one);

        _InitialSetting.renderer.material.SetMatrix(SingletonBase<HashIDMng>.Inst._Rotation,mtrxPivot2 * mtrxRotation * mtrxPivot);
    }



    #region UTIL
    private Vector2 CalculateSpeed() 
    {
        // Cycle length defaults to the whole Duration; a positive LoopCount splits it, so Duration
        // 2 with LoopCount 4 gives 0.5 s.
        _OneCycleTime = _InitialSetting.Duration;
		if (_InitialSetting.LoopCount > 0) 
        {
            _OneCycleTime = _InitialSetting.Duration / _InitialSetting.LoopCount;
        }
        Vector2 speed = Vector2.zero;
        switch (_InitialSetting.MotionType) 
        {
			case csFxDefinition.FxUVFlowMotion.FLOW: break;
			// Distance over cycle time: from (0,0) to (1,0) with a 0.5 s cycle gives speed.x of 2.
			case csFxDefinition.FxUVFlowMotion.MOVE_START_TO_END: speed.x = Vector2.Distance(_InitialSetting.MOVE_CoordEnd, _uvInitial) / _OneCycleTime; speed.y = 0; break;
			case csFxDefinition.FxUVFlowMotion.PINGPONG:
			// The chosen axis completes one sine period per cycle, and the other runs at that
			// frequency times PINGPONG_LOOPRATIO; a ratio of 2 makes it swing twice per cycle.
			if (_InitialSetting.PINGPONG_LOOP_X) 
            {
                speed.x = 1f / _OneCycleTime;
                speed.y = speed.x * _InitialSetting.PINGPONG_LOOPRATIO;
            } 
            else 
            {
                speed.y = 1f / _OneCycleTime;
                speed.x = speed.y * _InitialSetting.PINGPONG_LOOPRATIO;
            }
			break;
        }
        return speed;
    }

    private void Check_OneCycleFinished(float DeltaTime)
    {
        // On the frame that crosses the cycle length, DeltaTime is not added, and the cycle timer
        // restarts from zero.
        if (_fOneCycleTimeElapsed > _OneCycleTime)
        {
            _iLoopedCount++;
            _fOneCycleTimeElapsed = 0f;
            INITIALIZE_SET_VALUES();
        } 
        else 
        {
            _fOneCycleTimeElapsed += DeltaTime;
        }
    }
    #endregion UTIL
}

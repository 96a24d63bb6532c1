/// <summary>
/// Groups the enums and two constants shared by the effect classes. csFxPack and csFxUnit use
/// FxTYPE to choose which effector component to drive, FxSTATE to gate per-frame work, and
/// FxPackType with FxChainTarget to assign chain endpoints.
/// </summary>
public class csFxDefinition
{
    public const int ERROR_INITEGER = -2147483000;
    public const float ERROR_FLOAT = -9.223372e+18f;

    public enum FxSTATE
	{
		PLAY,
		STOP,
	}
	
	/// <summary>
	/// NONE marks a unit whose effector has not been detected yet; csFxUTIL.GetOrFindFxType fills
	/// it in.
	/// </summary>
	public enum FxTYPE
	{
		NONE,
		SHURIKEN,
		MESHEFFECTOR,
		CHAINEFFECTOR,
	}
	
    public enum FxPackType
	{
		NORMAL,
		CHAIN,
        ACTOR,
	}
    
    public enum FxChainTarget
	{
		NONE,
		START,
		END,
	}




    public enum FxAxisBase
	{
		X,
		Y,
		Z,
	}
	
    /// <summary>
    /// Read by csFxUTIL.ReturnClampedValue: ALL leaves the value unchanged, the two IF_ cases zero
    /// it when it lies on the other side of zero, and ABS_X and NEGATIVE_ABS_X force its sign.
    /// </summary>
    public enum FxClampSign
	{
		ALL,
		IF_X_GREATER_THAN_ZERO,
		ABS_X,
		IF_X_LESS_THAN_ZERO,
		NEGATIVE_ABS_X,
		
	}
	
    public enum FxVelocityControlMethod
	{
		VELOCITY_AND_ACCELERATION,
		DIRECTION_AND_MAGNITUDECURVE,
		X_Y_Z_CURVES,
	}
	
    public enum FxRotationControlMethod
	{
		SPINSPEED_AND_ACCELERATION,
		AXIS_AND_SPINSPEEDCURVE,
		X_Y_Z_CURVES,
	}
	
    public enum FxScaleChangeMethod
	{
		VELOCITY_AND_ACCELERATION,
		CURVE,
	}

    public enum FxScaleFixedRatio
	{
		XYZ,
		X_YZ,
		Y_XZ,
		Z_XY,
		X_Y_Z,
	}
	
    public enum FxCameraFacingDirection
	{	UP,	DOWN,	FORWARD,	BACKWARD,	LEFT,	RIGHT,		};
	
    public enum FxUVFlowMotion
	{
		FLOW,
		MOVE_START_TO_END,
        PINGPONG,
	}

    public enum FxTransformAnimationType
	{
		NORMAL,
		PATHFOLLOW_ByNode,
	}
}

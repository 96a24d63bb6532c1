/*
 * Moves, spins and scales a transform every frame from a setting, with optional random start
 * values and random rates. INIT records the target's local pose as the base. Each RESET returns
 * the target to that base, applies random offsets and draws new velocity, spin and scale rates.
 * UPDATEANIMATION advances a looping phase t, then applies position, rotation and scale by the
 * control method chosen for each. Nothing runs before INIT.
 */
using UnityEngine;

public class csFxAnimatorTransform : csFxAnimator<csFxSettingTransform>
{
    /// <summary>
    /// When set, the target's world position is copied from this transform every update, even after
    /// the animation ends.
    /// </summary>
    public Transform trFollowTarget;
    /// <summary>
    /// Multiplies position changes only, including the random start offset; rotation and scale are
    /// not affected.
    /// </summary>
    public float ScaleAdjustmentValue = 1f;

    private csFxSettingTransform _InitialSetting;
    private bool bInitialized;
    private float _fTimeElapsed;
    private Vector3 _position;
    private Quaternion _rotation;
    private Vector3 _scale;
    /// <summary>
    /// Displacement last added by a curve-driven velocity mode, kept so it can be removed next
    /// frame.
    /// </summary>
    private Vector3 _offset;
    private Vector3 _velocity;
    private Vector3 _acceleration;
    private Vector3 _spin;
    private Vector3 _spinAcceleration;
    private Vector3 _scaleVelocity;
    private Vector3 _scaleAcceleration;

    /// <summary>
    /// The setting's transform if it has one, otherwise this component's own transform.
    /// </summary>
    private Transform target { get { return _InitialSetting.transform != null ? _InitialSetting.transform : transform; } }

    override public void INIT(csFxSettingTransform InitialSetting)
    {
        _InitialSetting = InitialSetting;
        // This base pose is captured once, at INIT; RESET returns the target to it before any
        // randomization.
        _position = target.localPosition;
        _rotation = target.localRotation;
        _scale = target.localScale;
        bInitialized = true;
        RESET();
    }

    public void INITIALSETTING_UPDATE(csFxSettingTransform InitialSetting)
    {
        _InitialSetting = InitialSetting;
    }

    override public void RESET()
    {
        if (!bInitialized) return;
        csFxSettingTransform s = _InitialSetting;
        _fTimeElapsed = 0f;
        // The offset is cleared together with the pose, so the curve modes start again from the
        // base position.
        _offset = Vector3.zero;
        target.localPosition = _position;
        target.localRotation = _rotation;
        target.localScale = _scale;
        if (s.UseRandomInitialTransform)
        {
            target.localPosition += csFxUTIL.ReturnRandomVectorByMinMax(s.PositionRandomRangeMin, s.PositionRandomRangeMax) * ScaleAdjustmentValue;
            target.localRotation *= Quaternion.Euler(csFxUTIL.ReturnRandomVectorByMinMax(s.RotationRandomRangeMin, s.RotationRandomRangeMax));
            target.localScale = Vector3.Scale(target.localScale, Vector3.one + csFxUTIL.ReturnRandomVectorByMinMax(s.ScaleRandomRangeMin, s.ScaleRandomRangeMax));
        }
        // Each rate is drawn again on every RESET from its base value and random range.
        _velocity = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.Velocity, s.VelocityRandomRange);
        _acceleration = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.Acceleration, s.AccelerationRandomRange);
        _spin = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.Spin, s.SpinRandomRange);
        _spinAcceleration = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.SpinAcceleration, s.SpinAccelerationRandomRange);
        _scaleVelocity = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.ScaleVelocity, s.ScaleVelocityRandomRange);
        _scaleAcceleration = csFxUTIL.ReturnRandomVectorByBaseAndRange(s.ScaleAcceleration, s.ScaleAccelerationRandomRange);
    }

    override public void UPDATEANIMATION(float DeltaTime)
    {
        if (!bInitialized) return;
        csFxSettingTransform s = _InitialSetting;
        if (trFollowTarget != null) target.position = trFollowTarget.position;
        // Playback stops after Duration × LoopCount has elapsed; with a Duration or LoopCount of
        // zero or less it never stops.
        if (s.Duration > 0f && s.LoopCount > 0 && _fTimeElapsed > s.Duration * s.LoopCount) return;
        _fTimeElapsed += DeltaTime;
        // t is the phase within one Duration: with Duration 2, an elapsed time of 2.5 gives 0.25.
        // A non-positive Duration keeps t at 0.
        float t = s.Duration > 0f ? (_fTimeElapsed % s.Duration) / s.Duration : 0f;

        switch (s.ControlMethodForVelocity)
        {
            case csFxDefinition.FxVelocityControlMethod.VELOCITY_AND_ACCELERATION:
                _velocity += _acceleration * DeltaTime;
                target.localPosition += _velocity * DeltaTime * ScaleAdjustmentValue;
                break;
            case csFxDefinition.FxVelocityControlMethod.DIRECTION_AND_MAGNITUDECURVE:
                // The old offset is read before it is reassigned, so the position moves by the
                // difference: going from an offset of 1 to 3 moves it by 2. The curve sets the
                // displacement rather than adding to it.
                target.localPosition += -_offset + (_offset = _velocity.normalized * s.VelocityMagnitude.Evaluate(t) * ScaleAdjustmentValue);
                break;
            case csFxDefinition.FxVelocityControlMethod.X_Y_Z_CURVES:
                // Each axis curve is scaled by the matching component of the randomized velocity.
                target.localPosition += -_offset + (_offset = Vector3.Scale(new Vector3(s.VelocityCurveX.Evaluate(t), s.VelocityCurveY.Evaluate(t), s.VelocityCurveZ.Evaluate(t)), _velocity) * ScaleAdjustmentValue);
                break;
        }

        switch (s.ControlMethodForRotation)
        {
            case csFxDefinition.FxRotationControlMethod.SPINSPEED_AND_ACCELERATION:
                _spin += _spinAcceleration * DeltaTime;
                target.localRotation *= Quaternion.Euler(_spin * DeltaTime);
                break;
            case csFxDefinition.FxRotationControlMethod.AXIS_AND_SPINSPEEDCURVE:
                // The curve value is read as turns per second and turned into degrees this frame.
                target.localRotation *= Quaternion.AngleAxis(s.SpinSpeedCurve.Evaluate(t) * DeltaTime * 360f, s.SpinAxis);
                break;
            case csFxDefinition.FxRotationControlMethod.X_Y_Z_CURVES:
                // The rotation is set from the base rotation instead of being added to, so the
                // random start rotation from RESET does not carry over in this mode.
                target.localRotation = _rotation * Quaternion.Euler(Vector3.Scale(new Vector3(s.SpinCurveX.Evaluate(t), s.SpinCurveY.Evaluate(t), s.SpinCurveZ.Evaluate(t)), _spin));
                break;
        }

        // The scale velocity accumulates every frame, even for axes driven by a curve.
        _scaleVelocity += _scaleAcceleration * DeltaTime;
        Vector3 scale = target.localScale;
        // CURVE mode sets the axis to the base scale times the curve value; any other mode adds
        // the scale velocity to the current value.
        scale.x = s.ControlMethodForScaleX == csFxDefinition.FxScaleChangeMethod.CURVE ? _scale.x * s.ScaleCurveX.Evaluate(t) : scale.x + _scaleVelocity.x * DeltaTime;
        scale.y = s.ControlMethodForScaleY == csFxDefinition.FxScaleChangeMethod.CURVE ? _scale.y * s.ScaleCurveY.Evaluate(t) : scale.y + _scaleVelocity.y * DeltaTime;
        scale.z = s.ControlMethodForScaleZ == csFxDefinition.FxScaleChangeMethod.CURVE ? _scale.z * s.ScaleCurveZ.Evaluate(t) : scale.z + _scaleVelocity.z * DeltaTime;
        // XYZ copies x into all three axes. X_YZ ties z to y, Y_XZ ties z to x, and Z_XY ties y to
        // x.
        switch (s.ScaleFixedRatio)
        {
            case csFxDefinition.FxScaleFixedRatio.XYZ: scale.y = scale.z = scale.x; break;
            case csFxDefinition.FxScaleFixedRatio.X_YZ: scale.z = scale.y; break;
            case csFxDefinition.FxScaleFixedRatio.Y_XZ: scale.z = scale.x; break;
            case csFxDefinition.FxScaleFixedRatio.Z_XY: scale.y = scale.x; break;
        }
        target.localScale = scale;

        // Facing the camera overwrites the world rotation computed above for this frame.
        if (s.CameraFacingEnable && Camera.main != null) target.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
    }
}

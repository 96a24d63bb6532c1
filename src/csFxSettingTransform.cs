/*
 * A serializable bundle of settings for one Transform: how long and how often it plays, random
 * ranges for its starting position, rotation and scale, and how it moves, spins and scales, either
 * as constant rates or as animation curves.
 */
using UnityEngine;

/// <summary>
/// The attribute lets Unity save an instance as a field of a component and edit it in the
/// Inspector.
/// </summary>
[System.Serializable]
public class csFxSettingTransform {
	/// <summary>
	/// The reference stays public so Unity still serializes it, but it is hidden from the
	/// Inspector.
	/// </summary>
	[HideInInspector]
	public Transform transform;
	public bool		IsMeshEffector;			//メッシュ形状にエフェクト

	public float	Duration;
	public int		LoopCount;				//再生回数(0はエンドレス)
	public bool		UseRandomInitialTransform;	//ランダムな初期Transformを有効

    //ランダムな初期Transform
	public Vector3	PositionRandomRangeMin;
	public Vector3	PositionRandomRangeMax;
	public Vector3	RotationRandomRangeMin;
	public Vector3	RotationRandomRangeMax;
	public Vector3	ScaleRandomRangeMin;
	public Vector3	ScaleRandomRangeMax;

    //回転、移動の動き設定
    public csFxDefinition.FxTransformAnimationType TransformAnimationType;

	//移動
    public csFxDefinition.FxVelocityControlMethod ControlMethodForVelocity;
	/// <summary>
	/// Each base vector has a matching RandomRange vector with the same x, y and z layout.
	/// </summary>
	public Vector3	Velocity;
	public Vector3	VelocityRandomRange;
	public Vector3	Acceleration;
	public Vector3	AccelerationRandomRange;

	public bool		CameraFacingEnable;
    public csFxDefinition.FxCameraFacingDirection CameraFacingDirection;

    //回転
    public csFxDefinition.FxRotationControlMethod ControlMethodForRotation;
    public Vector3 Spin;
    public Vector3 SpinRandomRange;
    public Vector3 SpinAcceleration;
    public Vector3 SpinAccelerationRandomRange;
    public Vector3 SpinAxis;

    //スケール
    public csFxDefinition.FxScaleChangeMethod ControlMethodForScaleX;
    public csFxDefinition.FxScaleChangeMethod ControlMethodForScaleY;
    public csFxDefinition.FxScaleChangeMethod ControlMethodForScaleZ;
    public csFxDefinition.FxScaleFixedRatio ScaleFixedRatio;

	public Vector3	ScaleVelocity;
	public Vector3	ScaleVelocityRandomRange;
	public Vector3	ScaleAcceleration;
	public Vector3	ScaleAccelerationRandomRange;

    //アニメーションカーブによる動き設定

    //移動
    public AnimationCurve VelocityCurveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve VelocityCurveY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve VelocityCurveZ = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve VelocityMagnitude = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    //回転
    public AnimationCurve SpinCurveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve SpinCurveY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve SpinCurveZ = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve SpinSpeedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    //スケール
    public AnimationCurve ScaleCurveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve ScaleCurveY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve ScaleCurveZ = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

}

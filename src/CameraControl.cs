/*
 * Drives a Unity camera that orbits a look-at point. Touch drags, pinches, the right stick and the
 * L1/R1 buttons set move, rotate and zoom speeds, which then decay and feed the look-at position,
 * Euler angle and distance. A spring helper and timed transitions can smooth these values before
 * the eye position and rotation are written to the camera. UpdateCombine runs from FixedUpdate by
 * default, or from Update when m_bLateUpdate is set: the Process methods run only while a press,
 * stick or button is active, and the Update methods run on every pass in the order move, rotate,
 * zoom, field of view, then UpdateCamera. Mode and per-axis state flags are shared through a
 * CameraVariable component, and the CameraMng singleton is pointed at this controller. When Target
 * is set, the look-at point follows it (or the midpoint with Target_2) instead of drag movement.
 */
using UnityEngine;

/// <summary>
/// Camera control
/// </summary>
public class CameraControl : MonoBehaviour {
    #region Static Properties

    #endregion
    #region Serialize Variable

    /// <summary>
    /// Holds the control mode, the move/rotate/zoom state flags, the zoom offset that scales drag
    /// speed, and the sector tables. If it is left unassigned, Start looks it up.
    /// </summary>
    public CameraVariable			cameraVariable;				// Camera Variable

    #endregion
    #region Variable

    /// <summary>
    /// Child object created in Awake. UpdateCamera places it each pass at the look-at point plus
    /// the rotated local offset.
    /// </summary>
    [System.NonSerialized]
    public Transform				m_transform_AtPos;          // AtPos Transform
    /// <summary>
    /// May stay null. The Target_Camera property then falls back to the CameraMng main camera.
    /// </summary>
    public Camera					target_camera;				// Target Camera

    /// <summary>
    /// Final camera position: the look-at point plus the rotated local offset, minus the direction
    /// times the effective zoom, computed in UpdateCamera.
    /// </summary>
    public Vector3					m_vEyePos;					// Eye position
    /// <summary>
    /// Smoothed look-at point with shake added, rebuilt from m_vAtPos_Calc at the end of every
    /// MoveUpdate.
    /// </summary>
    public Vector3					m_vAtPos;					// AtPos
    /// <summary>
    /// Unsmoothed goal. It accumulates drag movement, or is replaced by the Target position. The
    /// spring pulls m_vAtPos_Calc toward this value plus m_vAtPos_Offset.
    /// </summary>
    public Vector3					m_vAtPos_Target;			// AtPos Target ( Spring AtPos )
    /// <summary>
    /// World-space offset added to the goal before smoothing. UpdateCamera sets it from the
    /// zoom-based info or a running transition, and the public setters also write it.
    /// </summary>
    public Vector3					m_vAtPos_Offset;			// AtPos 오프셋
    /// <summary>
    /// Camera-space offset, rotated by m_vAngle.x and then m_vAngle.y in UpdateCamera before it is
    /// added to the look-at point.
    /// </summary>
    public Vector3					m_vAtPos_Offset_Local;		// AtPos 오프셋 ( Local )
    /// <summary>
    /// Unit vector derived from m_vAngle by CalcDir. The eye sits zoom units behind the look-at
    /// point along it.
    /// </summary>
    public Vector3					m_vDir;						// Forward direction
    /// <summary>
    /// Applied Euler angles in degrees. While dragging, x (pitch) is clamped to the range -30 to
    /// 85.
    /// </summary>
    public Vector3					m_vAngle;					// Camera angle
    /// <summary>
    /// Goal angle. When the camera is not actively rotating, RotateUpdate moves m_vAngle toward it,
    /// either by spring or by direct copy.
    /// </summary>
    public Vector3					m_vAngle_Target;			// Camera angle ( Spring Camera )
    /// <summary>
    /// Public and only read in this class: it is added to the smoothed look-at point as the last
    /// step of MoveUpdate.
    /// </summary>
    public Vector3					m_vShake = Vector3.zero;
    /// <summary>
    /// Set by OnPress and kept true on a release that arrives while several fingers are down.
    /// UpdateKey clears it once no touches remain.
    /// </summary>
    bool						    m_isPressed = false;

    /// <summary>
    /// Recomputed from camera yaw in MoveUpdate whenever there is drag speed, so screen drags turn
    /// into ground-plane movement.
    /// </summary>
    Vector3						    m_vForward;					// To convert to the direction of movement
    Vector3						    m_vRight;					// To convert to the direction of movement

    /// <summary>
    /// Smoothed look-at point before shake. It is written either by the spring step or by the
    /// spring-disabled path.
    /// </summary>
    Vector3					        m_vAtPos_Calc;				// AtPos ( Spring AtPos )
    /// <summary>
    /// Drag velocity in world units per second: x is sideways and z is forward. It decays while the
    /// move state is NONE.
    /// </summary>
    Vector3							m_vMoveSpeed;				// the speed of move
    /// <summary>
    /// Rotation velocity in degrees per second: x is pitch and y is yaw. It decays in the same way
    /// while the rotate state is NONE.
    /// </summary>
    Vector3						    m_vRotateSpeed;				// the speed of rotate

    /// <summary>
    /// Two-finger anchors. They are recorded when a finger begins, replaced once the rotate type is
    /// classified, and replaced again after every horizontal twist step.
    /// </summary>
    Vector2						    m_vStartTouch_0;			// The start position of the first touch
    Vector2						    m_vStartTouch_1;			// The start position of the second touch
    /// <summary>
    /// Pinch distances in pixels. The per-frame change, times 0.05, shifts the zoom target.
    /// </summary>
    float							m_PrevTouchDistance;		// The distance of last touch
    float							m_CurrTouchDistance;		// Current touch distance

    /// <summary>
    /// Goal distance. ZoomUpdate clamps it between m_fMinZoom and the current maximum.
    /// </summary>
    public float					m_fZoom_Target;				// Zoom Target ( Spring Zoom )

    /// <summary>
    /// Current eye distance from the look-at point, smoothed toward m_fZoom_Target.
    /// </summary>
    float						    m_fZoom;					// Zoom
    /// <summary>
    /// Goal field of view. Init fills it from the camera while it is still zero.
    /// </summary>
    public float					m_fFieldOfView_Target;		// Field of view Target
    /// <summary>
    /// Multiplier applied to touch pixel deltas for movement and rotation. Init sets it back to 10.
    /// </summary>
    float                           fSpeed = 10f;               // Camera speed
    
    public float					m_fMinZoom = 1;				// Min Zoom
    public float                    m_fMaxZoom = 60;		    // Max Zoom
    public float                    m_fSectorMaxZoom = 120;	    // Sector Max Zoom
    /// <summary>
    /// Degrees per second at full stick deflection. Pitch uses half: vertical 1 gives 25 deg/s
    /// pitch, and horizontal 1 gives -50 deg/s yaw.
    /// </summary>
    float							m_fJoystic_Rotate_Speed = 50f;

    /// <summary>
    /// Copied from InputMng at the start of every UpdateCombine pass.
    /// </summary>
    float							joystic_vertical_r;			// Joystic Vertical
    float							joystic_horizontal_r;		// Joystic Horizontal
    bool							joystic_l_1;                // Joystic L1 Button
    bool							joystic_r_1;                // Joystic R1 Button

    /// <summary>
    /// Timed transitions. Each is advanced once per UpdateCombine, and while IsValid its Value
    /// overrides the matching target or offset.
    /// </summary>
    MathUtil.VECTOR3_TRANS          m_AtPos_Offset_Local_Trans = new MathUtil.VECTOR3_TRANS();  // AtPos 오프셋 변경 ( Local, 줌 처리 X )
    MathUtil.VECTOR3_TRANS          m_AtPos_Offset_Trans = new MathUtil.VECTOR3_TRANS();        // AtPos 오프셋 변경 ( 줌 처리 )
    MathUtil.VECTOR3_TRANS          m_Angle_Trans = new MathUtil.VECTOR3_TRANS();               // Angle 변경
    MathUtil.FLOAT_TRANS            m_Zoom_Trans = new MathUtil.FLOAT_TRANS();                  // Zoom 변경
    MathUtil.FLOAT_TRANS            m_FieldOfView_Trans = new MathUtil.FLOAT_TRANS();           // FieldOfView 변경

    // 각 플래그

    /// <summary> Move Process 허용 여부</summary>
    public  bool            m_bMoveProcess = true;

    /// <summary> 회전 Process 허용 여부 </summary>
    public  bool            m_bRotateProcess = true;

    /// <summary> Zoom Process 허용 여부 </summary>
    public  bool            m_bZoomProcess = true;

    /// <summary> FixedUpdate 단계에서 처리 여부 </summary>
    public  bool            m_bFixedUpdate = true;

    /// <summary> Update 단계에서 처리 여부 </summary>
    public  bool            m_bLateUpdate = false;                  

    // 확장 옵션
    /// <summary> Spring 카메라 정보 </summary>
    public SpringCameraInfo spring_camera_info = new SpringCameraInfo();
    /// <summary>
    /// Captured from m_vAngle in Init. ResetAngle and ReverseCameraInfo return to it, and
    /// GetAngleOffset measures from it.
    /// </summary>
    public Vector3 m_vAngle_Origin { get; set; }

    /// <summary> AtPos 오프셋을 Zoom 값에 따라 변경하는 정보 </summary>
    public CameraZoomToAtPosOffsetInfo zoom_to_at_pos_offset_info = new CameraZoomToAtPosOffsetInfo();
    /// <summary>
    /// Local counterpart of the info above. A running local-offset transition still overrides its
    /// result, because UpdateCamera checks the transition second.
    /// </summary>
    public CameraZoomToAtPosOffsetInfo zoom_to_at_pos_offset_local_info = new CameraZoomToAtPosOffsetInfo();
    /// <summary>
    /// When enabled and both targets exist, it derives the yaw target from the vector between the
    /// targets and the zoom target from their distance.
    /// </summary>
    public CameraTargetsInfo targets_info = new CameraTargetsInfo();
	
	/// <summary> Focus 타겟 </summary>
	public	GameObject				Target;						
	
	/// <summary> Focus 타겟2 </summary>
	public	GameObject				Target_2;

    /// <summary>
    /// Cached Character components. When only the first is set, UpdateCombine focuses both
    /// zoom-offset infos on it every pass.
    /// </summary>
    Character                       Target_Character;
    Character                       Target_Character_2;
    /// <summary>
    /// The getter falls back to the CameraMng main camera. The setter copies the new camera's
    /// current FOV into the target, so FieldOfViewUpdate does not spring toward a value left over
    /// from the previous camera.
    /// </summary>
    public Camera Target_Camera
    {
        get
        {
            if (target_camera == null)
                return SingletonBase<CameraMng>.Inst.main;
            return target_camera;
        }
        set
        {
            target_camera = value;
            if (target_camera != null)
            {
                m_fFieldOfView_Target = fieldOfView;
            }
        }
    }

    /// <summary>
    /// Reads and writes go through Target_Camera. With no camera, reads return 30 and writes are
    /// dropped.
    /// </summary>
    float fieldOfView
    {
        get
        {
            if (Target_Camera)
                return Target_Camera.fieldOfView;
            return 30;
        }
        set
        {
            if (Target_Camera)
                Target_Camera.fieldOfView = value;
        }
    }
    /// <summary>
    /// Optional debug label. When it is assigned, UpdateCamera rewrites it with a state dump on
    /// every pass.
    /// </summary>
    public UILabel m_txt_camera_info;
    #endregion
    #region Local
    /// <summary>
    /// The child transform is created before Init, so m_transform_AtPos exists before any update
    /// pass writes to it.
    /// </summary>
    void Awake()
    {
        GameObject newTransform = new GameObject("transform_AtPos");
        newTransform.transform.parent = transform;
        m_transform_AtPos = newTransform.transform;
       
        spring_camera_info.EnabledSave();
        Init();
    }
    /// <summary>
    /// Start runs after Awake and OnEnable. It forces Toggle_Rotate mode, in which a one-finger
    /// drag rotates and MoveProcess drops drag movement.
    /// </summary>
    void Start()
    {
        SingletonBase<CameraMng>.Inst.controller = this;

        if (cameraVariable == null)
        {
            // Requires an active object named "Main Camera"; a missing component on it is handled
            // by the next check.
            cameraVariable = GameObject.Find("Main Camera").GetComponent<CameraVariable>();
        }

        if (cameraVariable != null)
        {
            cameraVariable.cameraControlMode = CameraVariable.CAMERA_CONTROL_MODE.Toggle_Rotate;
        }
    }
    /// <summary>
    /// Snaps every smoothed value to its current value, so the first passes do not animate from
    /// zero.
    /// </summary>
    void Init()
    {
        fSpeed = 10;
        // Run first so m_vDir matches the angle set in the inspector.
        CalcDir();
        
        m_vAtPos_Calc = m_vAtPos;
        m_vAtPos_Target = m_vAtPos;
        m_vAngle_Origin = m_vAngle;
        m_vAngle_Target = m_vAngle;
        
        m_fZoom = m_fZoom_Target;
        // Zero is treated as unset, and the camera's current FOV is taken instead.
        if (m_fFieldOfView_Target == 0)
            m_fFieldOfView_Target = fieldOfView;
    }

    /// <summary>
    /// Registers again on every enable, including the first, which runs before Start.
    /// </summary>
    void OnEnable()
    {
        SingletonBase<CameraMng>.Inst.controller = this;
    }
    
    void OnDestroy()
    {
        // 인게임 모드를 변경하며, 이 컴포넌트는 CameraMng에서 관리하지 않기 때문에, 이런 처리를 통해 reference를 유지 시킨다.
        // 현재 배틀 모드에서만 이를 해제한다.
        if (SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.controller == this)
        {
            SingletonBase<CameraMng>.Get.controller = null;
        }
    }
	#endregion
	#region UGUI
    /// <summary>
    /// 사용자에 의해 클릭 되었을 경우 발생합니다
    /// _OnClick와 함께 존재 할 수 있지만, ★프리팹 생성 시에는 어떤 메서드가 수행 될지 확인해야 합니다★
    /// </summary>
    void OnClick()
    {
        // Tap handler: the touch is scaled by OptionMng.Screen_Weight and raycast against the
        // character layer. A hit character is passed to the Agora UI only while agora_in is set.
        if (Target_Camera == null)
            return;

        // 플레이어 캐릭터를 설정
        if (Target != null && Input.touchCount == 1)
        {
            Ray ray = Target_Camera.ScreenPointToRay(Input.GetTouch(0).position * SingletonBase<OptionMng>.Inst.Screen_Weight);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, SingletonBase<LayerMaskNumber>.Inst.physics_Character))
            {
                if (SingletonBase<GameDataMng>.Inst.agora_in)
                {
                    Character cha = SingletonBase<CharacterMng>.Inst.GetCharacter(raycastHit.collider);
                    if (cha == null)
                        return;
                    var ui = SingletonBase<UIMng>.Inst.GetUI<UIAgora>(UIMng.UIID.AGORA);
                    if (ui)
                        ui.OnClickCharacter(cha);
                }
            }
        }
    }
    #endregion
    #region Main
    /// <summary>
    /// With m_bLateUpdate, the camera pass runs once per rendered frame with Time.deltaTime. If
    /// m_bFixedUpdate is also true, FixedUpdate runs a pass as well. Tap-to-move runs here on every
    /// frame that a press is held.
    /// </summary>
    void Update()
    {
        if (m_bLateUpdate)
        {
            UpdateCombine(Time.deltaTime);

            if (m_isPressed)
                PlayerMoveProcess();
        }
        else
        {
            if (m_isPressed)
                PlayerMoveProcess();
        }
    }
    /// <summary>
    /// Default path. Using fixedDeltaTime keeps the decay and spring steps at a fixed rate,
    /// whatever the frame rate.
    /// </summary>
    void FixedUpdate()
    {
        if (!m_bFixedUpdate)
            return;

        UpdateCombine(Time.fixedDeltaTime);
    }
    void UpdateCombine(float deltaTime)
    {
        // The whole pass, including the final camera placement, is skipped without CameraVariable
        // or a camera.
        if (enabled == false || gameObject.activeInHierarchy == false || cameraVariable == null || Target_Camera == null)
            return;

        // Key값을 확인
        UpdateKey();

        // Single-target case only. With two targets, targets_info drives yaw and zoom instead.
        if(Target_Character != null && Target_Character_2 == null)
        {
            zoom_to_at_pos_offset_info.Focus(Target_Character);
            zoom_to_at_pos_offset_local_info.Focus(Target_Character);
        }

        joystic_horizontal_r = SingletonBase<InputMng>.Inst.horizontal_r;
        joystic_vertical_r = SingletonBase<InputMng>.Inst.vertical_r;
        joystic_l_1 = SingletonBase<InputMng>.Inst.is_joystic_L_1;
        joystic_r_1 = SingletonBase<InputMng>.Inst.is_joystic_R_1;

        // Any right-stick deflection counts as input, and so keeps the Process methods running.
        bool joystic_r = joystic_vertical_r != 0 || joystic_horizontal_r != 0;
        
        // Trans 시간 갱신
        m_AtPos_Offset_Local_Trans.TimeUpdate();
        // All transitions advance before their IsValid and Value are read later in this pass.
        m_AtPos_Offset_Trans.TimeUpdate();
        m_Angle_Trans.TimeUpdate();
        m_Zoom_Trans.TimeUpdate();
        m_FieldOfView_Trans.TimeUpdate();

        bool joystic_button_pressed = joystic_l_1 || joystic_r_1;
        // Outside this block the last speeds and zoom target stay as they were, and the Update
        // methods below let the speeds decay.
        if (m_isPressed || joystic_r || joystic_button_pressed)
        {
            // MoveProcess reads cameraVariable.fZoomOffset as set by the previous pass's
            // ZoomUpdate.
            MoveProcess();
            RotateProcess();
            ZoomProcess();
        }

        // Move Update
        MoveUpdate(deltaTime);

        // Rotate Update
        RotateUpdate(deltaTime);

        // Zoom Update
        ZoomUpdate(deltaTime);

        // FieldOfView Update
        FieldOfViewUpdate(deltaTime);

        // Runs last because it needs m_vDir from RotateUpdate and m_fZoom from ZoomUpdate.
        // m_vAtPos_Offset, which it writes here, is read by the next pass's MoveUpdate.
        UpdateCamera();
    }
    
    /// <summary>
    /// Key값을 확인
    /// </summary>
    void UpdateKey()
    {
        // Touch Off
        if (m_isPressed && Input.touchCount == 0)
            m_isPressed = false;

        // With no press held, clears each state whose gesture no longer fits the finger count:
        // move needs one finger, rotate needs one in Toggle_Rotate or two in Rotate_Zoom, and zoom
        // needs two. For example, lifting one of two fingers leaves a count of 1, which clears
        // zoom.
        if (!m_isPressed)
        {
            if (Input.touchCount != 1)
            {
                cameraVariable.m_Move_State = CameraVariable.CAMERA_MOVE_STATE.NONE;
            }
            if (cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Toggle_Rotate && 
                (Input.touchCount != 1))
            {
                cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.NONE;
            }
            
            else if (cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Rotate_Zoom &&
                (Input.touchCount != 2))
            {
                cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.NONE;
            }

            if (Input.touchCount != 2)
            {
                cameraVariable.m_Zoom_State = CameraVariable.CAMERA_ZOOM_STATE.NONE;
            }
        }
    }

    /// <summary>
    /// 무언가 터치를 시작하면 OnPress(true)가 터치를 끝내면 OnPress(false)가 들어옴
    /// </summary>
    /// <param name="isPressed">터치 시작되면 true 터치 끝나면 false</param>
    void OnPress(bool isPressed)
    {
        // The multi-touch adjustment below keeps the Process methods running for the remaining
        // fingers until UpdateKey sees zero touches.
        m_isPressed = isPressed;

        // 지우지말아주세요.
        // 카메라 조작 부터 시작하는 멀티터치시 첫 터치가 users_count에 등록되지 않는 경우가 발생함
        if (!m_isPressed && Input.touchCount > 1)
        {
            m_isPressed = true;
        }

        // KeyUpdate()
        UpdateKey();
    }

    /// <summary>
    /// Sets the press flag directly, without the multi-touch adjustment or the UpdateKey pass that
    /// OnPress does.
    /// </summary>
    public void OnPressImmediate(bool isPressed)
    {
        m_isPressed = isPressed;
    }

    /// <summary> 플레이어 이동처리 </summary>
    void PlayerMoveProcess()
    {
        if (Target_Camera == null)
            return;
        
        // Control 가능 여부
        if (!SingletonBase<PlayerControllerMng>.Inst.is_ui_input_possible)
            return;

        // Only single touches count. Because this runs every frame while pressed, a held finger
        // reissues the target or move command on each frame.
        if (Target != null && Input.touchCount == 1)
        {
            Ray ray = Target_Camera.ScreenPointToRay(Input.GetTouch(0).position * SingletonBase<OptionMng>.Inst.Screen_Weight);

            bool isEnemyTouch = false;
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, SingletonBase<LayerMaskNumber>.Inst.physics_Character))
            {
                // An Enemy-tagged hit becomes the current player's target and suppresses the floor
                // move below.
                if (raycastHit.transform.CompareTag("Enemy"))
                {
                    // 몬스터를 터치하면 타겟으로 잡습니다.
                    if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
                    {
                        var tt = SingletonBase<CharacterMng>.Inst.GetCharacter(raycastHit.collider);
                        SingletonBase<PlayerControllerMng>.Get.cur.TargetChange(tt);
                        isEnemyTouch = true;
                    }
                }
            }

            // 몬스터 터치한거 아니면
            if ((SingletonBase<OptionMng>.Inst.Floor_Click_Move > 0) && !isEnemyTouch)
            {
                if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor))
                {
                    if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
                    {
                        SingletonBase<PlayerControllerMng>.Get.cur.MoveToTarget_With_FX(raycastHit.point);
                    }
                }
            }
        }
    }

    void MoveProcess()
    {
        // Sets m_vMoveSpeed from touch deltas and updates the move state. It is called only while
        // a press or controller input is active.
        if (!m_bMoveProcess)
            return;

        // 터치 이동 중지
        if (cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Toggle_Rotate)
        {
            cameraVariable.m_Move_State = CameraVariable.CAMERA_MOVE_STATE.NONE;
            return;
        }

        // Speed = pixel delta × fSpeed × screen offset × zoom offset. For example, 4 px × 10 × 1 ×
        // 0.5 gives 20 units/s. Screen y maps to world forward (z).
        if (Input.touchCount == 1)
        {
            Touch touch_move = Input.GetTouch(0);
            if (touch_move.phase == TouchPhase.Moved)
            {
                m_vMoveSpeed.x = Input.GetTouch(0).deltaPosition.x * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.x;
                m_vMoveSpeed.z = Input.GetTouch(0).deltaPosition.y * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.y;

                m_vMoveSpeed.x *= cameraVariable.fZoomOffset;
                m_vMoveSpeed.z *= cameraVariable.fZoomOffset;

                cameraVariable.m_Move_State = CameraVariable.CAMERA_MOVE_STATE.MOVE;
            }
        }

        else if (Input.touchCount == 2 &&
             cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Rotate_Zoom &&
             cameraVariable.m_Rotate_State == CameraVariable.CAMERA_ROTATE_STATE.HORIZONTAL &&
             UIDebug.cameraZoomFixed)
        {
            Touch touch_move_0 = Input.GetTouch(0);
            Touch touch_move_1 = Input.GetTouch(1);

            if (touch_move_0.phase == TouchPhase.Moved || touch_move_1.phase == TouchPhase.Moved)
            {
                m_vMoveSpeed.x = (Input.GetTouch(0).deltaPosition.x + Input.GetTouch(1).deltaPosition.x) * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.x;
                m_vMoveSpeed.z = (Input.GetTouch(0).deltaPosition.y + Input.GetTouch(1).deltaPosition.y) * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.y;

                m_vMoveSpeed.x *= cameraVariable.fZoomOffset;
                m_vMoveSpeed.z *= cameraVariable.fZoomOffset;

                cameraVariable.m_Move_State = CameraVariable.CAMERA_MOVE_STATE.MOVE;
            }
        }
        else
        {
            // No matching gesture: the state is set to NONE so MoveUpdate starts decaying the
            // speed.
            cameraVariable.m_Move_State = CameraVariable.CAMERA_MOVE_STATE.NONE;
        }
    }
    
    /// <summary> 이동 갱신 </summary>
    void MoveUpdate(float deltaTime)
    {
        // Free camera: drag speed moves the goal. When a Target exists, the goal follows it
        // instead and drag speed is ignored.
        if (Target == null)
        {
            if (Target_Camera == null)
                return;

            // Move
            if (cameraVariable.m_Move_State == CameraVariable.CAMERA_MOVE_STATE.NONE)
            {
                // Exponential decay: v -= v·5·dt. At dt 0.02 each pass keeps 90 percent, and once
                // the magnitude is 0.01 or less it snaps to 0.
                if (Mathf.Abs(m_vMoveSpeed.x) > 0.01f) m_vMoveSpeed.x = m_vMoveSpeed.x - m_vMoveSpeed.x * 5f * deltaTime;
                else m_vMoveSpeed.x = 0;

                if (Mathf.Abs(m_vMoveSpeed.z) > 0.01f) m_vMoveSpeed.z = m_vMoveSpeed.z - m_vMoveSpeed.z * 5f * deltaTime;
                else m_vMoveSpeed.z = 0;
            }

            if (m_vMoveSpeed.x != 0 || m_vMoveSpeed.z != 0)
            {
                // Only the camera's yaw is used, so movement stays on the horizontal plane. Yaw 0
                // gives forward (0,0,1) and right (1,0,0); yaw 90 gives forward (1,0,0) and right
                // (0,0,-1).
                m_vForward.x = Mathf.Sin(Target_Camera.transform.eulerAngles.y * Mathf.Deg2Rad);
                m_vForward.z = Mathf.Cos(Target_Camera.transform.eulerAngles.y * Mathf.Deg2Rad);
                m_vRight.x = Mathf.Sin((Target_Camera.transform.eulerAngles.y + 90) * Mathf.Deg2Rad);
                m_vRight.z = Mathf.Cos((Target_Camera.transform.eulerAngles.y + 90) * Mathf.Deg2Rad);

                Vector3 vMove = Vector3.zero;
                vMove.x = (m_vForward.x * m_vMoveSpeed.z + m_vRight.x * m_vMoveSpeed.x) * deltaTime;
                vMove.z = (m_vForward.z * m_vMoveSpeed.z + m_vRight.z * m_vMoveSpeed.x) * deltaTime;

                // Only x and z change, so the goal keeps its height.
                m_vAtPos_Target += vMove;
            }
        }
        else
        {
            if(Target_2)
            {
                // Two targets: the goal is their midpoint.
                m_vAtPos_Target = Vector3.Lerp(Target.transform.position, Target_2.transform.position, 0.5f);
            }
            else
            {
                m_vAtPos_Target = Target.transform.position;
            }
        }

        // The spring is used when enabled, unless an offset transition is running without
        // enabled_move_trans. The gap is calc minus (goal + offset), and the helper's returned
        // step is added to calc.
        if (spring_camera_info.enabled && (spring_camera_info.enabled_move_trans || !m_AtPos_Offset_Trans.IsValid))
        {
            Vector3 vAtPos_Distance = m_vAtPos_Calc - (m_vAtPos_Target + m_vAtPos_Offset);
            m_vAtPos_Calc += spring_camera_info.ClacMoveVelocity(vAtPos_Distance, deltaTime);
        }
        else
        {
            // Disable 처리는 카메라 거리 및 기존 정보 기준 ( At Pos Calc 에 반영 )
            // : Spring 카메라를 비활성화하면, 오프셋 등을 조절하더라도 Spring에 의해서 At Pos Calc(실제 카메라 At Pos)가 변화하지 않는 문제가 있기 때문에, 
            //   실제 움직인 주체가 되는 disable_at_pos_target, disable_at_pos_calc를 비교하여 이동하며, 이에 대한 At Pos Calc를 갱신합니다.

            Vector3 disableAtPosDistance = spring_camera_info.disable_at_pos_calc - spring_camera_info.disable_at_pos_target;
            // The gap is measured before the spring-disabled pair is stepped. Calc becomes goal +
            // offset + that gap, so the camera reaches the goal as the pair's gap closes.
            spring_camera_info.disable_at_pos_calc += spring_camera_info.ClacMoveVelocity(disableAtPosDistance, deltaTime);
            
            m_vAtPos_Calc = m_vAtPos_Target + m_vAtPos_Offset + disableAtPosDistance;
        }

        // 쉐이크 카메라 체크
        m_vAtPos = m_vAtPos_Calc + m_vShake;
    }

    /// <summary> 회전 처리 </summary>
    void RotateProcess()
    {
        // Sets m_vRotateSpeed and the rotate state. It does nothing while rotation is disabled or
        // sector view is active.
        if (!m_bRotateProcess)
            return;

        // 섹터 카메라 뷰 회전 메모
        if (cameraVariable.m_bSectorView)
            return;

        // Rotate
        if ((cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Toggle_Rotate) && 
            (Input.touchCount == 1))
        {
            // One-finger rotate: vertical drag pitches (negated) and horizontal drag yaws. A delta
            // of (3, -2) px with fSpeed 10 and an offset of 1 gives pitch 20 and yaw 30 deg/s.
            Touch touch_rotate = Input.GetTouch(0);
            if (touch_rotate.phase == TouchPhase.Moved)
            {
                m_vRotateSpeed.x = Input.GetTouch(0).deltaPosition.y * -fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.x;
                m_vRotateSpeed.y = Input.GetTouch(0).deltaPosition.x * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.y;

                cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.BOTH;
         
            }
        }
        else if (cameraVariable.cameraControlMode == CameraVariable.CAMERA_CONTROL_MODE.Rotate_Zoom && Input.touchCount == 2)
        {
            Touch touch_rotate_0 = Input.GetTouch(0);
            Touch touch_rotate_1 = Input.GetTouch(1);

            // A finger just went down: record both anchors and clear the classification, so the
            // next movement is classified fresh.
            if (touch_rotate_0.phase == TouchPhase.Began || touch_rotate_1.phase == TouchPhase.Began)
            {
                cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.NONE;
                m_vStartTouch_0 = Input.GetTouch(0).position;
                m_vStartTouch_1 = Input.GetTouch(1).position;
            }
            else if (touch_rotate_0.phase == TouchPhase.Moved || touch_rotate_1.phase == TouchPhase.Moved)
            {
                // 회전타입 분류
                if (cameraVariable.m_Rotate_State == CameraVariable.CAMERA_ROTATE_STATE.NONE)
                {
                    // The gesture is classified once the two fingers together have moved more than
                    // 10 px. If their summed vertical change is 5 px or more either way, it is
                    // VERTICAL; otherwise it is HORIZONTAL. For example, both fingers moving up 6
                    // px gives 12 > 10 and a sum of -12, so VERTICAL.
                    float v0 = Vector2.Distance(m_vStartTouch_0, Input.GetTouch(0).position);
                    float v1 = Vector2.Distance(m_vStartTouch_1, Input.GetTouch(1).position);

                    if (Mathf.Abs(v0) + Mathf.Abs(v1) > 10)
                    {
                        v0 = m_vStartTouch_0.y - Input.GetTouch(0).position.y;
                        v1 = m_vStartTouch_1.y - Input.GetTouch(1).position.y;

                        if (v0 + v1 >= 5 || v0 + v1 <= -5)
                            cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.VERTICAL;
                        else
                            cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.HORIZONTAL;

                        // Re-anchor so the horizontal twist below measures from the moment of
                        // classification.
                        m_vStartTouch_0 = Input.GetTouch(0).position;
                        m_vStartTouch_1 = Input.GetTouch(1).position;
                    }
                }

                // 회전
                else if (cameraVariable.m_Rotate_State == CameraVariable.CAMERA_ROTATE_STATE.VERTICAL)
                {
                    // Vertical: the average vertical delta of the two fingers drives pitch. Unlike
                    // the one-finger case it is not negated.
                    m_vRotateSpeed.x = ((Input.GetTouch(0).deltaPosition.y) + (Input.GetTouch(1).deltaPosition.y)) * 0.5f * fSpeed * SingletonBase<UIMng>.Inst.ScreenOffset.x;
                }
                else
                {
                    // Horizontal twist: each finger's angle is measured around the other finger's
                    // previous position and compared with its previous angle. The corrected
                    // differences are summed and scaled by 5 × fSpeed into yaw.
                    Vector2 now_touch_0 = Input.GetTouch(0).position;
                    Vector2 now_touch_1 = Input.GetTouch(1).position;

                    float now_v0 = MathUtil.GetAngle(Vector2.up, now_touch_0 - m_vStartTouch_1);
                    float old_v0 = MathUtil.GetAngle(Vector2.up, m_vStartTouch_0 - m_vStartTouch_1);
                    float angle_0 = MathUtil.GetAngleCorrection(now_v0 - old_v0);

                    float now_v1 = MathUtil.GetAngle(Vector2.up, now_touch_1 - m_vStartTouch_0);
                    float old_v1 = MathUtil.GetAngle(Vector2.up, m_vStartTouch_1 - m_vStartTouch_0);
                    float angle_1 = MathUtil.GetAngleCorrection(now_v1 - old_v1);
                    
                    m_vRotateSpeed.y = (angle_0 + angle_1) * 5f * fSpeed;

                    // Anchors move every frame, so each frame measures only the new twist
                    // increment.
                    m_vStartTouch_0 = now_touch_0;
                    m_vStartTouch_1 = now_touch_1;
                }
            }
        }

        // Joystick Rotate
        else if (joystic_vertical_r != 0 || joystic_horizontal_r != 0)
        {
            // Stick rotation uses the right stick only when no qualifying touch gesture is active.
            m_vRotateSpeed.x = joystic_vertical_r * m_fJoystic_Rotate_Speed * 0.5f;
            m_vRotateSpeed.y = -joystic_horizontal_r * m_fJoystic_Rotate_Speed;

            cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.BOTH;
        }

        else
        {
            // No input: the state is set to NONE so RotateUpdate decays the speed and hands
            // control to the target angle.
            cameraVariable.m_Rotate_State = CameraVariable.CAMERA_ROTATE_STATE.NONE;
        }
    }

    void RotateUpdate(float deltaTime)
    {
        // While the speed is non-zero it drives the angle directly. Otherwise m_vAngle is moved
        // toward the target angle.
        if (Target_Camera == null)
            return;

        // Rotate
        if (cameraVariable.m_Rotate_State == CameraVariable.CAMERA_ROTATE_STATE.NONE)
        {
            // Same decay as movement: multiply by (1 − 5·dt) and snap to 0 once the magnitude is
            // 0.01 or less.
            if (Mathf.Abs(m_vRotateSpeed.x) > 0.01f) m_vRotateSpeed.x = m_vRotateSpeed.x - m_vRotateSpeed.x * 5f * deltaTime;
            else m_vRotateSpeed.x = 0;

            if (Mathf.Abs(m_vRotateSpeed.y) > 0.01f) m_vRotateSpeed.y = m_vRotateSpeed.y - m_vRotateSpeed.y * 5f * deltaTime;
            else m_vRotateSpeed.y = 0;
        }

        // 회전 중인 경우 ( 현재 각도 + 회전 속도 )
        if (m_vRotateSpeed.x != 0 || m_vRotateSpeed.y != 0)
        {
            Vector3 vRotateSpeed = m_vRotateSpeed;
            vRotateSpeed.x = m_vRotateSpeed.x * deltaTime;
            vRotateSpeed.y = m_vRotateSpeed.y * deltaTime;

            // Starts from the camera's actual rotation. Unity reports pitch in 0–360, so it is
            // mapped to ±180 before clamping; for example 350 becomes -10. It is clamped both
            // before and after the speed is added.
            Vector3 vAngle = Target_Camera.transform.rotation.eulerAngles;
            vAngle.x = (vAngle.x > 180.0f) ? vAngle.x - 360.0f : vAngle.x;
            vAngle.x = Mathf.Clamp(vAngle.x, -30, 85f);

            vAngle += vRotateSpeed;
            vAngle.x = (vAngle.x > 180.0f) ? vAngle.x - 360.0f : vAngle.x;
            vAngle.x = Mathf.Clamp(vAngle.x, -30, 85f);

            vAngle.z = 0;

            // Angle 에 Near 처리 ( 부드러운 처리 )
            vAngle.x = MathUtil.GetNearAngle(m_vAngle.x, vAngle.x);
            // Each axis goes through MathUtil.GetNearAngle against the current m_vAngle before
            // both current and target receive it.
            vAngle.y = MathUtil.GetNearAngle(m_vAngle.y, vAngle.y);
            vAngle.z = MathUtil.GetNearAngle(m_vAngle.z, vAngle.z);

            m_vAngle = vAngle;

            // Setting the target equal to the current angle means the spring has no gap to pull
            // back once dragging stops.
            m_vAngle_Target = vAngle;
        }
        // 회전 중인 상태가 아닌 경우
        else
        {
            // Target가 존재 하는 경우 ( 상대 좌표를 이용 각도 변경 )
            if (Target && Target_2 && targets_info.enabled)
            {
                // Two-target framing supplies the yaw goal and takes priority over an angle
                // transition.
                m_vAngle_Target.y = targets_info.UpdateAngleY((Target_2.transform.position - Target.transform.position), m_vAngle.y, m_vAngle_Target.y);
            }
            else if(m_Angle_Trans.IsValid)
            {
                m_vAngle_Target = m_Angle_Trans.Value;
            }

            // The spring is used unless an angle transition is running without
            // enabled_angle_trans; in that case the target is copied directly.
            if (spring_camera_info.enabled && (spring_camera_info.enabled_angle_trans || !m_Angle_Trans.IsValid))
            {
                Vector3 vAngle_Distance = m_vAngle - m_vAngle_Target;
                m_vAngle += spring_camera_info.CalcAngleVelocity(vAngle_Distance, deltaTime);
            }
            else
            {
                m_vAngle = m_vAngle_Target;
            }
        }

        // Direction
        CalcDir();
    }

    void ZoomProcess()
    {
        // Adjusts m_fZoom_Target from pinch or shoulder buttons and sets the zoom state.
        if (!m_bZoomProcess)
            return;

        // zoom
        if (Input.touchCount == 2)
        {
            Touch touch_zoom_0 = Input.GetTouch(0);
            Touch touch_zoom_1 = Input.GetTouch(1);

            // A new finger seeds both distances equally, so the first Moved frame changes nothing.
            if (touch_zoom_0.phase == TouchPhase.Began || touch_zoom_1.phase == TouchPhase.Began)
            {
                m_CurrTouchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                m_PrevTouchDistance = m_CurrTouchDistance;
            }
            else if (touch_zoom_0.phase == TouchPhase.Moved || touch_zoom_1.phase == TouchPhase.Moved)
            {
                // 전투 중 카메라 줌 조작 제거
                if (SingletonBase<GameDataMng>.Inst.game_in && UIDebug.cameraZoomFixed)
                    return;

                // The first Moved frame after NONE only enters ZOOM and reseeds the distances;
                // real zooming starts on the next frame.
                if (cameraVariable.m_Zoom_State == CameraVariable.CAMERA_ZOOM_STATE.NONE)
                {
                    cameraVariable.m_Zoom_State = CameraVariable.CAMERA_ZOOM_STATE.ZOOM;
                    m_CurrTouchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    m_PrevTouchDistance = m_CurrTouchDistance;
                }
                else
                {
                    m_CurrTouchDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    // Spreading the fingers lowers the target, bringing the camera closer. For
                    // example, 200 → 240 px gives -40 × 0.05 = -2 units, times ScreenOffset.x.
                    m_fZoom_Target += ((m_PrevTouchDistance - m_CurrTouchDistance) * 0.05f) * SingletonBase<UIMng>.Inst.ScreenOffset.x;
                    m_PrevTouchDistance = m_CurrTouchDistance;
                }
            }
        }

        // Joystick Zoom
        else if (joystic_l_1 || joystic_r_1)
        {
            // L1 zooms out and R1 zooms in by 0.5 per pass, so the rate follows the update
            // frequency. Both held gives no change but still sets ZOOM.
            if (joystic_l_1 && !joystic_r_1)
            {
                m_fZoom_Target += 0.5f * SingletonBase<UIMng>.Inst.ScreenOffset.x;
            }
            else if (!joystic_l_1 && joystic_r_1)
            {
                m_fZoom_Target -= 0.5f * SingletonBase<UIMng>.Inst.ScreenOffset.x;
            }

            cameraVariable.m_Zoom_State = CameraVariable.CAMERA_ZOOM_STATE.ZOOM;
        }
        else
        {
            cameraVariable.m_Zoom_State = CameraVariable.CAMERA_ZOOM_STATE.NONE;
        }
    }

    void ZoomUpdate(float deltaTime)
    {
        // Clamps the target to the minimum and the current maximum, then moves m_fZoom toward it.
        // It finally sets fZoomOffset = sqrt(zoom/max); for example 15/60 gives 0.5, which halves
        // drag speed in MoveProcess.
        float fMaxZoom = m_fMaxZoom;
        // In sector view the maximum comes from the sector distance table at nSectorIndex.
        if (cameraVariable.m_bSectorView)
        {
            fMaxZoom = m_fSectorMaxZoom;
            fMaxZoom = cameraVariable.m_SectorCameraDistance[cameraVariable.nSectorIndex];
        }

        // 전체 옵션에서 줌 증감치 추가
        fMaxZoom += UIDebug.cameraZoomOffset;

        if (targets_info.enabled && Target && Target_2)
        {
            // Two-target framing derives the zoom goal from the targets' distance. It overrides
            // both the pinch input and a running zoom transition.
            m_fZoom_Target = targets_info.UpdateZoom(Vector3.Distance(Target.transform.position, Target_2.transform.position));
        }
        else
        {
            if (m_Zoom_Trans.IsValid)
                m_fZoom_Target = m_Zoom_Trans.Value;
        }
        
        // For example, with min 1, max 60 and no debug offset, a target of 75 becomes 60.
        m_fZoom_Target = Mathf.Clamp(m_fZoom_Target, m_fMinZoom, fMaxZoom);
        
        // Spring Zoom 계산
        if (spring_camera_info.enabled && (spring_camera_info.enabled_zoom_trans || !m_Zoom_Trans.IsValid))
        {
            // The spring is used unless a zoom transition is running without enabled_zoom_trans.
            float zoomDistance = m_fZoom - m_fZoom_Target;
            m_fZoom += spring_camera_info.CalcZoomVelocity(zoomDistance, deltaTime);
        }
        else
        {
            m_fZoom = m_fZoom_Target;
        }

        // Zoom에 따라진 오프셋
        cameraVariable.fZoomOffset = Mathf.Sqrt(m_fZoom / fMaxZoom);
    }

    void FieldOfViewUpdate(float deltaTime)
    {
        // A running transition feeds the target. Without the spring, the camera FOV is written
        // straight away.
        if (m_FieldOfView_Trans.IsValid)
        {
            m_fFieldOfView_Target = m_FieldOfView_Trans.Value;
            if (!spring_camera_info.enabled)
                fieldOfView = m_fFieldOfView_Target;
        }

        // Spring Field of View 계산
        if (spring_camera_info.enabled && fieldOfView != m_fFieldOfView_Target)
        {
            // The zoom velocity function is reused to spring the FOV while it differs from the
            // target.
            float fieldOfViewDistance = fieldOfView - m_fFieldOfView_Target;
            fieldOfView += spring_camera_info.CalcZoomVelocity(fieldOfViewDistance, deltaTime);
        }
    }

    void UpdateCamera()
    {
        // Builds the final pose. It shortens the distance on floor hits, picks the offsets,
        // rotates the local offset, then writes the position and rotation to the camera.
        if (Target_Camera == null)
            return;

        // Zoom 거리로 구하기
        float zoom = m_fZoom;

        // Ray 처리하여 Zoom 조절
        if (m_bRotateProcess)
        {
            RaycastHit raycastHit;
            // Casts from the look-at point back toward the eye, up to m_fZoom, on the floor layer.
            // A hit at 12 with zoom 20 places the eye at 12. m_fZoom itself is unchanged, so the
            // full distance returns once the ray is clear.
            if (Physics.Raycast(m_vAtPos, -m_vDir, out raycastHit, m_fZoom, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Floor))
            {
                float zoom2 = Vector3.Distance(m_vAtPos, raycastHit.point);

                zoom = Mathf.Min(zoom, zoom2);
            }
        }

        // For the world offset, zoom-based info beats a running transition. For the local offset
        // below, the transition is checked second and so wins. Both use the shortened zoom.
        if(zoom_to_at_pos_offset_info.enabled)
        {
            m_vAtPos_Offset = zoom_to_at_pos_offset_info.Update(zoom);
        }
        else if (m_AtPos_Offset_Trans.IsValid)
        {
            // Trans 반영
            m_vAtPos_Offset = m_AtPos_Offset_Trans.Value;
        }

        // 로컬 계산

        if (zoom_to_at_pos_offset_local_info.enabled)
        {
            m_vAtPos_Offset_Local = zoom_to_at_pos_offset_local_info.Update(zoom);
        }

        if (m_AtPos_Offset_Local_Trans.IsValid)
        {
            // Trans 반영
            m_vAtPos_Offset_Local = m_AtPos_Offset_Local_Trans.Value;
        }

        // The local offset is rotated by pitch, then yaw, so it follows the camera's orientation.
        Vector3 offsetLocalRot = m_vAtPos_Offset_Local;
        MathUtil.RotateX(ref offsetLocalRot, m_vAngle.x * Mathf.Deg2Rad);
        MathUtil.RotateY(ref offsetLocalRot, m_vAngle.y * Mathf.Deg2Rad);

        // transform_AtPos의 position 갱신
        m_transform_AtPos.position = m_vAtPos + offsetLocalRot;

        // 최종위치
        m_vEyePos = m_vAtPos + offsetLocalRot - (m_vDir * zoom);

        // Chace Camera
        Target_Camera.transform.position = m_vEyePos;
        // Roll is whatever m_vAngle.z holds. RotateUpdate keeps it at 0 while dragging.
        Target_Camera.transform.rotation = Quaternion.Euler(m_vAngle);

        // 카메라 연출
        if (m_txt_camera_info != null)
        {
			string camera_info = "vEyePos : " + m_vEyePos.ToString() + "\n";
			camera_info += "vAtPos : " + m_vAtPos.ToString() + "\n";
			camera_info += "vDir : " + m_vDir.ToString() + "\n";
			camera_info += "vAngle : " + m_vAngle.ToString() + "\n";

			camera_info += "fZoom_Target : " + m_fZoom_Target.ToString() + "\n";

			camera_info += "PrevTouchDistance : " + m_PrevTouchDistance.ToString() + "\n";
			camera_info += "CurrTouchDistance : " + m_CurrTouchDistance.ToString() + "\n";

			camera_info += "Rotate_State : " + cameraVariable.m_Rotate_State.ToString() + "\n";
			camera_info += "Zoom_State : " + cameraVariable.m_Zoom_State.ToString() + "\n";

			camera_info += "isPressed" + m_isPressed + "\n";

			camera_info += "Screen Size : " + Screen.width.ToString() + ", " + Screen.height.ToString() + "\n";

            m_txt_camera_info.text = camera_info;
		}
    }

    /// <summary> 섹터 카메라 뷰 </summary>
    public void SetSectorView(int nSector)
    {
        // Loads the look-at point, angle and zoom target from the sector tables at nSectorIndex
        // and places the camera immediately. m_fZoom is not set, so the distance itself keeps
        // moving toward the new target in later passes.
        if (Target_Camera == null)
            return;

        m_vAtPos = cameraVariable.m_SectorCameraAtPos[cameraVariable.nSectorIndex];
        m_vAngle = cameraVariable.m_SectorCameraAngle[cameraVariable.nSectorIndex];
        m_fZoom_Target = cameraVariable.m_SectorCameraDistance[cameraVariable.nSectorIndex];

        CalcDir();
        UpdateCamera();

        // Clearing the flag lets RotateProcess accept rotation input again.
        cameraVariable.m_bSectorView = false;
    }
    
    #endregion
    #region Public

    /// <summary> 방향 계산 </summary>
    public void CalcDir()
    {
        // Forward (0,0,1) is rotated by pitch, then yaw, through MathUtil and normalized.
        // UpdateCamera places the eye along the negative of this vector.
        Vector3 vDir = Vector3.forward;
        MathUtil.RotateX(ref vDir, m_vAngle.x * Mathf.Deg2Rad);
        MathUtil.RotateY(ref vDir, m_vAngle.y * Mathf.Deg2Rad);

        m_vDir = vDir;
        m_vDir.Normalize();
    }


    /// <summary> Zoom 변경 초기화 </summary>
    public void ZoomChangeInit()
    {
        // Also called by ReverseCameraInfo, together with the angle and offset versions, before it
        // takes over the camera's current pose.
        m_Zoom_Trans.Init();
    }

    /// <summary> Zoom 변경 </summary>
    /// <param name="enabled_spring"> : Spring 사용 여부 </param>
    /// <param name="target"> : 변경 Zoom </param>
    /// <param name="duration"> : 변경 시간 </param>
    public void ZoomChange(float target, float duration, bool enabled_spring)
    {
        // The transition starts from the current distance, not the target. enabled_spring decides
        // whether the spring still smooths while the transition runs.
        m_Zoom_Trans.Start(m_fZoom, target, duration);
        spring_camera_info.enabled_zoom_trans = enabled_spring;
    }


    /// <summary> Angle 변경 초기화 </summary>
    public void AngleChangeInit()
    {
        m_Angle_Trans.Init();
    }

    /// <summary> Angle 변경 </summary>
    /// <param name="enabled_spring"> : Spring 사용 여부 </param>
    /// <param name="target"> : 변경 Angle </param>
    /// <param name="duration"> : 변경 시간 </param>
    public void AngleChange(Vector3 target, float duration, bool enabled_spring)
    {
        // Starts from the current angle. The flag decides whether RotateUpdate springs toward the
        // transition's value or copies it.
        m_Angle_Trans.Start(m_vAngle, target, duration);
        spring_camera_info.enabled_angle_trans = enabled_spring;
    }


    /// <summary> PosOffset 변경 초기화 </summary>
    public void PosOffsetChangeInit()
    {
        m_AtPos_Offset_Trans.Init();
    }

    /// <summary> PosOffset 변경 </summary>
    /// <param name="enabled_spring"> : Spring 사용 여부 </param>
    /// <param name="target"> : 변경 PosOffset </param>
    /// <param name="duration"> : 변경 시간 </param>
    public void PosOffsetChange(Vector3 target, float duration, bool enabled_spring)
    {
        // Starts from the current world offset. The flag decides whether MoveUpdate keeps its
        // spring step while this runs.
        m_AtPos_Offset_Trans.Start(m_vAtPos_Offset, target, duration);
        spring_camera_info.enabled_move_trans = enabled_spring;
    }


    /// <summary> PosOffset Local 변경 초기화 </summary>
    public void PosOffsetLocalChangeInit()
    {
        m_AtPos_Offset_Local_Trans.Init();
    }

    /// <summary> PosOffset Local 변경 </summary>
    /// <param name="target"> : 변경 PosOffset Local </param>
    /// <param name="duration"> : 변경 시간 </param>
    public void PosOffsetLocalChange(Vector3 target, float duration)
    {
        // No spring flag: UpdateCamera applies the local offset's value directly.
        m_AtPos_Offset_Local_Trans.Start(m_vAtPos_Offset_Local, target, duration);
    }

    /// <summary> 기본 각도로 설정 </summary>
    public void ResetAngle()
    {
        // Only the current angle changes. When not rotating, RotateUpdate then moves it back
        // toward the unchanged target.
        m_vAngle = m_vAngle_Origin;
    }

    /// <summary> 각도 추가 </summary>
    public void AddAngle(Vector3 vAngle)
    {
        // Target and current stay equal, so the change is not smoothed.
        m_vAngle += vAngle;
        m_vAngle_Target = m_vAngle;
    }

    /// <summary> 각도 설정 </summary>
    public void SetAngle(Vector3 angle)
    {
        m_vAngle = angle;
        m_vAngle_Target = angle;
    }

    /// <summary> 각도(X) 설정 </summary>
    public void SetAngleX(float angle_x)
    {
        m_vAngle.x = angle_x;
        m_vAngle_Target.x = angle_x;
    }

    /// <summary> 각도(Y) 설정 </summary>
    public void SetAngleY(float angle_y)
    {
        m_vAngle.y = angle_y;
        m_vAngle_Target.y = angle_y;
    }


    /// <summary> 각도 타겟 설정 ( Spring 카메라 및 Trans 적용 ) </summary>
    public void SetAngleTarget(Vector3 angle)
    {
        // Reached on later non-rotating passes, by spring or direct copy, unless two-target
        // framing or a running angle transition supplies the target instead.
        m_vAngle_Target = angle;
    }

    /// <summary> 각도(X) 타겟 설정 ( Spring 카메라 및 Trans 적용 ) </summary>
    public void SetAngleTargetX(float angle_x)
    {
        m_vAngle_Target.x = angle_x;
    }

    /// <summary> 각도(Y) 타겟 설정 ( Spring 카메라 및 Trans 적용 ) </summary>
    public void SetAngleTargetY(float angle_y)
    {
        m_vAngle_Target.y = angle_y;
    }



    /// <summary> 각도 오프셋 가져오기 </summary>
    public Vector3 GetAngleOffset()
    {
        // For example, origin (30,0,0) and current (40,90,0) give (10,90,0).
        return m_vAngle - m_vAngle_Origin;
    }

    /// <summary> 각도 회전 속도 설정 </summary>
    public void SetRotateSpeed(Vector3 speed)
    {
        // Works like a fling: with the rotate state NONE, RotateUpdate applies the speed and
        // decays it.
        m_vRotateSpeed = speed;
    }

    /// <summary> Zoom 설정 </summary>
    public void SetZoom(float zoom)
    {
        // Setting both values means no spring animation toward the new distance.
        m_fZoom = zoom;
        m_fZoom_Target = zoom;
    }

    /// <summary> Zoom 타겟 설정 </summary>
    public void SetZoomTarget(float zoom_target)
    {
        m_fZoom_Target = zoom_target;
    }


    /// <summary> AtPos Offset 초기화 </summary>
    public void ResetAtPosOffset()
    {
        // Assigns the zero vector. UpdateCamera overwrites it on the next pass while zoom-based
        // info is enabled or a transition is running.
        m_vAtPos_Offset = Vector2.zero;
    }

    /// <summary> AtPos Offset 추가 </summary>
    public void AddAtPosOffset(Vector3 AtPosOffset)
    {
        m_vAtPos_Offset += AtPosOffset;
    }

    /// <summary> AtPos Offset 설정 </summary>
    public void SetAtPosOffset(Vector3 AtPosOffset)
    {
        m_vAtPos_Offset = AtPosOffset;
    }

    /// <summary> Field Of View 변경 </summary>
    public void FieldOfViewChange(float target, float duration)
    {
        // The transition starts from the camera's current FOV. FieldOfViewUpdate then feeds it
        // into the target.
        m_FieldOfView_Trans.Start(fieldOfView, target, duration);
    }

    /// <summary> Field Of View 설정 젯값 및 Target Value 설정 </summary>
    public void SetFieldOfView(float fieldOfView_Target, bool Immediate)
    {
        // When not immediate, only the target changes, and the spring or a transition has to carry
        // the camera there.
        if (Immediate)
            fieldOfView = fieldOfView_Target;

		m_fFieldOfView_Target = fieldOfView_Target;
	}
    
    /// <summary> 타겟 캐릭터 정보 설정 </summary>
    public void SetTargetCharacter()
    {
        // This is the only place the cached Character references are set, so it must be called
        // after changing Target or Target_2.
        if (Target != null)
            Target_Character = Target.GetComponent<Character>();
        else
            Target_Character = null;
        if (Target_2 != null)
            Target_Character_2 = Target_2.GetComponent<Character>();
        else
            Target_Character_2 = null;
    }

    /// <summary> 스프링 카메라 적용 해제 </summary>
    public void SetSpringCameraEnable(bool enabled, bool immediate = false)
    {
        // When SetEnable reports a change, a zero-delta pass runs so the camera is placed again at
        // once.
        if (spring_camera_info.SetEnable(enabled, immediate, m_vAtPos_Target, m_vAtPos_Target))
            UpdateCombine(0f);
    }

    /// <summary> 스프링 카메라 원래 설정으로 복원 </summary>
    public void SetSpringCameraRevert()
    {
        // Restores the enabled state saved in spring_camera_info, without the immediate flag.
        SetSpringCameraEnable(spring_camera_info.enabled_original);
    }

    /// <summary> Zoom 만 일치 </summary>
    public void ReverseCameraInfo(float zoom)
    {
        // Adopts the camera's current pose. It clears transitions, aims the target angle at the
        // origin, takes the current angles and the given distance, and back-computes the look-at
        // point as eye + dir × zoom, so the next placement starts near the same eye position.
        if (Target_Camera == null)
            return;

        // 기본 트랜스폼 리셋
        ZoomChangeInit();
        AngleChangeInit();
        PosOffsetChangeInit();

        m_vAngle_Target = m_vAngle_Origin;

        Vector3 eyePos = Target_Camera.transform.position;
        Vector3 angle = Target_Camera.transform.rotation.eulerAngles;
        // MathUtil.GetNearAngle is applied against the target angle, so the spring moves from the
        // current pose toward the origin.
        angle.x = MathUtil.GetNearAngle(m_vAngle_Target.x, angle.x);
        angle.y = MathUtil.GetNearAngle(m_vAngle_Target.y, angle.y);
        angle.z = 0;

        m_fZoom = zoom;
        m_vAngle = angle;

        CalcDir();

        m_vAtPos_Calc = eyePos + (m_vDir * zoom);
    }

	public void CopyCameraInfo(CameraControl targetCamera)
	{
        // Copies only distance, direction and smoothed look-at point. The other controller's next
        // RotateUpdate recomputes m_vDir from its own m_vAngle.
        targetCamera.m_fZoom = m_fZoom;
		targetCamera.m_vDir = m_vDir;
		targetCamera.m_vAtPos_Calc = m_vAtPos_Calc;
	}
    #endregion
}

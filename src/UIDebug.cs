/*
 * A debug panel for the running game that toggles what is shown, moves the camera, changes
 * frame-rate limits, audio, HP and skill cooldowns, shows device info, and tunes color-grading and
 * bloom values through sliders. The camera, zoom, BGM and fixed-frame settings are copied into a
 * DebugInfo object by OnSave and reapplied by OnLoad; Awake loads it and OnResetCamera reads its
 * zoom flag. Most toggles flip a field, apply it to scene objects or managers, then rewrite their
 * button's label through SetButtonLabelOnOff. Static fields and properties let other classes read
 * these settings without a reference to the panel.
 */
using UnityEngine;

public class UIDebug : UIBase {
	/// <summary>
	/// True while zoom is fixed. FixedCameraZoom reads the old value before overwriting it, so it
	/// knows whether the far clip plane was widened earlier.
	/// </summary>
	static private bool m_bCameraZoomFixed = true;
	/// <summary>
	/// Set by FixedCameraZoom: 0 when zoom is fixed, 10 when it is free. Other code reads it
	/// through cameraZoomOffset.
	/// </summary>
	static private float m_fCameraZoomMaxOffset;
	static private bool m_bFXShow = true;
	static private bool m_bCoinShow = true;
	static private bool m_bTargetFX = false;
    static private bool m_bUIShow = true;

    /// <summary>
    /// The last value applied by BGMOnOff. It is not updated when SoundMng is missing, so
    /// OnBGMVisible then flips the same stale value again.
    /// </summary>
    private bool m_BGMOnOff;
	/// <summary>
	/// The last value applied by FixedFrame. OnFixedFrame toggles it, and OnSave copies it into
	/// debugInfo.
	/// </summary>
	private bool m_bFixedFrame;

    #region GET SET
    static public bool cameraZoomFixed { get { return m_bCameraZoomFixed; } }
    static public float cameraZoomOffset { get { return m_fCameraZoomMaxOffset; } }
    static public bool FXShow { get { return m_bFXShow; } }
    static public bool CoinShow { get { return m_bCoinShow; } }

    static public bool TargetFX
    {
        get
        {
            return m_bTargetFX;
        }

        set
        {
            m_bTargetFX = value;
        }
    }
    static public bool UIShow
    {
        get
        {
            return m_bUIShow;
        }

        set
        {
            m_bUIShow = value;
        }
    }

    /// <summary>
    /// Cycled by OnClickAutoPlayTest. The setter is private, so other classes can only read the
    /// current mode.
    /// </summary>
    static public AUTO_PLAY_TEST auto_play_test { get; private set; }
    static public bool is_auto_play_test
    {
        get
        {
            // True for CUR_STAGE and NEXT_STAGE.
            return AUTO_PLAY_TEST.NONE != auto_play_test;
        }
    }
    #endregion GET SET

    /// <summary>
    /// OnClickAutoPlayTest steps through these by adding 1 to the value, so the members must stay
    /// consecutive and NEXT_STAGE must stay last.
    /// </summary>
    public enum AUTO_PLAY_TEST
    {
        NONE,
        CUR_STAGE,
        NEXT_STAGE,
    }

    public TweenColor tween_color_network_state;

    public UISprite img_debug;

    public UISprite m_DebugWidow;

	public UILabel m_label_FPS;
	public UILabel m_label_Test;

    public UILabel m_lable_Zoom;

	public UISlider sld_target_fps;
	public UILabel txt_target_fps;

    #region View System
    public UITextList m_listTxt_System;
    // The log console panel of the debug screen.
    public UIConsoleEX m_Console;
    #endregion

    #region SHADER_SIMPLE_DISTORTION
    /// <summary>
    /// Flipped by OnClickDistortionShader to choose between the distortion and default shaders on
    /// the current character.
    /// </summary>
    private bool m_bDistortionShader;
    #endregion

    #region ColorGrading
    public bool m_bColorGrading = true;
    public UILabel m_lableCG;
    public UILabel m_lableCGBM;
    public bool m_bColorGradByMakeLUT2D;

    /// <summary>
    /// The six saturation values run from -1 to 1 after a slider change. They are static so code
    /// outside the panel can read them when building its grading.
    /// </summary>
    static public float m_saturate_red = 0f;
    static public float m_saturate_yallow = 0f;
    static public float m_saturate_green = 0f;
    static public float m_saturate_cyan = 0f;
    static public float m_saturate_blue = 0f;
    static public float m_saturate_maganta = 0f;

    /// <summary>
    /// Contrast and brightness run from 0 to 2. The default of 1 matches a slider at its midpoint,
    /// 0.5.
    /// </summary>
    static public float m_contrast = 1f;
    static public float m_brightness = 1f;

    public UILabel m_lable_red;
    public UILabel m_lable_yallow;
    public UILabel m_lable_green;
    public UILabel m_lable_cyan;
    public UILabel m_lable_blue;
    public UILabel m_lable_maganta;
    public UILabel m_lable_contrast;
    public UILabel m_lable_brightness;

    public UISlider sld_red;
    public UISlider sld_yallow;
    public UISlider sld_green;
    public UISlider sld_cyan;
    public UISlider sld_blue;
    public UISlider sld_maganta;
    public UISlider sld_contrast;
    public UISlider sld_brightness;
    #endregion

    #region BLOOM
    public UILabel txt_thresh_hold;
    public UILabel txt_intensity;
    public UILabel txt_blur_size;
    public UILabel txt_blur_iteration;

    public UISlider sld_thresh_hold;
    public UISlider sld_intensity;
    public UISlider sld_blur_size;
    public UISlider sld_blur_iteration;
    #endregion
    /// <summary>
    /// Holds the camera offsets, zoom, BGM and fixed-frame settings. OnSave writes to it and OnLoad
    /// reads from it.
    /// </summary>
    public DebugInfo debugInfo = new DebugInfo();

    /// <summary>
    /// Loading here, before Start, means the saved zoom flag is already in place if OnResetCamera
    /// is clicked.
    /// </summary>
    private void Awake()
    {
		m_UIID = UIMng.UIID.DEBUG;

		debugInfo.Load();
	}
	
	#region Base
	/// <summary>
	/// After the base setup runs, the bloom sliders are positioned to match the current bloom
	/// values.
	/// </summary>
	protected override void Start () {
		base.Start();

        InitBloom();
	}
	#endregion Base

	#region Debug Button
	/// <summary>
	/// Toggles the debug window. The camera text is refreshed only when the window ends up visible
	/// in the hierarchy, so a hidden panel is not rebuilt.
	/// </summary>
	public void OnDebugVisible()
	{
        if (null == m_DebugWidow)
		{
			return;
		}
		
		if(m_DebugWidow != null)
            NGUITools.SetActiveSelf(m_DebugWidow.gameObject, !m_DebugWidow.gameObject.activeSelf);
		if(m_DebugWidow.gameObject.activeInHierarchy)
            Init();
	}
	
	private void DebugStart()
	{
        NGUITools.SetActiveSelf(m_DebugWidow.gameObject, false);
    }
	private void Init()
	{
		UpdateTxtTest();
	}
	/// <summary>
	/// Applies defaults when there is no debugInfo; otherwise it reapplies the stored settings.
	/// </summary>
	private void TestStart()
	{
        if (debugInfo == null)
            OnInit();
        else
            OnLoad();
	}

    /// <summary>
    /// Resets the camera angle and position offset, makes zoom fixed, turns BGM on and removes the
    /// frame cap. It then calls Init and Delete on debugInfo. CalcDir runs after the resets, so the
    /// camera direction reflects the cleared offsets.
    /// </summary>
    public void OnInit()
    {
        CameraControl controller = (CameraControl)CameraMng.Inst.controller;
        if (null != controller)
        {
            controller.ResetAngle();
            controller.ResetAtPosOffset();
            controller.CalcDir();
        }

        FixedCameraZoom(true);

        BGMOnOff(true);
        FixedFrame(false);

        debugInfo.Init();
        debugInfo.Delete();
    }

    /// <summary>
    /// Loads debugInfo first, then applies it. The camera is reset before the saved angle and
    /// offset are added, so they start from the reset state instead of stacking on whatever offsets
    /// the camera already had.
    /// </summary>
    public void OnLoad()
    {
        debugInfo.Load();

        CameraControl controller = (CameraControl)CameraMng.Inst.controller;
        if (null != controller)
        {
            controller.ResetAngle();
            controller.ResetAtPosOffset();
            controller.AddAngle(debugInfo.vAngle);
            controller.AddAtPosOffset(debugInfo.vAtPosOffset);
            controller.CalcDir();
        }

        FixedCameraZoom(debugInfo.bCamZoomFixed);

        BGMOnOff(debugInfo.bBGMOn);
        FixedFrame(debugInfo.bFixedFrame);
    }

    /// <summary>
    /// Copies the panel's current settings into debugInfo and saves them. With no camera
    /// controller, the stored angle and offset keep their earlier values, and only the flags are
    /// refreshed.
    /// </summary>
    public void OnSave()
    {
        CameraControl controller = (CameraControl)CameraMng.Inst.controller;

        debugInfo.bFixedFrame = m_bFixedFrame;
        debugInfo.bBGMOn = m_BGMOnOff;
		debugInfo.bCamZoomFixed = m_bCameraZoomFixed;

        if (controller)
        {
            debugInfo.vAngle = controller.GetAngleOffset();
            debugInfo.vAtPosOffset = controller.m_vAtPos_Offset;
        }

        debugInfo.Save();
    }
    #endregion Debug Button

    #region FPS
    public void OnFPSVisible()
	{
        if (null == m_label_FPS)
		{
			return;
		}
		
        NGUITools.SetActiveSelf(m_label_FPS.gameObject, !m_label_FPS.gameObject.activeSelf);
    }
	#endregion FPS

	#region SoundMng
	public void OnBGMVisible()
	{
		BGMOnOff(!m_BGMOnOff);
    }

	/// <summary>
	/// When SoundMng has no instance, it returns before recording bValue, so the stored state and
	/// the real mute state do not drift apart.
	/// </summary>
	public void BGMOnOff(bool bValue)
	{
		if (null == SoundMng.Inst) {
			return;
		}

		m_BGMOnOff = bValue;

		if (m_BGMOnOff) {
			SoundMng.Inst.BGM_Mute_Deferred (false);
		} else {
			SoundMng.Inst.BGM_Mute_Deferred (true);
		}
	}
    #endregion SoundMng

    #region FixedFrame
    public void OnFixedFrame()
	{
		FixedFrame(!m_bFixedFrame);
	}
    #endregion FixedFrame

    #region UILoading
    /// <summary>
    /// Ends any loading screen on demand. The call is given an empty string.
    /// </summary>
    public void OnClickUILoadingDisable()
	{
        UILoading.Inst.EndLoading(string.Empty);
	}
    #endregion UILoading

    #region Skill
    /// <summary>
    /// Walks the whole chain from manager to skill list and returns quietly if any link is null,
    /// then resets the current character's cooldowns.
    /// </summary>
    public void OnClickSkillCoolTimeInit()
    {
        if(null == PlayerControllerMng.Get || null == PlayerControllerMng.Get.cur || null == PlayerControllerMng.Get.cur.player || null == PlayerControllerMng.Get.cur.player.character || null == PlayerControllerMng.Get.cur.player.character.info || null == PlayerControllerMng.Get.cur.player.character.info.skill_list)
        {
            return;
        }

        PlayerControllerMng.Get.cur.player.character.info.skill_list.CoolTimeInit();
    }
    #endregion Skill

    #region Player
    /// <summary>
    /// Swaps the current character's tag between "Player" and "Enemy". A character with any other
    /// tag becomes "Player".
    /// </summary>
    public void OnClickPlayerObserver()
	{
        if (null == PlayerControllerMng.Get || null == PlayerControllerMng.Get.cur || null == PlayerControllerMng.Get.cur.player || null == PlayerControllerMng.Get.cur.player.character)
        {
            return;
        }

        if (PlayerControllerMng.Get.cur.player.character.CompareTag("Player"))
        {
            PlayerControllerMng.Get.cur.player.character.tag = "Enemy";
        }
        else
        {
            PlayerControllerMng.Get.cur.player.character.tag = "Player";
        }
    }

    #endregion Player

    #region World Show
    bool m_bWorldShow = true;
    /// <summary>
    /// The flag is flipped even when no object named "World" exists, so the label always follows
    /// the flag. Only the direct children are toggled; the World object itself stays active.
    /// </summary>
    public void OnClickWorldShow()
    {
        m_bWorldShow = !m_bWorldShow;

        GameObject objWorld = GameObject.Find("World");
        if (objWorld)
        {
            for (int i = 0; i < objWorld.transform.childCount; i++)
            {
                objWorld.transform.GetChild(i).gameObject.SetActive(m_bWorldShow);
            }
        }

        SetButtonLabelOnOff("WorldShow", "World", m_bWorldShow);
    }
    #endregion World Show

    #region UI Show
    /// <summary>
    /// Hides or shows the children of every UIRoot except those whose names contain "Popup" or
    /// "GameRoot", so popups and that root keep their state. The game HUD is toggled on its own.
    /// The static flag is what UIShow reports to other code.
    /// </summary>
    public void OnClickUIShow()
    {
        m_bUIShow = !m_bUIShow;

        UIRoot[] ui_roots = GameObject.FindObjectsOfType<UIRoot>();
        if(null != ui_roots && 0<ui_roots.Length)
        {
            for (int i = 0; i < ui_roots.Length; ++i)
            {
                UIRoot ui_root = ui_roots[i];
                if (null != ui_root)
                {
                    if (ui_root.name.Contains("Popup"))
                    {
                        continue;
                    }
                    if (ui_root.name.Contains("GameRoot"))
                    {
                        continue;
                    }

                    for (int j = 0; j < ui_root.transform.childCount; ++j)
                    {
                        ui_root.transform.GetChild(j).gameObject.SetActive(m_bUIShow);
                    }
                }
            }
        }

        if(PlayerControllerMng.Get && PlayerControllerMng.Get.info)
        {
            GameObject game_hud = PlayerControllerMng.Get.info.game_hud;
            game_hud.gameObject.SetActive(m_bUIShow);
        }
        
        SetButtonLabelOnOff("UIShow", "UI", m_bUIShow);
    }
    #endregion UI Show

    #region Player Show
    bool m_bPlayerShow = true;
    /// <summary>
    /// Turns the current player's whole GameObject on or off. The flag still flips and the label
    /// updates when there is no player.
    /// </summary>
    public void OnClickPlayerShow()
    {
        m_bPlayerShow = !m_bPlayerShow;

        if (null != PlayerControllerMng.Get &&
            null != PlayerControllerMng.Get.cur &&
            null != PlayerControllerMng.Get.cur.player)
        {
            PlayerControllerMng.Get.cur.player.gameObject.SetActive(m_bPlayerShow);
        }

        SetButtonLabelOnOff("PlayerShow", "Player", m_bPlayerShow);
    }
    #endregion Player Show

    #region TargetFX Show
    /// <summary>
    /// Turning this on applies target FX to the player's current sight target. Turning it off
    /// passes null to TargetFXDisable. The static flag is shared through TargetFX.
    /// </summary>
    public void OnClickTargetFXShow()
    {
        m_bTargetFX = !m_bTargetFX;

        if (null != PlayerControllerMng.Get &&
            null != PlayerControllerMng.Get.cur &&
            null != PlayerControllerMng.Get.cur.player)
        {
            if (m_bTargetFX)
            {
                PlayerControllerMng.Get.cur.TargetFXEnable(PlayerControllerMng.Get.cur.player.sight.Target);
            }
            else
            {
                PlayerControllerMng.Get.cur.TargetFXDisable(null);
            }
        }

        SetButtonLabelOnOff("TargetFXShow", "TargetFX", m_bTargetFX);
    }
    #endregion TargetFX Show

    #region DistortionShader
    /// <summary>
    /// The check stops at the player, and the character is then used directly.
    /// </summary>
    public void OnClickDistortionShader()
    {
        m_bDistortionShader = !m_bDistortionShader;

        if( null != PlayerControllerMng.Get &&
            null != PlayerControllerMng.Get.cur &&
            null != PlayerControllerMng.Get.cur.player)
        {
            if (m_bDistortionShader)
            {
                PlayerControllerMng.Get.cur.player.character.SetDistortionShaders();
            }
            else
            {
                PlayerControllerMng.Get.cur.player.character.SetDefaultShaders();
            }
        }

        SetButtonLabelOnOff("DistortionShader", "DistortionShader", m_bDistortionShader);
    }
    #endregion DistortionShader

    #region auto_play_test
    /// <summary>
    /// Cycles NONE to CUR_STAGE to NEXT_STAGE, then back to NONE. The button shows the enum name,
    /// for example "AutoPlayTest CUR_STAGE".
    /// </summary>
    public void OnClickAutoPlayTest()
    {
        if(AUTO_PLAY_TEST.NEXT_STAGE==auto_play_test)
        {
            auto_play_test = AUTO_PLAY_TEST.NONE;
        }
        else
        {
            auto_play_test = (AUTO_PLAY_TEST)(auto_play_test + 1);
        }

        SetButtonLabel("AutoPlayTest", "AutoPlayTest", auto_play_test.ToString());
    }

    #endregion auto_play_test

    #region ScreenShot
    /// <summary>
    /// Opens the screenshot UI and sets its apply flag.
    /// </summary>
    public void OnClickScreenShot()
    {
        UIScreenShotToTexture ui = UIMng.Inst.OpenUI<UIScreenShotToTexture>(UIMng.UIID.SCREEN_SHOOT, true, true);
        if(ui)
        {
            ui.apply = true;
        }
    }
    #endregion ScreenShot

	#region InternalFunction
	/// <summary>
	/// The fixed mode asks for 30 fps and sets vSyncCount to 2, which waits for every second
	/// vertical blank (30 fps on a 60 Hz display). While vSyncCount is nonzero, Unity generally
	/// ignores targetFrameRate, so that includes values later set by OnChangeTargetFPS. The unfixed
	/// mode sets -1 and 0, leaving the rate to the platform default.
	/// </summary>
	public void FixedFrame(bool bFixed)
	{
		m_bFixedFrame = bFixed;

		if(m_bFixedFrame)
		{
			Application.targetFrameRate = 30;
			QualitySettings.vSyncCount = 2;
		}
		else
		{
			Application.targetFrameRate = -1;
			QualitySettings.vSyncCount = 0;
		}
	}

    /// <summary>
    /// Produces labels such as "World Off" or "UI On".
    /// </summary>
    void SetButtonLabelOnOff(string btn_name, string label_pre_fix, bool enabled)
    {
        string label_text = enabled ? "On" : "Off";
        SetButtonLabel(btn_name, label_pre_fix, label_text);
    }

    /// <summary>
    /// The button is found by a fixed child path under this panel. If the hierarchy is renamed, the
    /// lookup returns null and the label is left unchanged, with no error.
    /// </summary>
    void SetButtonLabel(string btn_name, string label_pre_fix, string label_text)
    {
        string path = "img_Debug/Tab_Infos/Tab_Debug_Info/Function/" + btn_name;
        Transform btn_transform = transform.Find(path);
        if (null != btn_transform)
        {
            UILabel btn_label = btn_transform.GetComponentInChildren<UILabel>();
            btn_label.text = StringMng.Format("{0} {1}", label_pre_fix, label_text);
        }
    }


    /// <summary>
    /// Rebuilds the debug text each time from live camera values, formatted to two decimals. The
    /// camera lines are added only when a controller exists, while the game-state line is always
    /// added.
    /// </summary>
    void UpdateTxtTest()
	{
		if(null == m_label_Test)
		{
			return;
		}

		string strData = string.Empty;

		CameraControl cameraControl = (CameraControl)CameraMng.Inst.controller;
		if(cameraControl)
		{
            strData = StringMng.Format("Camera : Angle({0:F2}, {1:F2}, {2:F2})\n", cameraControl.m_vAngle.x, cameraControl.m_vAngle.y, cameraControl.m_vAngle.z);
            strData += StringMng.Format("Pos({0:F2}, {1:F2}, {2:F2})\n", cameraControl.m_vEyePos.x, cameraControl.m_vEyePos.y, cameraControl.m_vEyePos.z);
            strData += StringMng.Format("AtPosOffset({0:F2}, {1:F2}, {2:F2})\n", cameraControl.m_vAtPos_Offset.x, cameraControl.m_vAtPos_Offset.y, cameraControl.m_vAtPos_Offset.z);
            strData += StringMng.Format("Camera Control Mode {0}\n", cameraControl.cameraVariable.cameraControlMode);
            strData += StringMng.Format("Camera Rotate State {0}\n", cameraControl.cameraVariable.m_Rotate_State);
            strData += StringMng.Format("Camera Zoom State {0}\n", cameraControl.cameraVariable.m_Zoom_State);
        }

        strData += StringMng.Format("GAME STAGE : {0}\n", GameDataMng.game_state);

        m_label_Test.text = strData;
	}

	/// <summary>
	/// Clears the camera's angle and position offset, then restores zoom to the saved debugInfo
	/// setting rather than the current one.
	/// </summary>
	public void OnResetCamera()
	{
		CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller)
		{
			return;
		}

		controller.ResetAngle();
		controller.ResetAtPosOffset();
		controller.CalcDir();

		FixedCameraZoom(debugInfo.bCamZoomFixed);

		UpdateTxtTest();
	}

	/// <summary>
	/// Each angle button adds 10 degrees to one axis: x for up and down, y for left and right.
	/// CalcDir must follow every change so the camera direction picks up the new angle.
	/// </summary>
	public void OnCameraAngleUp()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller)
		{
			return;
		}

		controller.AddAngle(new Vector3(10f, 0f, 0f));
		controller.CalcDir();

		UpdateTxtTest();
	}

	public void OnCameraAngleDown()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller)
		{
			return;
		}

		controller.AddAngle(new Vector3(-10f, 0f, 0f));
		controller.CalcDir();

		UpdateTxtTest();
	}

	public void OnCameraAngleLeft()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller)
		{
			return;
		}

		controller.AddAngle(new Vector3(0f, 10f, 0f));
		controller.CalcDir();

		UpdateTxtTest();
	}

	public void OnCameraAngleRight()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller)
		{
			return;
		}

		controller.AddAngle(new Vector3(0f, -10f, 0f));
		controller.CalcDir();

		UpdateTxtTest();
	}

	/// <summary>
	/// Shifts the look-at offset by one unit along the main camera's current up vector. Normalizing
	/// first keeps the step at one unit whatever the transform's scale.
	/// </summary>
	public void OnCameraPosUp()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller || null == controller.cameraVariable || null == CameraMng.Inst.main.transform)
		{
			return;
		}

        Vector3 pos_offset = CameraMng.Inst.main.transform.up;
        pos_offset.Normalize();

        controller.AddAtPosOffset(pos_offset);
        controller.CalcDir();

        UpdateTxtTest();
	}

	public void OnCameraPosDown()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller  || null == controller.cameraVariable || null == CameraMng.Inst.main.transform)
		{
			return;
		}

        Vector3 pos_offset = CameraMng.Inst.main.transform.up;
        pos_offset.Normalize();

        controller.AddAtPosOffset(-pos_offset);
        controller.CalcDir();

        UpdateTxtTest();
	}

	/// <summary>
	/// Left is the negative of the main camera's right vector, so each click moves the offset one
	/// unit to the left on screen.
	/// </summary>
	public void OnCameraPosLeft()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller || null == controller.cameraVariable || null == CameraMng.Inst.main.transform)
		{
			return;
		}

        Vector3 pos_offset = CameraMng.Inst.main.transform.right;
        pos_offset.Normalize();

        controller.AddAtPosOffset(-pos_offset);
        controller.CalcDir();

        UpdateTxtTest();
	}

	public void OnCameraPosRight()
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller; 

		if(null == controller || null == controller.cameraVariable || null == CameraMng.Inst.main.transform)
		{
			return;
		}

        Vector3 pos_offset = CameraMng.Inst.main.transform.right;
        pos_offset.Normalize();

        controller.AddAtPosOffset(pos_offset);
        controller.CalcDir();

        UpdateTxtTest();
	}

	/// <summary>
	/// Toggles between fixed and free zoom and refreshes the camera text.
	/// </summary>
	public void OnCameraZoom()
	{
		FixedCameraZoom(!m_bCameraZoomFixed);

		UpdateTxtTest();
	}

	/// <summary>
	/// Free zoom allows a zoom offset of 10 and pushes the far clip plane out by 10. Going back to
	/// fixed subtracts the 10 only when the previous state was free, so a fixed-to-fixed call
	/// leaves the plane alone. For example, far 100 with free becomes 110, and fixed then returns
	/// it to 100. The flag is written last because the fixed branch reads the previous value. With
	/// no controller, nothing changes, including the flag.
	/// </summary>
	public void FixedCameraZoom(bool bFixed)
	{
	    CameraControl controller = (CameraControl)CameraMng.Inst.controller;

        if (null == controller)
		{
			return;
		}

		if(bFixed)
		{
			if(m_lable_Zoom)
			{
				m_lable_Zoom.text = "Fixed Zoom";
			}
			m_fCameraZoomMaxOffset = 0f;

			if(false == m_bCameraZoomFixed
			  && controller.cameraVariable
			  && CameraMng.Inst.main)
			{
				CameraMng.Inst.main.farClipPlane -= 10f;
			}
		}
		else
		{
			if(m_lable_Zoom)
			{
				m_lable_Zoom.text = "Free Zoom";
			}
			m_fCameraZoomMaxOffset = 10f;

            if(controller.cameraVariable 
              && CameraMng.Inst.main)
            {
                CameraMng.Inst.main.farClipPlane += 10f;
            }
		}

		m_bCameraZoomFixed = bFixed;
	}

	/// <summary>
	/// Applies +10 HP, with the character passed as both target and source.
	/// </summary>
	public void OnHP_Plus()
	{
        Player player = PlayerControllerMng.Get.cur.player;
		if (null == player || null == player.character) {
			return;
		} 

		player.character.HP_Apply (player.character, 10);
	}

	public void OnHP_Minus()
	{
        Player player = PlayerControllerMng.Get.cur.player;
		if (null == player || null == player.character) {
			return;
		} 

		player.character.HP_Apply (player.character, -10);
    }

	/// <summary>
	/// Applies hp_max as an HP change, so HP rises by the full maximum rather than being set to it.
	/// </summary>
	public void OnHP_Max()
	{
        Player player = PlayerControllerMng.Get.cur.player;
		if (null == player || null == player.character) {
			return;
		} 

        player.character.HP_Apply(player.character, player.character.info.ability.hp_max);
	}

	/// <summary>
	/// Maps the slider from 0..1 onto 10..60 fps and truncates the result. For example, 0.5 gives
	/// 35, and 0.33 gives 26.5, which becomes 26. A missing slider reads as 0, so the target is 10.
	/// </summary>
	public void OnChangeTargetFPS()
	{
		float fSliderValue = sld_target_fps ? sld_target_fps.value : 0f;

		int iTargetFrameRate = (int)Mathf.Lerp(10f, 60f, fSliderValue);

		if(txt_target_fps)
		{
            txt_target_fps.text = StringMng.Format("Target FPS : {0}", iTargetFrameRate);
        }

		Application.targetFrameRate = iTargetFrameRate;
	}

    #region System
    /// <summary>
    /// Clears the list and rebuilds it on every call, so repeated calls do not pile up lines.
    /// </summary>
    public void TabSystem()
    {
        CameraControl controller = (CameraControl)CameraMng.Inst.controller;
        if (null == m_listTxt_System)
        {
            return;
        }

        m_listTxt_System.Clear();

        m_listTxt_System.Add("Platform : "+Application.platform);
        m_listTxt_System.Add("SystemLanguage : " + Application.systemLanguage);
        m_listTxt_System.Add(string.Empty);
        m_listTxt_System.Add("DeviceModel : " + SystemInfo.deviceModel);
        m_listTxt_System.Add("DeviceName : " + SystemInfo.deviceName);
        m_listTxt_System.Add("DeviceType : " + SystemInfo.deviceType);
        m_listTxt_System.Add("DeviceUniqueIdentifier : " + SystemInfo.deviceUniqueIdentifier);
        m_listTxt_System.Add("GraphicsDeviceID : " + SystemInfo.graphicsDeviceID);
        m_listTxt_System.Add("GraphicsDeviceName : " + SystemInfo.graphicsDeviceName);
        m_listTxt_System.Add("GraphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor);
        m_listTxt_System.Add("GraphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID);
        m_listTxt_System.Add("GraphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion);
        m_listTxt_System.Add("GraphicsMemorySize : " + SystemInfo.graphicsMemorySize);
        m_listTxt_System.Add("GraphicsPixelFillrate : " + SystemInfo.graphicsPixelFillrate);
        m_listTxt_System.Add("GraphicsShaderLevel : " + SystemInfo.graphicsShaderLevel);
        m_listTxt_System.Add("OperatingSystem : " + SystemInfo.operatingSystem);
        m_listTxt_System.Add("ProcessorCount : " + SystemInfo.processorCount);
        m_listTxt_System.Add("ProcessorType : " + SystemInfo.processorType);
        m_listTxt_System.Add("SupportedRenderTargetCount : " + SystemInfo.supportedRenderTargetCount);
        m_listTxt_System.Add("SupportsAccelerometer : " + SystemInfo.supportsAccelerometer);
        m_listTxt_System.Add("SupportsGyroscope : " + SystemInfo.supportsGyroscope);
        m_listTxt_System.Add("SupportsImageEffects : " + SystemInfo.supportsImageEffects);
        m_listTxt_System.Add("SupportsLocationService : " + SystemInfo.supportsLocationService);
        m_listTxt_System.Add("SupportsRenderTextures : " + SystemInfo.supportsRenderTextures);
        m_listTxt_System.Add("SupportsShadows : " + SystemInfo.supportsShadows);
        m_listTxt_System.Add("SupportsVertexPrograms : " + SystemInfo.supportsVertexPrograms);
        m_listTxt_System.Add("SupportsVibration : " + SystemInfo.supportsVibration);
        m_listTxt_System.Add("SystemMemorySize : " + SystemInfo.systemMemorySize);

        m_listTxt_System.Add(string.Empty);
        m_listTxt_System.Add("RenderTextureFormat.ARGB32 : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32));
        m_listTxt_System.Add("RenderTextureFormat.Depth : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth));
        m_listTxt_System.Add("RenderTextureFormat.ARGBHalf : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf));
        m_listTxt_System.Add("RenderTextureFormat.RGB565 : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565));
        m_listTxt_System.Add("RenderTextureFormat.ARGB4444 : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444));
        m_listTxt_System.Add("RenderTextureFormat.ARGB1555 : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB1555));
        m_listTxt_System.Add("RenderTextureFormat.Default : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Default));
        m_listTxt_System.Add("RenderTextureFormat.DefaultHDR : " + SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.DefaultHDR));

        m_listTxt_System.Add(string.Empty);
        m_listTxt_System.Add("Resolution : " + StringMng.Format("{0}x{1} {2}", Screen.currentResolution.width, Screen.currentResolution.height, Screen.currentResolution.refreshRate));
        m_listTxt_System.Add("Screen : " + StringMng.Format("{0}x{1}", NGUITools.screenSizeReal.x, NGUITools.screenSizeReal.y));
        m_listTxt_System.Add("SafeArea : " + StringMng.Format("x : {0} y : {1} width : {2} height : {3}", NGUITools.safeArea.x, NGUITools.safeArea.y, NGUITools.safeArea.width, NGUITools.safeArea.height));

        m_listTxt_System.Add(string.Empty);
        // The in-game resolution is the UI screen size times the option weight, truncated. For
        // example, 1920 × 0.75 gives 1440.
        Vector2 vResolutionRes = Vector2.zero;
        float fResoRate = SingletonBase<OptionMng>.Inst.Screen_Weight;
        vResolutionRes.x = (int)(SingletonBase<UIMng>.Inst.ScreenSize.x * fResoRate);
        vResolutionRes.y = (int)(SingletonBase<UIMng>.Inst.ScreenSize.y * fResoRate);
        m_listTxt_System.Add("In Game Resolution : " + StringMng.Format("weight={0} width={1} height={2}", fResoRate, vResolutionRes.x, vResolutionRes.y));

        m_listTxt_System.Add("DPI : " + Screen.dpi);
        m_listTxt_System.Add("Orientation : " + Screen.orientation);

        if(controller && controller.cameraVariable && CameraMng.Inst.main)
        {
            m_listTxt_System.Add("Camera pixelRect : " + CameraMng.Inst.main.pixelRect);
        }
        else
        {
            m_listTxt_System.Add("Camera NULL");
        }

        // Divides by 1,000,000, so the value is in decimal megabytes.
        m_listTxt_System.Add(StringMng.Format("Unity usedHeapSize : {0:F2}", ((float)UnityEngine.Profiler.usedHeapSize/1000000f)));

        m_listTxt_System.Add(string.Empty);


    }
    #endregion System

    /// <summary>
    /// Only the static flag and the label change here; other code reads the flag through FXShow.
    /// </summary>
    public void OnFXShow()
	{
		m_bFXShow = !m_bFXShow;
        SetButtonLabelOnOff("FXShow", "FX", m_bFXShow);
    }

	/// <summary>
	/// Only the static flag and the label change here; other code reads the flag through CoinShow.
	/// </summary>
	public void OnCoinShow()
	{
		m_bCoinShow = !m_bCoinShow;
        SetButtonLabelOnOff("CoinShow", "Coin", m_bCoinShow);
    }

    #region ColorGrading
    /// <summary>
    /// Enables or disables the shared color-grading component, if there is one, and updates its
    /// status label.
    /// </summary>
    public void OnClickColorGrading()
    {
        m_bColorGrading = !m_bColorGrading;

        if (UICharacterRenderTexture.cgs)
        {
            UICharacterRenderTexture.cgs.enabled = m_bColorGrading;
        }

        if (m_lableCG)
        {
            if (m_bColorGrading)
            {
               m_lableCG.text = "Color Grading ON!";
            }
            else
            {
               m_lableCG.text = "Color Grading OFF!";
            }
        }
    }
    #region ColorGradByMakeLUT2D
    /// <summary>
    /// Same pattern as OnClickColorGrading, applied to the LUT-based grading component.
    /// </summary>
    public void OnClickColorGradByMakeLUT2D()
    {
        m_bColorGradByMakeLUT2D = !m_bColorGradByMakeLUT2D;

        if (UICharacterRenderTexture.cgsbm)
        {
            UICharacterRenderTexture.cgsbm.enabled = m_bColorGradByMakeLUT2D;
        }

        if (m_lableCGBM)
        {
            if (m_bColorGradByMakeLUT2D)
            {
                m_lableCGBM.text = "Color Grading ON!";
            }
            else
            {
                m_lableCGBM.text = "Color Grading OFF!";
            }
        }
    }

    /// <summary>
    /// Maps the slider from 0..1 onto -1..1. For example, 0.75 gives 0.5. The flag on
    /// ColorGradingSimpleByMakeLUT2D is then cleared, so it is false after every value change. A
    /// missing slider gives 0.
    /// </summary>
    public void OnChangeRed()
    {
        m_saturate_red = (null == sld_red) ? 0f : (sld_red.value * 2f - 1f);
        if(m_lable_red)
        {
            m_lable_red.text = m_saturate_red.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeYallow()
    {
        m_saturate_yallow = (null == sld_yallow) ? 0f : (sld_yallow.value * 2f - 1f);
        if (m_lable_yallow)
        {
            m_lable_yallow.text = m_saturate_yallow.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeGreen()
    {
        m_saturate_green = (null == sld_green) ? 0f : (sld_green.value * 2f - 1f);
        if (m_lable_green)
        {
            m_lable_green.text = m_saturate_green.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeCyan()
    {
        m_saturate_cyan = (null == sld_cyan) ? 0f : (sld_cyan.value * 2f - 1f);
        if (m_lable_cyan)
        {
            m_lable_cyan.text = m_saturate_cyan.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeBlue()
    {
        m_saturate_blue = (null == sld_blue) ? 0f : (sld_blue.value * 2f - 1f);
        if (m_lable_blue)
        {
            m_lable_blue.text = m_saturate_blue.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeMaganta()
    {
        m_saturate_maganta = (null == sld_maganta) ? 0f : (sld_maganta.value * 2f - 1f);
        if (m_lable_maganta)
        {
            m_lable_maganta.text = m_saturate_maganta.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    /// <summary>
    /// Maps the slider from 0..1 onto 0..2. A missing slider gives 0, not the default of 1.
    /// </summary>
    public  void OnChangeContrast()
    {
        m_contrast = (null == sld_contrast) ? 0f : (sld_contrast.value * 2f);
        if (m_lable_contrast)
        {
            m_lable_contrast.text = m_contrast.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    public void OnChangeBrightness()
    {
        m_brightness = (null == sld_brightness) ? 0f : (sld_brightness.value * 2f);
        if (m_lable_brightness)
        {
            m_lable_brightness.text = m_brightness.ToString();
        }
        ColorGradingSimpleByMakeLUT2D.m_bMaked = false;
    }
    #endregion ColorGradByMakeLUT2D
    #endregion ColorGrading

    #region BLOOM
    /// <summary>
    /// Places each bloom slider at the position of the current bloom value within its range. For
    /// example, a threshold of 0.75 in 0..1.5 puts the slider at 0.5. The ranges must match those
    /// used by the OnChange handlers.
    /// </summary>
    void InitBloom()
    {
        float slider_value = GetSliderValue(0f, 1.5f, UICharacterRenderTexture.threshhold);
        SetSliderValue(sld_thresh_hold, slider_value);

        slider_value = GetSliderValue(0f, 10f, UICharacterRenderTexture.intensity);
        SetSliderValue(sld_intensity, slider_value);

        slider_value = GetSliderValue(0.25f, 10f, UICharacterRenderTexture.blurSize);
        SetSliderValue(sld_blur_size, slider_value);

        slider_value = GetSliderValue(1f, 4f, UICharacterRenderTexture.blurIterations);
        SetSliderValue(sld_blur_iteration, slider_value);
    }
    /// <summary>
    /// The inverse of Mathf.Lerp: it turns a value into its 0..1 fraction of the range. The input
    /// is not clamped.
    /// </summary>
    float GetSliderValue(float min, float max, float value)
    {
        return (value - min) / (max - min);
    }
    void SetSliderValue(UISlider ui_slider, float value)
    {
        if(ui_slider)
        {
            ui_slider.value = value;
        }
    }

    /// <summary>
    /// Each bloom handler converts the slider position into its range, shows it, stores it on
    /// UICharacterRenderTexture, and then reapplies the current graphics quality so the new value
    /// is used.
    /// </summary>
    public void OnChangeThreshHold()
    {
        float value = GetSliderValue(0f, 1.5f);
        SetSliderLabel(txt_thresh_hold, value);
        UICharacterRenderTexture.threshhold = value;
        SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change(SingletonBase<OptionMng>.Inst.Graphics_quality);
    }
    public void OnChangeIntensity()
    {
        float value = GetSliderValue(0f, 10f);
        SetSliderLabel(txt_intensity, value);
        UICharacterRenderTexture.intensity = value;
        SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change(SingletonBase<OptionMng>.Inst.Graphics_quality);
    }
    public void OnChangeBlurSize()
    {
        float value = GetSliderValue(0.25f, 10f);
        SetSliderLabel(txt_blur_size, value);
        UICharacterRenderTexture.blurSize = value;
        SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change(SingletonBase<OptionMng>.Inst.Graphics_quality);
    }
    /// <summary>
    /// The value is truncated to an int, so slider 0.9 gives 3.7, which becomes 3 iterations. Only
    /// the very end of the slider reaches 4.
    /// </summary>
    public void OnChangeBlurIteration()
    {
        float value = GetSliderValue(1f, 4f);
        SetSliderLabel(txt_blur_iteration, value);
        UICharacterRenderTexture.blurIterations = (int)value;
        SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change(SingletonBase<OptionMng>.Inst.Graphics_quality);
    }

    /// <summary>
    /// Reads the slider that raised the current change event, so it is valid only while an NGUI
    /// slider callback is running.
    /// </summary>
    float GetSliderValue(float from, float to)
    {
        return Mathf.Lerp(from, to, UIProgressBar.current.value);
    }
    void SetSliderLabel(UILabel ui_label, float value)
    {
        if(ui_label)
        {
            ui_label.text = value.ToString();
        }
    }
    #endregion BLOOM
    #endregion InternalFunction
}

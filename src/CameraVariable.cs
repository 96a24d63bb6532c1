/*
 * Holds camera state shared through CameraMng: movement, rotation, zoom and control-mode enums,
 * per-layer cull distances and six preset sector views. Awake and Start register the component as
 * CameraMng's variable, and OnDestroy clears that slot only if it still points here. When the
 * control-mode button and label are unassigned, Start looks them up by name. Start also applies
 * the layer cull distances to the main camera and shows the current mode on the label.
 * OnClickControlMode steps the mode and refreshes that label.
 */
using UnityEngine;

public class CameraVariable : MonoBehaviour
{

    public UIButton btn_Control_Mode;
    public UILabel txt_Control_Mode;

    public bool m_bSectorView = false;

    public enum CAMERA_MOVE_STATE
    {
        NONE = 0,
        MOVE,
    }
    public CAMERA_MOVE_STATE m_Move_State;

    public enum CAMERA_ROTATE_STATE
    {
        NONE = 0,
        HORIZONTAL,
        VERTICAL,
        BOTH,
    }
    public CAMERA_ROTATE_STATE m_Rotate_State;

    public enum CAMERA_ZOOM_STATE
    {
        NONE = 0,
        ZOOM,
    }
    public CAMERA_ZOOM_STATE m_Zoom_State;

    public enum CAMERA_MODE
    {
        Default = 0,
        Sector
    }
    public CAMERA_MODE m_Camera_Mode;

    /// <summary>
    /// Max bounds the cycle in OnClickControlMode, so Rotate_Zoom lies outside it and is never
    /// reached by clicking.
    /// </summary>
    public enum CAMERA_CONTROL_MODE
    {
        Default = 0,
        Toggle_Move = 1,
        Toggle_Rotate,

        Max,
        Rotate_Zoom,
    }
    CAMERA_CONTROL_MODE m_Camera_Control_Mode;
    /// <summary>
    /// Setting the mode here does not update txt_Control_Mode; only Start and OnClickControlMode
    /// refresh the label.
    /// </summary>
    public CAMERA_CONTROL_MODE cameraControlMode {
        set
        {
            m_Camera_Control_Mode = value;
        }
        get
        {
            return m_Camera_Control_Mode;
        }
    }

    public int nSectorIndex;

    /// <summary>
    /// One distance per layer, sent as-is to the main camera's layerCullDistances.
    /// </summary>
    public float[] m_fLayerCullDistance = new float[32];


    /// <summary>
    /// The three sector arrays are indexed in parallel, one entry per preset, and are filled in
    /// Awake.
    /// </summary>
    public Vector3[] m_SectorCameraAtPos = new Vector3[6];
    public Vector3[] m_SectorCameraAngle = new Vector3[6];
    public float[] m_SectorCameraDistance = new float[6];



    public float fZoomOffset = 1.0f;
    //---------------------------------------------------------------------------------------
    // Doing things that have to run before OnEnable  (but after Awake - transform is valid in Awake)
    void Awake() 
    {
        SingletonBase<CameraMng>.Inst.variable = this;

        m_SectorCameraAtPos[0] = new Vector3(695.656f, 260.0f, 654.0184f);
        m_SectorCameraAtPos[1] = new Vector3(613.9677f, 260.0f, 528.3626f);
        m_SectorCameraAtPos[2] = new Vector3(373.7646f, 260.0f, 588.7519f);
        m_SectorCameraAtPos[3] = new Vector3(412.9666f, 260.0f, 465.6113f);
        m_SectorCameraAtPos[4] = new Vector3(532.5583f, 260.0f, 311.4752f);
        m_SectorCameraAtPos[5] = new Vector3(610.0045f, 260.0f, 453.7312f);

        m_SectorCameraAngle[0] = new Vector3(45.0f, 0.0f, 0.0f);
        m_SectorCameraAngle[1] = new Vector3(45.0f, 0.0f, 0.0f);
        m_SectorCameraAngle[2] = new Vector3(45.0f, 0.0f, 0.0f);
        m_SectorCameraAngle[3] = new Vector3(45.0f, 0.0f, 0.0f);
        m_SectorCameraAngle[4] = new Vector3(45.0f, 0.0f, 0.0f);
        m_SectorCameraAngle[5] = new Vector3(45.0f, 0.0f, 0.0f);

        m_SectorCameraDistance[0] = 24.0f;
        m_SectorCameraDistance[1] = 60.0f;
        m_SectorCameraDistance[2] = 100.0f;
        m_SectorCameraDistance[3] = 48.0f;
        m_SectorCameraDistance[4] = 120.0f;
        m_SectorCameraDistance[5] = 1f;


    }
    //---------------------------------------------------------------------------------------
    // Use this for initialization
    void Start()
    {
        SingletonBase<CameraMng>.Inst.variable = this;

        if (btn_Control_Mode == null)
        {
            GameObject btn_control_mode = GameObject.Find("btn_Control_Mode");
            if (btn_control_mode != null)
                btn_Control_Mode = btn_control_mode.GetComponent<UIButton>();
        }

        if (txt_Control_Mode == null && btn_Control_Mode != null)
        {
            GameObject txt_control_mode = GameObject.Find("txt_Control_Mode");
            if (txt_control_mode != null)
                txt_Control_Mode = txt_control_mode.GetComponent<UILabel>();
        }

        // In these three modes every layer is culled at 500 units; otherwise the array keeps its
        // serialized values. Either way, RevertCullDistances then pushes the array to the main
        // camera.
        if (SingletonBase<GameDataMng>.Inst.agora_in || SingletonBase<GameDataMng>.Inst.pvp_in || SingletonBase<GameDataMng>.Inst.siege_in)
        {
            for (int i = 0, count = m_fLayerCullDistance.Length; i < count; ++i)
            {
                m_fLayerCullDistance[i] = 500.0f;
            }
        }
        RevertCullDistances();
        SetControlModeLabel();
    }
    void OnDestroy()
    {
        if( SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.variable == this ) { SingletonBase<CameraMng>.Get.variable = null; }
    }

    /// <summary>
    /// Does nothing while CameraMng has no main camera. RevertCullDistances can reapply
    /// m_fLayerCullDistance after a different array has been passed in here.
    /// </summary>
    public void SetCullDistances(float[] layerCullDistances)
    {
        if (SingletonBase<CameraMng>.Inst.main)  SingletonBase<CameraMng>.Inst.main.layerCullDistances = layerCullDistances;
    }

    public void RevertCullDistances()
    {
        this.SetCullDistances(m_fLayerCullDistance);
    }

    public void OnClickControlMode()
    {
        // 기본으로 되지는 않음..
        int nExtend = System.Math.Max(((int)m_Camera_Control_Mode + 1) % (int)CAMERA_CONTROL_MODE.Max, (int)CAMERA_CONTROL_MODE.Toggle_Move);
        m_Camera_Control_Mode = (CAMERA_CONTROL_MODE)(nExtend);
        this.SetControlModeLabel();
    }

    private void SetControlModeLabel()
    {
        if (txt_Control_Mode != null)
        {
            // Default, Max and Rotate_Zoom all show "Default".
            string temp = "Default";
            switch (m_Camera_Control_Mode)
            {
                case CAMERA_CONTROL_MODE.Toggle_Move: temp = "Move"; break;
                case CAMERA_CONTROL_MODE.Toggle_Rotate: temp = "Rotate"; break;
            }
            txt_Control_Mode.text = temp;
        }
    }
}

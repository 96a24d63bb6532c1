/*
 * Keeps each player setting as an int in PlayerPrefs under "Option." plus its name, reading it
 * back on every get and saving it at once on every set. The frame, anti-aliasing and quality
 * settings reach Unity through ApplyGraphics, which runs at Awake and after each of their setters.
 * Some setters also notify others: Bgm mutes or unmutes music through SoundMng, and quality,
 * joystick area and skill position raise their change handlers after storing.
 * CheckDevicePerformance starts a coroutine that times 30 frames, reads device memory, and stores
 * the chosen frame and quality options through the same setters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs ("Option.<name>"). On/off options are 0 or 1.
/// </summary>
public class OptionMng : SingletonBase<OptionMng>
{
    /// <summary>
    /// Graphics quality from best (0) to lowest (3).
    /// </summary>
    public enum GRAPHICS_QUALITY
    {
        /// <summary>
        /// The order fixes each stored number. ApplyGraphics turns a stored value v into Unity
        /// quality level 3 - v, so VERY_HIGH (0) runs at level 3 and LOW (3) at level 0. Reordering
        /// these names changes what saved settings mean.
        /// </summary>
        VERY_HIGH,
        HIGH,
        MEDIUM,
        LOW,
    }

    /// <summary>
    /// Values of Bgm.
    /// </summary>
    public static class eBGModeType
    {
        public const int NONE = 0;
        public const int PLAY = 1;
    }

    public delegate void On_Graphics_Quality_Change_Handler(int graphics_quality);
    public delegate void On_Joystic_Dynamic_Area_Change_Handler(int joystic_dynamic_area);
    public delegate void On_Avoid_Skill_Position_Change_Handler(int avoid_skill_position);

    /// <summary>
    /// This is a plain public delegate field that starts with an empty handler, so it is not null
    /// unless null is assigned to it. A subscriber that uses = instead of += replaces every other
    /// handler.
    /// </summary>
    public On_Graphics_Quality_Change_Handler On_Graphics_Quality_Change = delegate { };
    public event On_Joystic_Dynamic_Area_Change_Handler On_Joystic_Dynamic_Area_Change;
    public event On_Avoid_Skill_Position_Change_Handler On_Avoid_Skill_Position_Change;

    /// <summary>
    /// Rendered size over screen size; touches are scaled by it.
    /// </summary>
    public float Screen_Weight = 1f;

    /// <summary>
    /// Returns defaultValue when the key was never stored. For example, a fresh install reads
    /// Auto_Play as 0 because its "Option.Auto_Play" key is missing.
    /// </summary>
    static int Load(string name, int defaultValue)
    {
        return PlayerPrefs.GetInt("Option." + name, defaultValue);
    }

    static void Store(string name, int value)
    {
        PlayerPrefs.SetInt("Option." + name, value);
        PlayerPrefs.Save();
    }

    void Awake()
    {
        ApplyGraphics();
    }

    void ApplyGraphics()
    {
        // Frame options: 0 = 60, 1 = 45, 2 = 30 frames per second.
        int frame = Graphics_frame;
        // Only 0 and 1 are matched, so 2 and any other value, negatives included, give 30 frames
        // per second.
        Application.targetFrameRate = frame == 0 ? 60 : (frame == 1 ? 45 : 30);
        // Any positive value turns on 2x multisampling; 0 or a negative value turns it off.
        QualitySettings.antiAliasing = Anti_Aliasing > 0 ? 2 : 0;
        // Example: the default HIGH (1) gives level 2. Out-of-range values are clamped: -1 gives
        // 4, clamped to 3, and 5 gives -2, clamped to 0.
        QualitySettings.SetQualityLevel(Mathf.Clamp(3 - Graphics_quality, 0, 3));
    }

    public int Bgm
    {
        get { return Load("Bgm", eBGModeType.PLAY); }
        set
        {
            Store("Bgm", value);
            // The value is stored either way; the mute is passed on only when SoundMng's Get
            // yields an instance.
            if (SingletonBase<SoundMng>.Get)
                SingletonBase<SoundMng>.Get.BGM_Mute_Deferred(value == eBGModeType.NONE);
        }
    }
    public int Fx_sound { get { return Load("Fx_sound", 1); } set { Store("Fx_sound", value); } }
    public int Voice { get { return Load("Voice", 1); } set { Store("Voice", value); } }
    public int Vibration { get { return Load("Vibration", 1); } set { Store("Vibration", value); } }
    public int Chat_Notification { get { return Load("Chat_Notification", 1); } set { Store("Chat_Notification", value); } }
    public int Floor_Click_Move { get { return Load("Floor_Click_Move", 1); } set { Store("Floor_Click_Move", value); } }
    public int Party_Invite { get { return Load("Party_Invite", 1); } set { Store("Party_Invite", value); } }
    public int Shader_Warmup { get { return Load("Shader_Warmup", 1); } set { Store("Shader_Warmup", value); } }
    public int Auto_Play { get { return Load("Auto_Play", 0); } set { Store("Auto_Play", value); } }
    public int Auto_Arena { get { return Load("Auto_Arena", 0); } set { Store("Auto_Arena", value); } }
    public int Auto_Siege { get { return Load("Auto_Siege", 0); } set { Store("Auto_Siege", value); } }
    public int Long_Zoom { get { return Load("Long_Zoom", 0); } set { Store("Long_Zoom", value); } }
    public int Fast_Bloom { get { return Load("Fast_Bloom", 1); } set { Store("Fast_Bloom", value); } }
    public int Shadow { get { return Load("Shadow", 1); } set { Store("Shadow", value); } }
    public int Damage { get { return Load("Damage", 1); } set { Store("Damage", value); } }
    public int Fog { get { return Load("Fog", 1); } set { Store("Fog", value); } }

    public int Graphics_frame
    {
        get { return Load("Graphics_frame", 0); }
        // Each of the three graphics setters stores its value first and then reapplies all three,
        // because ApplyGraphics reads every one of them back from PlayerPrefs.
        set { Store("Graphics_frame", value); ApplyGraphics(); }
    }

    public int Anti_Aliasing
    {
        get { return Load("Anti_Aliasing", 0); }
        set { Store("Anti_Aliasing", value); ApplyGraphics(); }
    }

    public int Graphics_quality
    {
        get { return Load("Graphics_quality", (int)GRAPHICS_QUALITY.HIGH); }
        set
        {
            Store("Graphics_quality", value);
            ApplyGraphics();
            if (On_Graphics_Quality_Change != null)
                On_Graphics_Quality_Change(value);
        }
    }

    public int Joystic_Dynamic_Area
    {
        get { return Load("Joystic_Dynamic_Area", 0); }
        set
        {
            Store("Joystic_Dynamic_Area", value);
            if (On_Joystic_Dynamic_Area_Change != null)
                On_Joystic_Dynamic_Area_Change(value);
        }
    }

    public int Avoid_Skill_Position
    {
        get { return Load("Avoid_Skill_Position", 0); }
        set
        {
            Store("Avoid_Skill_Position", value);
            if (On_Avoid_Skill_Position_Change != null)
                On_Avoid_Skill_Position_Change(value);
        }
    }

    /// <summary>
    /// The settings by their analytics names; the keys are the same on every call.
    /// </summary>
    public Dictionary<string, int> GetSettingParam()
    {
        // Builds a new dictionary on each call, filled from PlayerPrefs at that moment with
        // nineteen settings; Auto_Play and Long_Zoom are not among them.
        Dictionary<string, int> param = new Dictionary<string, int>();
        param["진동"] = Vibration;
        param["채팅알림"] = Chat_Notification;
        param["바닥클릭이동"] = Floor_Click_Move;
        param["파티초대"] = Party_Invite;
        param["스킬위치변경"] = Avoid_Skill_Position;
        param["조이스틱영역"] = Joystic_Dynamic_Area;
        param["셰이더예열"] = Shader_Warmup;
        param["자동투기장"] = Auto_Arena;
        param["자동공성"] = Auto_Siege;
        param["그래픽품질"] = Graphics_quality;
        param["그래픽프레임"] = Graphics_frame;
        param["안티앨리어싱"] = Anti_Aliasing;
        param["블룸"] = Fast_Bloom;
        param["그림자"] = Shadow;
        param["데미지표시"] = Damage;
        param["안개"] = Fog;
        param["배경음"] = Bgm;
        param["효과음"] = Fx_sound;
        param["음성"] = Voice;
        return param;
    }

    /// <summary>
    /// Measures the frame rate over 30 frames, sets quality and frame options from it and the
    /// device memory, then hides the indicator that the settings screen showed.
    /// </summary>
    public void CheckDevicePerformance()
    {
        StartCoroutine(MeasurePerformance());
    }

    IEnumerator MeasurePerformance()
    {
        const int frames = 30;
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames; i++)
            yield return null;
        watch.Stop();

        // Each yield return null waits one frame, so fps is 30 frames divided by the elapsed time:
        // 0.6 seconds gives 50. The Max keeps a zero elapsed time from dividing by zero, which
        // caps fps at 30000.
        double fps = frames / System.Math.Max(watch.Elapsed.TotalSeconds, 0.001);
        int memory = SingletonBase<NativeManager>.Inst.GetTotalMemory();

        GRAPHICS_QUALITY quality;
        // Memory gates only the two top tiers. Example: fps 50 with memory 4000 fails VERY_HIGH on
        // fps and gets HIGH; fps 60 with memory 1500 fails both memory checks and gets MEDIUM.
        if (fps >= 55 && memory >= 3000) quality = GRAPHICS_QUALITY.VERY_HIGH;
        else if (fps >= 45 && memory >= 2000) quality = GRAPHICS_QUALITY.HIGH;
        else if (fps >= 30) quality = GRAPHICS_QUALITY.MEDIUM;
        else quality = GRAPHICS_QUALITY.LOW;

        // Frame options use their own thresholds: 60 fps gives 0 (60), 50 gives 1 (45) and 35
        // gives 2 (30).
        Graphics_frame = fps >= 55 ? 0 : (fps >= 40 ? 1 : 2);
        // Frame is set first, so ApplyGraphics runs once with the old quality. It runs again from
        // the quality setter, which also raises On_Graphics_Quality_Change.
        Graphics_quality = (int)quality;

        SingletonBase<NativeManager>.Inst.HideIndicator();
    }
}

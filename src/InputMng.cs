/*
 * Polls rebindable axes and keys once per frame into public fields that other code reads. Each
 * binding and axis weight is read from PlayerPrefs through its property on every access. Because
 * of this, Update reloads them all each frame, and a new binding takes effect on the next frame.
 * Button names are parsed into KeyCode values, and a name that does not parse becomes
 * KeyCode.None. GetInputAxis and GetInputButton ignore the bindings and report the first axis or
 * key that is active right now.
 */
using System;
using UnityEngine;

/// <summary>
/// Game pad and keyboard input read each frame. Axes are input-axis names and buttons KeyCode
/// names; both can be rebound (UIInputCustomize) and are kept in PlayerPrefs ("Input.<name>").
/// Each axis has a weight (its sign inverts it). Disabled, every value reads as released.
/// </summary>
public class InputMng : SingletonBase<InputMng>
{
    /// <summary>
    /// Scan order for GetInputAxis: when several axes are pushed, the one listed first wins.
    /// </summary>
    static readonly string[] Axes = { "Horizontal", "Vertical", "Axis 3", "Axis 4", "Axis 5", "Axis 6", "Axis 7", "Axis 8", "Axis 9", "Axis 10" };
    /// <summary>
    /// An axis counts as pushed when its absolute value is at or above this, so -0.6 qualifies and
    /// 0.4 does not.
    /// </summary>
    const float AxisThreshold = 0.5f;

    /// <summary>
    /// Weighted axis values from the latest Update; for example, a raw 0.8 with weight -1 is stored
    /// as -0.8.
    /// </summary>
    public float horizontal_l, vertical_l, horizontal_r, vertical_r;
    public bool is_joystic_L_1, is_joystic_R_1;
    /// <summary>
    /// is_key_E and is_key_Q are held states, while is_key_down_R is true only in the frame R goes
    /// down.
    /// </summary>
    public bool is_key_E, is_key_Q, is_key_down_R;
    public bool is_key_1, is_key_2, is_key_3, is_key_4, is_key_5;
    public bool is_key_up_1, is_key_up_2, is_key_up_3, is_key_up_4, is_key_up_5;

    /// <summary>
    /// A stored binding overrides the default, and every entry is stored under the "Input." prefix.
    /// </summary>
    static string LoadKey(string name, string defaultValue) { return PlayerPrefs.GetString("Input." + name, defaultValue); }
    static void StoreKey(string name, string value)
    {
        PlayerPrefs.SetString("Input." + name, value);
        // Saving on each set writes the prefs out at once instead of waiting for the application
        // to quit.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// The weight defaults to 1, which leaves an axis unchanged until it is changed.
    /// </summary>
    static float LoadWeight(string name) { return PlayerPrefs.GetFloat("Input." + name, 1f); }
    static void StoreWeight(string name, float value)
    {
        PlayerPrefs.SetFloat("Input." + name, value);
        PlayerPrefs.Save();
    }

    public string Key_Horizontal_L { get { return LoadKey("Key_Horizontal_L", "Horizontal"); } set { StoreKey("Key_Horizontal_L", value); } }
    public string Key_Vertical_L { get { return LoadKey("Key_Vertical_L", "Vertical"); } set { StoreKey("Key_Vertical_L", value); } }
    public string Key_Horizontal_R { get { return LoadKey("Key_Horizontal_R", "Axis 4"); } set { StoreKey("Key_Horizontal_R", value); } }
    public string Key_Vertical_R { get { return LoadKey("Key_Vertical_R", "Axis 5"); } set { StoreKey("Key_Vertical_R", value); } }
    public string Key_Horizontal_B { get { return LoadKey("Key_Horizontal_B", "Axis 6"); } set { StoreKey("Key_Horizontal_B", value); } }
    public string Key_Vertical_B { get { return LoadKey("Key_Vertical_B", "Axis 7"); } set { StoreKey("Key_Vertical_B", value); } }

    /// <summary>
    /// Defaults are KeyCode names, the same form that Key parses back, for example "Alpha1" for the
    /// 1 key.
    /// </summary>
    public string Key_E { get { return LoadKey("Key_E", KeyCode.E.ToString()); } set { StoreKey("Key_E", value); } }
    public string Key_Q { get { return LoadKey("Key_Q", KeyCode.Q.ToString()); } set { StoreKey("Key_Q", value); } }
    public string Key_R { get { return LoadKey("Key_R", KeyCode.R.ToString()); } set { StoreKey("Key_R", value); } }
    public string Key_1 { get { return LoadKey("Key_1", KeyCode.Alpha1.ToString()); } set { StoreKey("Key_1", value); } }
    public string Key_2 { get { return LoadKey("Key_2", KeyCode.Alpha2.ToString()); } set { StoreKey("Key_2", value); } }
    public string Key_3 { get { return LoadKey("Key_3", KeyCode.Alpha3.ToString()); } set { StoreKey("Key_3", value); } }
    public string Key_4 { get { return LoadKey("Key_4", KeyCode.Alpha4.ToString()); } set { StoreKey("Key_4", value); } }
    public string Key_5 { get { return LoadKey("Key_5", KeyCode.Alpha5.ToString()); } set { StoreKey("Key_5", value); } }

    public float Weight_Horizontal_L { get { return LoadWeight("Weight_Horizontal_L"); } set { StoreWeight("Weight_Horizontal_L", value); } }
    public float Weight_Vertical_L { get { return LoadWeight("Weight_Vertical_L"); } set { StoreWeight("Weight_Vertical_L", value); } }
    public float Weight_Horizontal_R { get { return LoadWeight("Weight_Horizontal_R"); } set { StoreWeight("Weight_Horizontal_R", value); } }
    public float Weight_Vertical_R { get { return LoadWeight("Weight_Vertical_R"); } set { StoreWeight("Weight_Vertical_R", value); } }
    public float Weight_Horizontal_B { get { return LoadWeight("Weight_Horizontal_B"); } set { StoreWeight("Weight_Horizontal_B", value); } }
    public float Weight_Vertical_B { get { return LoadWeight("Weight_Vertical_B"); } set { StoreWeight("Weight_Vertical_B", value); } }

    static float Axis(string name, float weight)
    {
        // An empty binding gives 0 without querying Input.
        return string.IsNullOrEmpty(name) ? 0f : Input.GetAxis(name) * weight;
    }

    static KeyCode Key(string name)
    {
        KeyCode code;
        // Enum.TryParse is case-sensitive here and also accepts numeric strings as raw enum
        // values; anything else maps to None.
        return Enum.TryParse(name, out code) ? code : KeyCode.None;
    }

    void Update()
    {
        // Each property call reads PlayerPrefs, so bindings and weights are fetched fresh every
        // frame.
        horizontal_l = Axis(Key_Horizontal_L, Weight_Horizontal_L);
        vertical_l = Axis(Key_Vertical_L, Weight_Vertical_L);
        horizontal_r = Axis(Key_Horizontal_R, Weight_Horizontal_R);
        vertical_r = Axis(Key_Vertical_R, Weight_Vertical_R);

        // These two joystick buttons are fixed and do not go through the rebinding.
        is_joystic_L_1 = Input.GetKey(KeyCode.JoystickButton4);
        is_joystic_R_1 = Input.GetKey(KeyCode.JoystickButton5);

        is_key_E = Input.GetKey(Key(Key_E));
        is_key_Q = Input.GetKey(Key(Key_Q));
        is_key_down_R = Input.GetKeyDown(Key(Key_R));

        // Each number key is parsed once and then used for both its down check and its up check.
        KeyCode k1 = Key(Key_1), k2 = Key(Key_2), k3 = Key(Key_3), k4 = Key(Key_4), k5 = Key(Key_5);
        // Down and up flags are true only in the single frame of the change, so a reader that
        // skips a frame misses the press.
        is_key_1 = Input.GetKeyDown(k1);
        is_key_2 = Input.GetKeyDown(k2);
        is_key_3 = Input.GetKeyDown(k3);
        is_key_4 = Input.GetKeyDown(k4);
        is_key_5 = Input.GetKeyDown(k5);
        is_key_up_1 = Input.GetKeyUp(k1);
        is_key_up_2 = Input.GetKeyUp(k2);
        is_key_up_3 = Input.GetKeyUp(k3);
        is_key_up_4 = Input.GetKeyUp(k4);
        is_key_up_5 = Input.GetKeyUp(k5);
    }

    void OnDisable()
    {
        // Zeroing here keeps stale presses from lingering while Update is not running.
        horizontal_l = vertical_l = horizontal_r = vertical_r = 0f;
        is_joystic_L_1 = is_joystic_R_1 = is_key_E = is_key_Q = is_key_down_R = false;
        is_key_1 = is_key_2 = is_key_3 = is_key_4 = is_key_5 = false;
        is_key_up_1 = is_key_up_2 = is_key_up_3 = is_key_up_4 = is_key_up_5 = false;
    }

    /// <summary>
    /// The name of an axis pushed past half way this frame, or an empty string.
    /// </summary>
    public string GetInputAxis()
    {
        // Reads the fixed Axes list rather than the bindings, with the raw value and no weight
        // applied.
        foreach (string axis in Axes)
        {
            if (Mathf.Abs(Input.GetAxis(axis)) >= AxisThreshold)
                return axis;
        }
        return string.Empty;
    }

    /// <summary>
    /// The name of a key pressed this frame, or an empty string.
    /// </summary>
    public string GetInputButton()
    {
        // Walks the whole KeyCode enum in value order, so when several keys go down in one frame
        // the lowest code is returned.
        foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
        {
            // None is skipped so that it is never returned as a pressed key.
            if (code != KeyCode.None && Input.GetKeyDown(code))
                return code.ToString();
        }
        return string.Empty;
    }
}

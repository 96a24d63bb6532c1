/*
 * Shows and edits the input bindings held by the InputMng singleton: six axis slots, each with an
 * invert weight, and eight button slots. Awake passes every current weight and binding through the
 * setter methods so the toggles and labels match InputMng. While a slot's toggle is checked,
 * Update polls InputMng for the raw axis or button name pressed and assigns it to that slot,
 * swapping with any slot that already uses that name. InputMng's behaviour is disabled while this
 * screen is enabled and is turned back on when the screen is disabled.
 */
using UnityEngine;

/// <summary>
/// Input customize script.
/// </summary>
public class UIInputCustomize : UIBase
{
	/// <summary>
	/// Values 0 to 5 are used directly as indices into txt_axises and into the axis and axis weight
	/// toggle tabs, so the declaration order must match those arrays; NONE means no slot.
	/// </summary>
	private enum KEY_AXIS : int
	{
		NONE = -1,
		HORIZONTAL_L = 0,
		VERTICAL_L,
		HORIZONTAL_R,
		VERTICAL_R,
        HORIZONTAL_B,
        VERTICAL_B
	}
	/// <summary>
	/// Values 0 to 7 index txt_buttons and the button toggle tab in declaration order; NONE means
	/// no slot.
	/// </summary>
	private enum KEY_BUTTON : int
	{
		NONE = -1,
		KEY_E = 0,
		KEY_Q,
		KEY_R,
        KEY_1,
        KEY_2,
        KEY_3,
        KEY_4,
        KEY_5,
	}

	public UILabel txt_input_axis;
	public UILabel txt_input_button;

	public UILabel[] txt_axises;
	public UILabel[] txt_buttons;

	public UIToggleTab toggle_tab_axis_weight;
	public UIToggleTab toggle_tab_axis;
	public UIToggleTab toggle_tab_button;

	/// <summary>
	/// Index of the axis slot waiting for new input, as reported by the axis toggle tab; any
	/// negative value means none, and Update checks for that before rebinding. Only
	/// OnAxisToggleChange changes it.
	/// </summary>
	private int enable_axis = -1;
	/// <summary>
	/// Same as enable_axis, for the button slots; only OnButtonToggleChange changes it.
	/// </summary>
	private int enable_button = -1;

	private void Awake()
	{
		m_UIID = UIMng.UIID.INPUT_CUSTOMIZE;
		
		// Passing each weight back through the setter writes the same value to InputMng and checks
		// the matching weight toggle when the weight is negative.
		SetAxisWeightValue(KEY_AXIS.HORIZONTAL_L, SingletonBase<InputMng>.Inst.Weight_Horizontal_L);
		SetAxisWeightValue(KEY_AXIS.VERTICAL_L, SingletonBase<InputMng>.Inst.Weight_Vertical_L);
		SetAxisWeightValue(KEY_AXIS.HORIZONTAL_R, SingletonBase<InputMng>.Inst.Weight_Horizontal_R);
		SetAxisWeightValue(KEY_AXIS.VERTICAL_R, SingletonBase<InputMng>.Inst.Weight_Vertical_R);
        SetAxisWeightValue(KEY_AXIS.HORIZONTAL_B, SingletonBase<InputMng>.Inst.Weight_Horizontal_B);
        SetAxisWeightValue(KEY_AXIS.VERTICAL_B, SingletonBase<InputMng>.Inst.Weight_Vertical_B);

		// Each binding is written back unchanged and copied to its label; a slot whose binding
		// StringMng.IsEmpty reports as empty keeps its label as it is.
		SetAxisText(KEY_AXIS.HORIZONTAL_L, SingletonBase<InputMng>.Inst.Key_Horizontal_L);
		SetAxisText(KEY_AXIS.VERTICAL_L, SingletonBase<InputMng>.Inst.Key_Vertical_L);
		SetAxisText(KEY_AXIS.HORIZONTAL_R, SingletonBase<InputMng>.Inst.Key_Horizontal_R);
		SetAxisText(KEY_AXIS.VERTICAL_R, SingletonBase<InputMng>.Inst.Key_Vertical_R);
        SetAxisText(KEY_AXIS.HORIZONTAL_B, SingletonBase<InputMng>.Inst.Key_Horizontal_B);
        SetAxisText(KEY_AXIS.VERTICAL_B, SingletonBase<InputMng>.Inst.Key_Vertical_B);

		SetButtonText(KEY_BUTTON.KEY_E, SingletonBase<InputMng>.Inst.Key_E);
		SetButtonText(KEY_BUTTON.KEY_Q, SingletonBase<InputMng>.Inst.Key_Q);
		SetButtonText(KEY_BUTTON.KEY_R, SingletonBase<InputMng>.Inst.Key_R);
        SetButtonText(KEY_BUTTON.KEY_1, SingletonBase<InputMng>.Inst.Key_1);
        SetButtonText(KEY_BUTTON.KEY_2, SingletonBase<InputMng>.Inst.Key_2);
        SetButtonText(KEY_BUTTON.KEY_3, SingletonBase<InputMng>.Inst.Key_3);
        SetButtonText(KEY_BUTTON.KEY_4, SingletonBase<InputMng>.Inst.Key_4);
        SetButtonText(KEY_BUTTON.KEY_5, SingletonBase<InputMng>.Inst.Key_5);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// InputMng stays disabled for as long as this screen is enabled; OnDisable turns it back
		// on, so both overrides must stay paired.
		Behaviour component = (Behaviour)SingletonBase<InputMng>.Inst;
		component.enabled = false;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Behaviour component = (Behaviour)SingletonBase<InputMng>.Inst;
		component.enabled = true;
	}

	private void Update()
	{
		// Raw name of the axis pressed this frame, read from InputMng even while its behaviour is
		// disabled; an empty string means nothing was pressed.
		string input_axis = SingletonBase<InputMng>.Inst.GetInputAxis();
		
		if (enable_axis >= 0 && input_axis != string.Empty)
		{
			KEY_AXIS before_enable_key_axis = (KEY_AXIS)enable_axis;
			// Finds which slot already holds the pressed name. Example: HORIZONTAL_L is selected
			// and holds "X", and the press is "Y", which is bound to VERTICAL_R; VERTICAL_R then
			// gets "X" and HORIZONTAL_L gets "Y". If no slot holds "Y", GetAxisKey returns NONE,
			// the first SetAxisText call does nothing, and only the selected slot changes.
			KEY_AXIS key_axis_value = GetAxisKey(input_axis);
			// Pressing the name the selected slot already has leaves the bindings alone but still
			// unchecks the toggle below.
			if (before_enable_key_axis != key_axis_value)
			{
				string before_text = GetAxisText(before_enable_key_axis);
				string cur_text = input_axis;
				
				SetAxisText(key_axis_value, before_text);
				SetAxisText(before_enable_key_axis, cur_text);
			}
			if (toggle_tab_axis)
			{
				// Unchecks the selected slot's toggle once a press has been handled; enable_axis
				// is not reset in this method.
				toggle_tab_axis.SetUIToggleCheck(enable_axis, false);
			}
		}

		string input_button = SingletonBase<InputMng>.Inst.GetInputButton();
		
		// Button rebinding follows the same swap rules as the axis block above, using GetButtonKey
		// and SetButtonText.
		if (enable_button >= 0 && input_button != string.Empty)
		{
			KEY_BUTTON before_enable__key_buttonButton = (KEY_BUTTON)enable_button;
			KEY_BUTTON key_button_value = GetButtonKey(input_button);
			if (before_enable__key_buttonButton != key_button_value)
			{
				string before_text = GetButtonText(before_enable__key_buttonButton);
				string cur_text = input_button;
				
				SetButtonText(key_button_value, before_text);
				SetButtonText(before_enable__key_buttonButton, cur_text);
			}
			if (toggle_tab_button)
			{
				toggle_tab_button.SetUIToggleCheck(enable_button, false);
			}
		}
		
		
		if (txt_input_axis)
		{
			// Shows the raw input of this frame, which may be empty, whether or not a slot is
			// selected.
			txt_input_axis.text = input_axis;
		}
		if (txt_input_button)
		{
			txt_input_button.text = input_button;
		}
	}

	/// <summary>
	/// On event axis weight toggle change.
	/// </summary>
	public void OnAxisWeightToggleChange()
	{
		// UIToggle.current is the toggle that raised the event; its position in
		// toggle_tab_axis_weight is cast to KEY_AXIS, so the tab's toggle order must follow the
		// enum.
		UIToggle toggle = UIToggle.current;
		if (toggle_tab_axis_weight  == null || toggle == null)
		{
			return;
		}
		bool toggle_value = toggle.value;
		KEY_AXIS key_axis = (KEY_AXIS)toggle_tab_axis_weight.GetIndex(toggle);
		// Checked means inverted: true becomes a weight of -1 and false becomes 1.
		SetAxisWeightValue(key_axis, toggle_value);
	}

	/// <summary>
	/// On event axis toggle change.
	/// </summary>
	public void OnAxisToggleChange()
	{
		if (toggle_tab_axis == null)
		{
			return;
		}
		// Stores whatever index the tab reports as checked, so a negative result turns off axis
		// rebinding in Update.
		enable_axis = toggle_tab_axis.GetUIToggleChecked();
	}

	/// <summary>
	/// On event button toggle change.
	/// </summary>
	public void OnButtonToggleChange()
	{
		if (toggle_tab_button == null)
		{
			return;
		}
		enable_button = toggle_tab_button.GetUIToggleChecked();
	}

	/// <summary>
	/// Sets the axis weight value.
	/// </summary>
	/// <param name="key_axis">Key axis.</param>
	/// <param name="value">If set to <c>true</c> value.</param>
	private void SetAxisWeightValue(KEY_AXIS key_axis, bool value)
	{
		// Example: true stores -1.0 and false stores 1.0; the float overload then sets the toggle
		// state again from the sign.
		SetAxisWeightValue(key_axis, value ? -1.0f : 1.0f);
	}
	/// <summary>
	/// Sets the axis weight value.
	/// </summary>
	/// <param name="key_axis">Key axis.</param>
	/// <param name="value">Value.</param>
	private void SetAxisWeightValue(KEY_AXIS key_axis, float value)
	{
		// NONE is ignored before anything is written, so the index below is never -1.
		if (key_axis == KEY_AXIS.NONE)
		{
			return;
		}

		switch (key_axis)
		{
		case KEY_AXIS.HORIZONTAL_L: SingletonBase<InputMng>.Inst.Weight_Horizontal_L = value; break;
		case KEY_AXIS.VERTICAL_L:   SingletonBase<InputMng>.Inst.Weight_Vertical_L = value; break;
		case KEY_AXIS.HORIZONTAL_R: SingletonBase<InputMng>.Inst.Weight_Horizontal_R = value; break;
		case KEY_AXIS.VERTICAL_R:   SingletonBase<InputMng>.Inst.Weight_Vertical_R = value; break;
        case KEY_AXIS.HORIZONTAL_B: SingletonBase<InputMng>.Inst.Weight_Horizontal_B = value; break;
        case KEY_AXIS.VERTICAL_B: SingletonBase<InputMng>.Inst.Weight_Vertical_B = value; break;
		}

		int index = (int)key_axis;
		if (toggle_tab_axis_weight)
		{
			// The toggle shows as checked for any negative weight, not only -1.
			toggle_tab_axis_weight.SetUIToggleCheck(index, value < 0.0f);
		}
	}

	/// <summary>
	/// Gets the axis key.
	/// </summary>
	/// <returns>The axis key.</returns>
	/// <param name="text">Text.</param>
	private KEY_AXIS GetAxisKey(string text)
	{
		// Slots are tested in enum order and the first match wins, so if two slots share a name
		// the earlier slot is returned; an unmatched name gives NONE.
		if (text == SingletonBase<InputMng>.Inst.Key_Horizontal_L)
		{
			return KEY_AXIS.HORIZONTAL_L;
		}
		else if (text == SingletonBase<InputMng>.Inst.Key_Vertical_L)
		{
			return KEY_AXIS.VERTICAL_L;
		}
		else if (text == SingletonBase<InputMng>.Inst.Key_Horizontal_R)
		{
			return KEY_AXIS.HORIZONTAL_R;
		}
		else if (text == SingletonBase<InputMng>.Inst.Key_Vertical_R)
		{
			return KEY_AXIS.VERTICAL_R;
		}
        else if (text == SingletonBase<InputMng>.Inst.Key_Horizontal_B)
        {
            return KEY_AXIS.HORIZONTAL_B;
        }
        else if (text == SingletonBase<InputMng>.Inst.Key_Vertical_B)
        {
            return KEY_AXIS.VERTICAL_B;
        }
		return KEY_AXIS.NONE;
	}

	/// <summary>
	/// Gets the axis value.
	/// </summary>
	/// <returns>The axis value.</returns>
	/// <param name="key_axis">Key axis.</param>
	private string GetAxisText(KEY_AXIS key_axis)
	{
		// NONE, or any value outside the switch, returns an empty string.
		string text = string.Empty;
		switch (key_axis)
		{
		case KEY_AXIS.HORIZONTAL_L: text = SingletonBase<InputMng>.Inst.Key_Horizontal_L; break;
		case KEY_AXIS.VERTICAL_L:   text = SingletonBase<InputMng>.Inst.Key_Vertical_L; break;
		case KEY_AXIS.HORIZONTAL_R: text = SingletonBase<InputMng>.Inst.Key_Horizontal_R; break;
		case KEY_AXIS.VERTICAL_R:   text = SingletonBase<InputMng>.Inst.Key_Vertical_R; break;
        case KEY_AXIS.HORIZONTAL_B: text = SingletonBase<InputMng>.Inst.Key_Horizontal_B; break;
        case KEY_AXIS.VERTICAL_B: text = SingletonBase<InputMng>.Inst.Key_Vertical_B; break;
		}
		return text;
	}

	/// <summary>
	/// Sets the axis value.
	/// </summary>
	/// <param name="key_axis">Key axis.</param>
	/// <param name="text">Text.</param>
	private void SetAxisText(KEY_AXIS key_axis, string text)
	{
		// Empty text is rejected, so this method can never clear a slot; NONE is rejected before
		// its -1 can reach the array index.
		if (key_axis == KEY_AXIS.NONE || StringMng.IsEmpty(text))
		{
			return;
		}
		switch (key_axis)
		{
		case KEY_AXIS.HORIZONTAL_L: SingletonBase<InputMng>.Inst.Key_Horizontal_L = text; break;
		case KEY_AXIS.VERTICAL_L:   SingletonBase<InputMng>.Inst.Key_Vertical_L = text; break;
		case KEY_AXIS.HORIZONTAL_R: SingletonBase<InputMng>.Inst.Key_Horizontal_R = text; break;
		case KEY_AXIS.VERTICAL_R:   SingletonBase<InputMng>.Inst.Key_Vertical_R = text; break;
        case KEY_AXIS.HORIZONTAL_B: SingletonBase<InputMng>.Inst.Key_Horizontal_B = text; break;
        case KEY_AXIS.VERTICAL_B: SingletonBase<InputMng>.Inst.Key_Vertical_B = text; break;
		}
		
		int index = (int)key_axis;
		// txt_axises needs an entry for every slot index from 0 to 5; a shorter array throws,
		// while a null or destroyed label is simply skipped.
		if (txt_axises[index])
		{
			txt_axises[index].text = text;
		}
	}

	/// <summary>
	/// Gets the button key.
	/// </summary>
	/// <returns>The button key.</returns>
	/// <param name="text">Text.</param>
	private KEY_BUTTON GetButtonKey(string text)
	{
		// Same first-match lookup as GetAxisKey, in enum order, returning NONE when no button
		// holds the name.
		if (text == SingletonBase<InputMng>.Inst.Key_E)
		{
			return KEY_BUTTON.KEY_E;
		}
		else if (text == SingletonBase<InputMng>.Inst.Key_Q)
		{
			return KEY_BUTTON.KEY_Q;
		}
		else if (text == SingletonBase<InputMng>.Inst.Key_R)
		{
			return KEY_BUTTON.KEY_R;
		}
        else if (text == SingletonBase<InputMng>.Inst.Key_1)
        {
            return KEY_BUTTON.KEY_1;
        }
        else if (text == SingletonBase<InputMng>.Inst.Key_2)
        {
            return KEY_BUTTON.KEY_2;
        }
        else if (text == SingletonBase<InputMng>.Inst.Key_3)
        {
            return KEY_BUTTON.KEY_3;
        }
        else if (text == SingletonBase<InputMng>.Inst.Key_4)
        {
            return KEY_BUTTON.KEY_4;
        }
        else if (text == SingletonBase<InputMng>.Inst.Key_5)
        {
            return KEY_BUTTON.KEY_5;
        }
		return KEY_BUTTON.NONE;
	}

	/// <summary>
	/// Gets the button value.
	/// </summary>
	/// <returns>The button value.</returns>
	/// <param name="key_button">Key button.</param>
	private string GetButtonText(KEY_BUTTON key_button)
	{
		string text = string.Empty;
		switch (key_button)
		{
		case KEY_BUTTON.KEY_E: text = SingletonBase<InputMng>.Inst.Key_E; break;
		case KEY_BUTTON.KEY_Q: text = SingletonBase<InputMng>.Inst.Key_Q; break;
		case KEY_BUTTON.KEY_R: text = SingletonBase<InputMng>.Inst.Key_R; break;
        case KEY_BUTTON.KEY_1: text = SingletonBase<InputMng>.Inst.Key_1; break;
        case KEY_BUTTON.KEY_2: text = SingletonBase<InputMng>.Inst.Key_2; break;
        case KEY_BUTTON.KEY_3: text = SingletonBase<InputMng>.Inst.Key_3; break;
        case KEY_BUTTON.KEY_4: text = SingletonBase<InputMng>.Inst.Key_4; break;
        case KEY_BUTTON.KEY_5: text = SingletonBase<InputMng>.Inst.Key_5; break;
		}
		return text;
	}

	private void SetButtonText(KEY_BUTTON key_button, string text)
	{
		// NONE and empty text are ignored, as in SetAxisText.
		if (key_button == KEY_BUTTON.NONE || StringMng.IsEmpty(text))
		{
			return;
		}
		switch (key_button)
		{
		case KEY_BUTTON.KEY_E: SingletonBase<InputMng>.Inst.Key_E = text; break;
		case KEY_BUTTON.KEY_Q: SingletonBase<InputMng>.Inst.Key_Q = text; break;
		case KEY_BUTTON.KEY_R: SingletonBase<InputMng>.Inst.Key_R = text; break;
        case KEY_BUTTON.KEY_1: SingletonBase<InputMng>.Inst.Key_1 = text; break;
        case KEY_BUTTON.KEY_2: SingletonBase<InputMng>.Inst.Key_2 = text; break;
        case KEY_BUTTON.KEY_3: SingletonBase<InputMng>.Inst.Key_3 = text; break;
        case KEY_BUTTON.KEY_4: SingletonBase<InputMng>.Inst.Key_4 = text; break;
        case KEY_BUTTON.KEY_5: SingletonBase<InputMng>.Inst.Key_5 = text; break;
		}
		int index = (int)key_button;
		// txt_buttons must have an entry for each index from 0 to 7; null or destroyed labels are
		// skipped.
		if (txt_buttons[index])
		{
			txt_buttons[index].text = text;
		}
	}

	/// <summary>
	/// Check Joystic connect.
	/// </summary>
	/// <returns><c>true</c>, if a joystick is connected, <c>false</c> otherwise.</returns>
	private bool IsJoysticConnect()
	{
		// Returns true at the first joystick name that StringMng.IsEmpty does not report as empty;
		// an empty array, or one holding only empty names, gives false.
		string[] names = Input.GetJoystickNames();
		foreach (string name in names)
		{
			if (!StringMng.IsEmpty(name))
			{
				return true;
			}
		}
		
		return false;
	}
}

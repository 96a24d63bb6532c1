using UnityEngine;

public class UIToggleTab : MonoBehaviour
{
	public UIToggle[] ui_toggle = new UIToggle[0];

	public int GetIndex(UIToggle toggle)
	{
		return System.Array.IndexOf(ui_toggle, toggle);
	}

	// Inside a toggle's change event (check_current) only the toggle being checked counts, so the event of the one
	// being unchecked reads -1.
	public int GetUIToggleChecked(bool check_current = true)
	{
		if (check_current && UIToggle.current != null)
		{
			int index = GetIndex(UIToggle.current);
			if (index >= 0)
				return UIToggle.current.value ? index : -1;
		}
		for (int i = 0; i < ui_toggle.Length; ++i)
		{
			if (ui_toggle[i] && ui_toggle[i].value)
				return i;
		}
		return -1;
	}

	public void SetUIToggleCheck(int index, bool value = true)
	{
		if (0 <= index && index < ui_toggle.Length && ui_toggle[index])
			ui_toggle[index].value = value;
	}
}

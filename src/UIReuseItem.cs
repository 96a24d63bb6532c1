using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of a UIReuseTable; the row's own script fills it through _UpdateReuseItem, else through its UpdateReuseItem
/// message.
/// </summary>
public class UIReuseItem : MonoBehaviour
{
	public delegate void UpdateReuseItem(object arg);

	public UpdateReuseItem _UpdateReuseItem;
	[HideInInspector] public int index = -1;

	// arg is List<object>{ UIReuseTable table, int index, bool reset }.
	public void UpdateItem(UIReuseTable table, int _index, bool reset)
	{
		index = _index;
		List<object> arg = new List<object> { table, _index, reset };
		if (_UpdateReuseItem != null)
			_UpdateReuseItem(arg);
		else
			SendMessage("UpdateReuseItem", arg, SendMessageOptions.DontRequireReceiver);
	}
}

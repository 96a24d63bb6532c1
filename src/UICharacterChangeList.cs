using UnityEngine;
using System.Collections.Generic;

// ui character change를 관리
public class UICharacterChangeList : MonoBehaviour
{
	/// <summary>
	/// The manager fills entries 0 and 1, so a list prefab needs at least two bars.
	/// </summary>
	public List<UICharacterChange> ui_character_changes;
}

/*
 * Holds the stage buttons of one list, assigned in the inspector.
 */
using UnityEngine;

public class UINewStageButtonList : MonoBehaviour
{
	public UINewStageButton[] ui_StageButton;
}

/*
 * Holds public select and unselect methods that do nothing when called.
 */
using UnityEngine;

public class UICharacterSelectTest : MonoBehaviour {

	// 선택
	public void CharacterSelect()
	{
	}

	// 선택해제
	public void CharacterUnSelect()
	{
	}


}

/*
 * Holds two GameObject references, ShowPos and Wating, and has no behaviour of its own.
 */
using UnityEngine;

public class TutorialCharacterPos : MonoBehaviour {

	public GameObject		ShowPos;
	public GameObject		Wating;

}

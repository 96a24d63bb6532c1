using UnityEngine;
using System.Collections;

public class ApplicationQuit : MonoBehaviour {

	public float delay;

	IEnumerator Start() {
		// Uses scaled time, so a zero Time.timeScale delays quitting.
		yield return new WaitForSeconds(delay);
		// Ignored when playing in the Editor.
		Application.Quit();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

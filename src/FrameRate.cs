using UnityEngine;

public class FrameRate : MonoBehaviour {

	public int framerate = 30;
	// Use this for initialization
	void Start () {
	
		Application.targetFrameRate = framerate;
		// With vSync on, targetFrameRate is ignored.
		QualitySettings.vSyncCount = 0;  // VSync must be disabled
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

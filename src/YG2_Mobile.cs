using UnityEngine;

public class YG2_Mobile : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// Stops the device screen from dimming or locking while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// Update is called once per frame
	void Update()
	{
	}
}

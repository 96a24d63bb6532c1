using UnityEngine;

/// <summary>
/// Empty scene component; its Start and Update do nothing.
/// </summary>
public class PatchScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Empty component with no fields or behaviour.
/// </summary>
public class UIMonsterMake : MonoBehaviour {

#region FRAMEWORK
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
       
    }
#endregion
   
}

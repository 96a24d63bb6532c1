using UnityEngine;
using System.Collections;

public class UITimeActive : MonoBehaviour
{
	public float	delay = 0.0f;
	public GameObject[]		targets = null;
	public bool		enable_execute = true;
	public bool		disable_execute = true;
	public bool		active = true;

	void OnEnable()
	{
		if(enable_execute)
		{
			// The string form lets the running delay be stopped before a new one starts.
			StopCoroutine("Execute");
			StartCoroutine("Execute", active);
		}
	}

	void OnDisable()
	{
		if(disable_execute)
		{
			StopCoroutine("Execute");
			// On disable, targets receive the opposite of active after the delay,
			// or at once when the object itself is inactive and cannot run a coroutine.
			if(gameObject.activeInHierarchy)
				StartCoroutine("Execute", !active);
			else if(targets != null)
			{
				for(int i = 0; i < targets.Length; i++)
					targets[i].SetActive(!active);
			}
		}
	}

	IEnumerator Execute(bool final_active)
	{
		yield return new WaitForSeconds(delay);

		if(targets == null || targets.Length == 0)
			yield break;

		for(int i = 0; i < targets.Length; i++)
		{
			targets[i].SetActive(final_active);
		}
	}
}

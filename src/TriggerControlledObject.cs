/*
 * Shows or hides a set of objects when a collider passing IsPossible enters or stays in the
 * trigger; the current player is not required.
 */
using UnityEngine;

public class TriggerControlledObject : TriggerControlledBase
{
	//-------------------------------------------------------------------------------------------
	public GameObject[]			m_Target = null;
	public bool					m_active = false;

	//-------------------------------------------------------------------------------------------
	void OnTriggerEnter(Collider other)
	{
		Contact(other);						
	}
	//-------------------------------------------------------------------------------------------
	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}
	//-------------------------------------------------------------------------------------------
	void Contact(Collider other)
	{
		// An empty target list never fires the trigger.
		if (IsPossible(other) == false || m_Target.Length == 0)
		{
			return;
		}

		OnTrigger();
	}

	//-------------------------------------------------------------------------------------------

	protected override void Apply()
	{
		int length = m_Target.Length;
		for (int i=0; i<length; i++)
		{
			if (m_Target[i] != null)
			{
				// Every non-null target gets the same m_active state; null slots are skipped.
				m_Target[i].gameObject.SetActive(m_active);
			}
		}
			
	}
}

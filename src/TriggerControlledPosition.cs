/*
 * Moves m_Target to the position of m_target_position when an accepted collider enters. Only
 * m_Target is checked before triggering.
 */
using UnityEngine;

public class TriggerControlledPosition : TriggerControlledBase
{
	public Transform m_target_position;
	public GameObject m_Target;
	
	void OnTriggerEnter( Collider other )
	{
		if( IsPossible(other) == false || m_Target == null )
		{
			return;
		}

		OnTrigger();
	}

	protected override void Apply()
	{
		m_Target.transform.position = m_target_position.position;
	}
}

/*
 * Changes game speed when the current player enters. Apply sets m_time_scale, and after
 * m_after_time seconds an Invoke switches to m_after_time_scale.
 */
using UnityEngine;

public class TriggerControlledTimeScale : TriggerControlledBase
{
	public float m_time_scale;
	public float m_after_time;
	public float m_after_time_scale;

	void OnTriggerEnter( Collider other )
	{
		if( IsPossible(other) == false )
		{
			return;
		}

		if( IsCurPlayer(other) == false )
		{
			return;
		}

		OnTrigger();
	}

	protected override void Apply()
	{
		SetTimeScale( m_time_scale );
		// Invoke counts its delay in scaled time, so a slow m_time_scale stretches the real wait.
		Invoke( "SetAfterTimeScale", m_after_time );
	}

	void SetAfterTimeScale()
	{
		SetTimeScale( m_after_time_scale );
	}

	void SetTimeScale( float time_scale )
	{
		Time.timeScale = time_scale;
		// Scales the fixed step from a 0.02 base. For example, a time scale of 0.5 gives 0.01.
		Time.fixedDeltaTime = 0.02f * time_scale;
	}
}

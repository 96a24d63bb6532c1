/*
 * Keeps a registry of triggers keyed by sequential ids and switches them on for stage phases. Add
 * gives each trigger the next id; Del, Find and OnTrigger look triggers up by that id.
 * LoadingComplete, StageReady, StageStart and StageComplete copy the manager's own enabled state
 * onto the triggers flagged for that phase. LoadingComplete also fires START_APPLY triggers.
 * Loading the Lobby scene clears the registry and restarts ids at 0.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class TriggerMng : SingletonBase<TriggerMng> 
{
	uint last_sequecnce_id = 0;
	Dictionary<uint, TriggerControlledBase> triggers = new Dictionary<uint, TriggerControlledBase>();

	public void Init()
	{
		triggers.Clear();
		last_sequecnce_id = 0;
	}

	public void Add( TriggerControlledBase trigger )
	{
		if( trigger == null )
		{
			return;
		}

		// The trigger is stored under the current id before it is incremented, so the first
		// trigger gets 0. Adding the same trigger again gives it a new id.
		triggers[ last_sequecnce_id ] = trigger;

		trigger.m_sequence_id = last_sequecnce_id++;
	}

	public void Del( TriggerControlledBase trigger )
	{
		if( trigger == null )
		{
			return;
		}

		triggers.Remove( trigger.m_sequence_id );		
	}

	public TriggerControlledBase Find( uint sequence_id )
	{
		if( triggers.ContainsKey(sequence_id) == true )
		{
			return triggers[sequence_id];
		}

		return null;
	}

	/// <summary>
	/// Matches the exact type only, so subclasses are excluded. Matches are appended to the
	/// caller's list, and the result tells whether any were added.
	/// </summary>
	public bool Find<T>( Type type, List<T> list ) where T : TriggerControlledBase
	{
		bool result = false;
		foreach( TriggerControlledBase trigger in triggers.Values )
		{
			if( trigger.GetType() == type )
			{
				list.Add( trigger as T );
				result = true;
			}
		}

		return result;
	}

	public void OnTrigger( uint sequence_id )
	{
		TriggerControlledBase component = Find(sequence_id);
		if( component == null )
		{
			return;
		}

		component.OnTrigger();
	}

	public void LoadingComplete()
	{
		foreach( TriggerControlledBase component in triggers.Values)
		{
			if( component )
			{
				if( component.GetState(TriggerControlledBase.STATE.START_ENABLE) == true || component.GetState(TriggerControlledBase.STATE.START_APPLY) == true )
				{
					// Copies the manager's own enabled state rather than forcing true.
					component.enabled = this.enabled;
				}
			}

			// Fires after enabling. Destroyed components fail Unity's bool check and are skipped.
			if( component && component.GetState(TriggerControlledBase.STATE.START_APPLY) == true )
			{
				component.OnTrigger();
			}
		}
	}

	public void StageReady()
	{
		foreach( TriggerControlledBase component in triggers.Values)
		{
			if( component && component.GetState( TriggerControlledBase.STATE.STAGE_READY_ENABLE  ) == true )
			{
				component.enabled = this.enabled;
			}
		}
	}

	public void StageStart()
	{
		foreach( TriggerControlledBase component in triggers.Values )
		{
			if( component && component.GetState( TriggerControlledBase.STATE.STAGE_START_ENABLE  ) == true )
			{
				component.enabled = this.enabled;
			}
		}
	}

	public void StageComplete()
	{
		foreach( TriggerControlledBase component in triggers.Values )
		{
			if( component && component.GetState( TriggerControlledBase.STATE.STAGE_COMPLETE_ENABLE  ) == true )
			{
				component.enabled = this.enabled;
			}
		}
	}

	void OnLevelWasLoaded( int level )
	{
		if( Application.loadedLevelName == SceneChanger.Scene_Number.Lobby.ToString() )
		{
			Init();
		}
	}
}

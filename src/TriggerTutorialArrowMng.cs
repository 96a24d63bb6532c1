/*
 * Collects every TriggerTutorialArrow under this object in Awake, including inactive ones, and
 * when enabled activates the first one whose start condition holds. ActiveTriggerObject stops at
 * that first match and returns whether one was found. DisableTriggerObject removes the arrows of
 * every active trigger, then disables the trigger and deactivates its object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerTutorialArrowMng : MonoBehaviour {
	private List<TriggerTutorialArrow>	trigger_list = new List<TriggerTutorialArrow>();

	// Use this for initialization
	void Awake () {
		Transform[] tr = transform.GetComponentsInChildren<Transform>(true);
		foreach( Transform t in tr){
			TriggerTutorialArrow	trigger = t.GetComponent<TriggerTutorialArrow>();
			if( null != trigger ) trigger_list.Add( trigger );
		}
	}

	void	Start () {
	}
	
	void	OnEnable(){
		ActiveTriggerObject();
	}
	
	public bool ActiveTriggerObject(){
		for( int i = 0; i < trigger_list.Count; ++i ){
			if( null == trigger_list[i] ) continue;

			if( trigger_list[i].CheckStartFlag() ){
				trigger_list[i].gameObject.SetActive( true );
				trigger_list[ i ].enabled = true;
				
				return true;
			}
		}
		
		return false;
	}
	
	public void DisableTriggerObject(){
		for( int i = 0; i < trigger_list.Count; ++i ){
			if( null == trigger_list[i] ) continue;

			if( true == trigger_list[i].gameObject.activeSelf ){
				trigger_list[i].DestroyArrowGroupAll();
				
				trigger_list[ i ].enabled = false;
				trigger_list[i].gameObject.SetActive( false );
			}
		}
	}
}

/*
 * Collects the TriggerTutorial components under this object in Awake, including inactive ones.
 * When enabled, it activates the GameObject of the first enabled component whose CheckFlag passes.
 * Each object's components are checked together. Only when none passes does it call
 * trigger_arrow_mng, so arrow triggers start only while no regular trigger is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerTutorialMng : MonoBehaviour {

	public	TriggerTutorialArrowMng		trigger_arrow_mng;

	private List<TriggerTutorial>		trigger_list = new List<TriggerTutorial>();
		
	void Awake () {
		Transform[] tr = transform.GetComponentsInChildren<Transform>(true);
		foreach( Transform t in tr){
			TriggerTutorial	trigger = t.GetComponent<TriggerTutorial>();
			if( null != trigger ) trigger_list.Add( trigger );
		}

	}

	// Use this for initialization
	void Start () {
	}
	
	void	OnEnable(){
		ActiveTriggerObject();
	}

	public bool ActiveTriggerObject(){
		for( int i = 0; i < trigger_list.Count; ++i ){
			if( null == trigger_list[i] ) continue;
			TriggerTutorial[]		pList = trigger_list[i].GetComponents<TriggerTutorial>();
			for( int j = 0; j < pList.Length; ++j ){

				if( true == pList[j].enabled && true == pList[j].CheckFlag() ){
					trigger_list[i].gameObject.SetActive( true );
					return true;
				}
			}
			
		}

		if( trigger_arrow_mng ) trigger_arrow_mng.ActiveTriggerObject();

		return false;
	}
}

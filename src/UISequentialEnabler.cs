/*
 * Works like the sequential activator but for components. On enable it turns off every listed
 * MonoBehaviour, waits, then re-enables them one at a time. Finally it calls Execute on
 * next_sequentialEnabler, so several enablers can run as a chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISequentialEnabler : MonoBehaviour {

    public List<MonoBehaviour> list_enable = new List<MonoBehaviour>();
    public UISequentialEnabler next_sequentialEnabler;

    public float start_delay_time;
    public float delay_time;
    public float delay_random_time;
    
	void Start () {
        
	}

    void OnEnable()
    {
        Execute();
    }

    [ContextMenu("Execute")]
    public void Execute()
    {
        StartCoroutine(EnableStart());
    }

    IEnumerator EnableStart()
    {
        foreach (MonoBehaviour mono in list_enable)
        { 
             if (mono)
             {
                 mono.enabled = false;
             }
        }

        yield return new WaitForSeconds(start_delay_time);

        foreach (MonoBehaviour mono in list_enable)
        { 
             if (mono)
             {
                 mono.enabled = true;
             }

             // There is no wait at all when delay_time is zero or less, even if delay_random_time
             // is set; the random part is added only when it is positive.
             if (delay_time > 0)
             {
                 if (delay_random_time > 0)
                     yield return new WaitForSeconds(delay_time + Random.value * delay_random_time);
                 else
                     yield return new WaitForSeconds(delay_time);
             }
        }

        // The next enabler starts only after this one's whole sequence, including the wait after
        // its last entry.
        if (next_sequentialEnabler)
        {
            next_sequentialEnabler.Execute();
        }
    }
}

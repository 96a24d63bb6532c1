/*
 * Each time it is enabled, hides every listed GameObject, waits start_delay_time, then activates
 * them one by one with a delay between each. On_Active receives each index as it is shown, and
 * On_End receives the list count at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISequentialActiver : MonoBehaviour
{
    public delegate void OnActive(int index);
    public delegate void OnEnd(int count);

    public List<GameObject> list_active = new List<GameObject>();

    public float start_delay_time;
    public float delay_time;
    public float delay_random_time;
    
    public OnActive On_Active;
    public OnEnd On_End;

    void OnEnable()
    {
        Execute();
    }

    /// <summary>
    /// Can also be run from the component's context menu; each call starts its own coroutine and
    /// does not stop earlier ones.
    /// </summary>
    [ContextMenu("Execute")]
    public void Execute()
    {
        StartCoroutine(ActiveStart());
    }

    IEnumerator ActiveStart()
    {
        for (int i = 0; i < list_active.Count; i++)
        {
            GameObject go = list_active[i];
            if (go != null)
            {
                go.SetActive(false);
            }
        }

        yield return new WaitForSeconds(start_delay_time);

        for (int i = 0; i < list_active.Count; i++)
        {
            GameObject go = list_active[i];
            if (go != null)
            {
                go.SetActive(true);

                if (On_Active != null)
                {
                    On_Active(i);
                }
            }

            // Waits after every entry, including null ones and the last; e.g. delay_time 0.2 and
            // delay_random_time 0.3 give 0.2 to 0.5 seconds.
            yield return new WaitForSeconds(delay_time + Random.value * delay_random_time);
        }

        if (On_End != null)
        {
            On_End(list_active.Count);
        }
    }
}

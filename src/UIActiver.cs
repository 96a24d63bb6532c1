/*
 * Toggles two lists of objects in opposite directions: Execute(true) activates active_list and
 * deactivates inactive_list, and Execute(false) does the reverse. It runs on enable or disable
 * according to the two trigger flags, from editor context menus, or when called directly, as
 * UIAccountControl does.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActiver : MonoBehaviour
{
    /// <summary>
    /// By default only enabling fires Execute(true); disabling does nothing unless triggerDisable
    /// is set.
    /// </summary>
    public bool triggerEnable = true;
    public bool triggerDisable = false;

    // Enable / Disable 시 함께 제어되는 게임오브젝트
    public List<GameObject> active_list;
    public List<GameObject> inactive_list;

    void OnEnable()
    {
        if (triggerEnable)
            Execute(true);
    }

    void OnDisable()
    {
        if (triggerDisable)
            Execute(false);
    }

    [ContextMenu("Execute_Enable")]
    public void Execute_Enable()
    {
        Execute(true);
    }

    [ContextMenu("Execute_Disable")]
    public void Execute_Disable()
    {
        Execute(false);
    }

    public void Execute(bool active)
    {
        if (active_list != null)
        {
            for (int i = 0; i < active_list.Count; ++i)
            {
                GameObject go = active_list[i];
                // Null lists and null entries are skipped.
                if (go != null)
                {
                    go.SetActive(active);
                }
            }
        }

        if (inactive_list != null)
        {
            for (int i = 0; i < inactive_list.Count; ++i)
            {
                GameObject go = inactive_list[i];
                if (go != null)
                {
                    go.SetActive(!active);
                }
            }
        }
    }
}

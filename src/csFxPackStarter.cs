/*
 * Drives a csFxPack from this component's own enable state, in play and edit mode: each enable
 * after Start reactivates the pack's GameObject and resets and replays it, and disabling this
 * component deactivates that GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class csFxPackStarter : MonoBehaviour {

    public csFxPack fx_pack;
    bool init;
    

    //MonoBehaviour
    void Awake()
    {
        if (fx_pack == null)
        {
            fx_pack = GetComponent<csFxPack>();
        }
    }

    void Start()
    {
        init = true;
        Execute();
    }

    void OnEnable()
    {
        if (init)
        {
            Execute();
        }
    }

    void OnDisable()
    {
        if (fx_pack == null)
        {
            return;
        }
        fx_pack.gameObject.SetActive(false);
    }

    [ContextMenu("Execute")]
    void Execute()
    {
        if (fx_pack == null)
        {
            return;
        }
        fx_pack.gameObject.SetActive(true);
        // PLAY runs RESET itself and is ignored until the pack's Start has run.
        fx_pack.RESET();
        fx_pack.PLAY();
    }
}

/*
 * Provides two on-screen buttons for testing effects: one instantiates the prefab, scales it
 * through its csFxPack and records it; the other destroys every recorded instance. CHANGESTATE
 * acts only on the pack from the most recent launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class csFxTestLauncher : MonoBehaviour 
{
    public enum fxState
    {
        RESET,
        PLAY,
        STOP
    }

    public GameObject   fxPrefab;
    public bool         UseAddToParent;
    public Transform    parentTransform;
    public List<GameObject> ListFxInstantiated = new List<GameObject>();
    public Vector3      rot;
    public float        SCALE;

    [HideInInspector]
    public GameObject   fxPrefabInstantiated;
    private Transform   _transform;

    private             int     _btnWidth        = 100;
    private             int     _btnHeight       = 30;
    private csFxPack    FXPACK;

    void Start()
    {
        _transform = transform;        
    }

    void Update()
    {

    }

    [ContextMenu("Launch")]
    public void Launch()
    {
        if (UseAddToParent)
        {
            fxPrefabInstantiated = (GameObject)Instantiate(fxPrefab, parentTransform.position, Quaternion.identity);
            // Assigning parent keeps the world transform, which changes localScale under a scaled
            // parent, so the prefab's own scale is saved and restored afterwards.
            Vector3 tempScale = fxPrefabInstantiated.transform.localScale;
            fxPrefabInstantiated.transform.parent = parentTransform;
            fxPrefabInstantiated.transform.localPosition = Vector3.zero;
            // Rotation is applied relative to the parent, while the copy sits at the parent's
            // origin.
            fxPrefabInstantiated.transform.localEulerAngles = rot;
            fxPrefabInstantiated.transform.localScale = tempScale;
        }
        else
        {
            fxPrefabInstantiated = (GameObject)Instantiate(fxPrefab, _transform.position, _transform.rotation);
        }

        FXPACK = fxPrefabInstantiated.GetComponent<csFxPack>();
        // Expects a csFxPack on the prefab root.
        FXPACK.SCALE(SCALE);

        ListFxInstantiated.Add(fxPrefabInstantiated);
    }

    public void CHANGESTATE(fxState State)
    {
        switch (State)
        {
            case fxState.PLAY: FXPACK.PLAY(); break;
            // RESET followed by PLAY restarts the effect from its beginning.
            case fxState.RESET: FXPACK.RESET(); FXPACK.PLAY(); break;
            case fxState.STOP: FXPACK.STOP(); break;
        }
    }

    void OnGUI()
    {
        // The launch button sits left of screen centre; it does nothing while no prefab is
        // assigned.
        if (GUI.Button(new Rect((Screen.width / 2) - _btnWidth, _btnHeight, _btnWidth, _btnHeight), "FX LAUNCH"))
        {
            if (fxPrefab != null)
            {
                this.Launch();
            }
        }
        if (GUI.Button(new Rect((Screen.width / 2) + _btnWidth, _btnHeight, _btnWidth * 2, _btnHeight), "DELETE ALL"))
        {
            // Every recorded instance is destroyed and the list is emptied, so the next launch
            // starts a fresh list.
            if (ListFxInstantiated.Count > 0)
            {
                foreach (GameObject gF in ListFxInstantiated)
                {
                    Destroy(gF);
                }
                ListFxInstantiated.Clear();
            }
        }
    }
}

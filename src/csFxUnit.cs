/*
 * Serializable settings for one csFxPack entry: the prefab, start delay, placement offsets, color
 * overrides and chain endpoint choice, plus runtime state. CreateInstantiate resolves the effector
 * type, clones either the assigned effector component or the prefab, and records the instance and
 * its layer. The pack reads bFired and bInstantiated to decide whether to create, replay or reset
 * the unit. Init_4_Editor fills the effector references from the prefab in advance.
 */
using UnityEngine;

using FxTYPE = csFxDefinition.FxTYPE;
using FxChainTarget = csFxDefinition.FxChainTarget;


[System.Serializable]
public class csFxUnit {
	
	[HideInInspector] public FxTYPE fxType;
	
	public GameObject FxUnit;
	public float StartDelay;
	public Vector3 PositionOffset;
	public Vector3 RotationOffset;
	public Vector3 ScaleOffset = Vector3.one;
	public bool ColorOverride;
	public Gradient ColorRamp;
	public Gradient AlphaTestRamp;
	
	public FxChainTarget ChainTarget;
	
	[HideInInspector] public bool bFired;
	[HideInInspector] public bool bInstantiated;
	[HideInInspector] public GameObject FxUnitInstantiated;
	
	[HideInInspector] public csFxMeshEffector MeshEffector;
	[HideInInspector] public csFxShurikenEffector ShurikenEffector;
	[HideInInspector] public csFxChainEffector ChainEffector;


	public csFxUnit()
	{
		FxUnit = null;
		ColorRamp = new Gradient();
		AlphaTestRamp = new Gradient();
        
        MeshEffector = null;
        ShurikenEffector = null;
	}

    public void CreateInstantiate(Vector3 position, int layer)
    {
        // After Unity destroys the instance this reference compares equal to null, so a new
        // instance can be made.
        if (FxUnitInstantiated != null)
        {
            return;
        }

        // A set fxType other than NONE is returned as it is; detection runs only when it is NONE.
        fxType = csFxUTIL.GetOrFindFxType(this);
        switch (fxType)
        {
            case FxTYPE.SHURIKEN:
                ShurikenEffector = this.CreateInstantiate<csFxShurikenEffector>(ShurikenEffector, position);
                break;

            case FxTYPE.MESHEFFECTOR:
                MeshEffector = this.CreateInstantiate<csFxMeshEffector>(MeshEffector, position);
                break;

            case FxTYPE.CHAINEFFECTOR:
                ChainEffector = this.CreateInstantiate<csFxChainEffector>(ChainEffector, position);
                break;
        }

        // With type NONE no case runs, no instance is made, and bInstantiated stays false.
        if (FxUnitInstantiated != null)
        {
            FxUnitInstantiated.layer = layer;
            bInstantiated = true;
        }  
    }

    /// <summary>
    /// Clones the assigned effector component when there is one, which copies its whole GameObject;
    /// otherwise clones the prefab and looks up T on the copy, giving null when the prefab lacks
    /// it. In both cases FxUnitInstantiated points at the new GameObject.
    /// </summary>
    public T CreateInstantiate<T>(T fx_original, Vector3 position) where T : MonoBehaviour
    {
        T fxUnitComponet = null;
        if (fx_original)
        {
            fxUnitComponet = Object.Instantiate(fx_original, position, Quaternion.identity) as T;
            if (fxUnitComponet)
            {
                FxUnitInstantiated = fxUnitComponet.gameObject;
            }
        }
        else
        {
            FxUnitInstantiated = Object.Instantiate(FxUnit, position, Quaternion.identity) as GameObject;
            if (FxUnitInstantiated)
            {
                fxUnitComponet = FxUnitInstantiated.GetComponent<T>();
            }
        }
        return fxUnitComponet;
    }
	
	[ContextMenu("Init_4_Editor")]
	public void Init_4_Editor()
	{	
        if (FxUnit)
        {
            MeshEffector = FxUnit.GetComponent<csFxMeshEffector>();
            ShurikenEffector = FxUnit.GetComponent<csFxShurikenEffector>();
            ChainEffector = FxUnit.GetComponent<csFxChainEffector>();
        }
        else
        {
            MeshEffector = null;
            ShurikenEffector = null;
            ChainEffector = null;
        }
		fxType = csFxUTIL.GetOrFindFxType(FxUnit);
	}
}

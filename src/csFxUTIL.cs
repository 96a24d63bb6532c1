/*
 * Static helpers for the effect system: finding which effector type a unit or prefab carries,
 * reading meshes and material properties, building node paths, rescaling curves, clamping signs,
 * and producing shuffles and random values. All random helpers draw from UnityEngine.Random and so
 * share its global state.
 */
using UnityEngine;
using System;
using System.Linq;

using FxTYPE = csFxDefinition.FxTYPE;
using FxClampSign = csFxDefinition.FxClampSign;



public class csFxUTIL
{
    /// <summary>
    /// Returns a set fxType unchanged; otherwise checks assigned effector references in shuriken,
    /// mesh, chain order, then the prefab's components. A unit with several effectors resolves to
    /// the first in that order.
    /// </summary>
    public static FxTYPE GetOrFindFxType(csFxUnit fxUnit)
	{
		if(fxUnit == null)
		{	return FxTYPE.NONE;	}
		
		if(fxUnit.fxType != FxTYPE.NONE)
		{	return fxUnit.fxType;	}
		
		
	// Shuriken
		if(fxUnit.ShurikenEffector)
		{	return FxTYPE.SHURIKEN;	}
		
	// MeshEffector
		if(fxUnit.MeshEffector)
		{	return FxTYPE.MESHEFFECTOR;	}
		
	// ChainEffector
		if(fxUnit.ChainEffector)
		{	return FxTYPE.CHAINEFFECTOR;	}
		
		return GetOrFindFxType(fxUnit.FxUnit);
	}
	
	/// <summary>
	/// Same shuriken, mesh, chain precedence, checked only on the prefab's root GameObject.
	/// </summary>
	public static FxTYPE GetOrFindFxType(GameObject fxPrefab)
	{
		if(fxPrefab == null)
		{	return FxTYPE.NONE;	}
		
		
	// Shuriken
		if(fxPrefab.GetComponent<csFxShurikenEffector>() != null)
		{	return FxTYPE.SHURIKEN;	}
		
	// MeshEffector
		if(fxPrefab.GetComponent<csFxMeshEffector>() != null)
		{	return FxTYPE.MESHEFFECTOR;	}
		
	// ChainEffector
		if(fxPrefab.GetComponent<csFxChainEffector>() != null)
		{	return FxTYPE.CHAINEFFECTOR;	}
		
		return FxTYPE.NONE;
	}
	
    public static Mesh GetMeshFromGameobject(GameObject gameObject)
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		
		// Outside play mode sharedMesh is read so no mesh copy is created; at runtime .mesh
		// returns the renderer's own instance.
		Mesh mesh;
        // 에디터 모드에서만 동작
		if(Application.isEditor && !Application.isPlaying)
		{	mesh = filter.sharedMesh;}
		else
		{	mesh = filter.mesh;	}
		
		return mesh;
	}
	
    public static bool IsUV2Empty(Mesh mesh)
	{
		if(mesh.uv2.Length == 0 || mesh.uv2 == null)
		{	return true;	}
		return false;
	}
	
    /// <summary>
    /// Walks parents up to the root, prefixing each name: Hand under Arm under Body gives
    /// Body/Arm/Hand.
    /// </summary>
    public static string GetPathofTargetNode(Transform target)
	{
		string path = target.name;
		bool again = true;
		do{
			if(target.parent != null)
			{
				target = target.parent;
				path = target.name + "/" + path;
				again = true;
			}
			else
			{
				again = false;
			}
		}while(again);
		return path;
	}
	
    public static void AnimationCurveRescaleTimeRange(ref AnimationCurve animCurve, float Duration)
	{
		// Every key time is multiplied by Duration over the last key's time: a curve ending at 2
		// rescaled to 1 moves a key at 0.5 to 0.25. Values and tangents are copied as they are.
		float scaleRatio = Duration/animCurve.keys[animCurve.length-1].time;
		Keyframe[] keys = new Keyframe[animCurve.length];

		for(int i = animCurve.length-1;i >= 0;--i)
		{
			keys[i].time = animCurve.keys[i].time*scaleRatio;
			keys[i].value = animCurve.keys[i].value;
			keys[i].inTangent = animCurve.keys[i].inTangent;
			keys[i].outTangent = animCurve.keys[i].outTangent;
			keys[i].tangentMode = animCurve.keys[i].tangentMode;

		}

		animCurve = new AnimationCurve(keys);
	}

    /// <summary>
    /// Prefers _TintColor when the material has it, else _Color; returns the property ID from
    /// HashIDMng.
    /// </summary>
    public static int GetColorPropertyName(Material material)
    {
        if (material.HasProperty(HashIDMng.Inst._TintColor))
        {
            return HashIDMng.Inst._TintColor;
        }
        return HashIDMng.Inst._Color;
    }

    public static bool IsAlphaTestShader(Material material)
    {
        return material.HasProperty(HashIDMng.Inst._Cutoff);
    }
	
    public static string[] ReturnTrimmedStringArray(string[] array)
	{
		string[] result = new string[array.Length];
		for(int i=0;i<array.Length;i++)
		{
			result[i] = array[i].Trim();
		}
		return result;
	}
	
    public static float ReturnClampedValue(FxClampSign CLAMP, float Value)
	{
		// return_value
		switch(CLAMP)
		{
		// For example, -3 gives 0 under IF_X_GREATER_THAN_ZERO, 3 under ABS_X and -3 under
		// NEGATIVE_ABS_X.
		case FxClampSign.ALL: break;
			
		case FxClampSign.IF_X_GREATER_THAN_ZERO:
			if(Value < 0)   {   Value = 0;   }
			break;
		
		case FxClampSign.ABS_X: Value = Mathf.Abs(Value); break;
			
		case FxClampSign.IF_X_LESS_THAN_ZERO:
			if(Value > 0){   Value = 0;   }
			break;
			
		case FxClampSign.NEGATIVE_ABS_X: Value = -Mathf.Abs(Value); break;
		}
		
		return Value;
	}
	
    /// <summary>
    /// Shuffles in place: each step picks a random index among the first i+1 remaining values,
    /// emits that value, and moves the last remaining value into its slot, giving a permutation of
    /// 0 to n-1. Lengths below 1 return null.
    /// </summary>
    public static int[] ReturnRandomIntegerSequence(int sequenceLength)
    {
        if (sequenceLength < 1)
        {
            return null;
        }

        int[] ArrayOfIntigers = Enumerable.Range(0, sequenceLength).ToArray();	// Make Array Of integers
        int[] result = new int[sequenceLength];
        int resultIndex = 0;

        for (int i = sequenceLength - 1; i >= 0; --i)
        {
            int indexRandomed = UnityEngine.Random.Range(0, i + 1); // Get Random int from Array Of Int (Range = int sequenceLength)
            result[resultIndex] = ArrayOfIntigers[indexRandomed];

            // With n=3, picking index 0 emits 0 and copies 2 into slot 0, leaving 2 and 1 as
            // candidates.
            ArrayOfIntigers[indexRandomed] = ArrayOfIntigers[i];
            resultIndex++;
        }

        return result;
    }

    /// <summary>
    /// Element i lands at position randomSequence[i]; an empty array returns an empty result
    /// without indexing the null sequence.
    /// </summary>
    public static T[] ReturnSuffledTheArray<T>(T[] array)
    {
        int[] randomSequence = ReturnRandomIntegerSequence(array.Length);
        T[] shuffledArray = new T[array.Length];

        for (int i = 0; i < array.Length; i++)
        {
            shuffledArray[randomSequence[i]] = array[i];
        }

        return shuffledArray;
    }
	
	/// <summary>
	/// RandomRange is the full width centred on BaseValue: base 10, range 4 gives a value in [8,
	/// 12].
	/// </summary>
	public static float ReturnRandomValue(float BaseValue, float RandomRange)
	{
		return UnityEngine.Random.Range(BaseValue - RandomRange*0.5f, BaseValue + RandomRange*0.5f);
	}

    public static Vector3 ReturnRandomVectorByMinMax(Vector3 Min, Vector3 Max)
    {
        return new Vector3(UnityEngine.Random.Range(Min.x, Max.x), UnityEngine.Random.Range(Min.y, Max.y), UnityEngine.Random.Range(Min.z, Max.z));
    }

    public static Vector3 ReturnRandomVectorByBaseAndRange(Vector3 BaseVector, Vector3 RandomRange)
    {
        return new Vector3(ReturnRandomValue(BaseVector.x, RandomRange.x),
            ReturnRandomValue(BaseVector.y, RandomRange.y),
            ReturnRandomValue(BaseVector.z, RandomRange.z));
    }
	
	public static void DebugLogArrayValues<T>(T[] array)
	{
	}
}

/*
 * Returns a configured animation curve by index, or null when the array is missing or the index is
 * out of range.
 */
using UnityEngine;

public class AnimationCurves : MonoBehaviour
{
	public AnimationCurve[] animation_curves;

	public AnimationCurve Get(uint index)
	{
		return Get( (int)index );
	}

	public AnimationCurve Get(int index)
	{
		if( animation_curves == null || Util.IsOutOfIndex( animation_curves.Length, index ) )
		{
			return null;
		}

		return animation_curves[ index ];
	}
}

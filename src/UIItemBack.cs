/*
 * Resizes the slot background sprite to a square of the given size.
 */
using UnityEngine;

public class UIItemBack : MonoBehaviour
{
	public UISprite img_slot;

	public void SetSize(int size)
	{
		if(img_slot)
		{
			img_slot.width = size;
			img_slot.height = size;
		}
	}
}

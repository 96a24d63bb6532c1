/*
 * Holds one combine row for UIMix. Each MixSlot groups one position's objects: character icon,
 * star group, lock, question mark, name label and placed UIItem, with null-checked visibility
 * setters. SetSpriteStarGrade rebuilds a slot's star array from children named star_1 up to star_
 * plus star_count.
 */
using UnityEngine;

public class UIMixSlot : MonoBehaviour 
{
	[System.Serializable]
	public struct MixSlot
	{
		public GameObject	obj_slot;
		public UIIcon		spr_character_slot;
		public GameObject	obj_star_grade;
		public GameObject	obj_lock;
		public UISprite		spr_question;
		public UILabel		txt_name;
		public UISprite[]	spr_star;
		public UIItem		ui_item;
		
		public void SetCharacterImg(bool bIsVisible)
		{
			if(spr_character_slot)
				spr_character_slot.gameObject.SetActive(bIsVisible);
		}
		
		public void SetStarImg(bool bIsVisible)
		{
			if(obj_star_grade != null)
				obj_star_grade.SetActive(bIsVisible);
		}
		
		public void SetLockImg(bool bIsVisible)
		{
			if(obj_lock != null)
				obj_lock.SetActive(bIsVisible);
		}
		
		public void SetQuestionImg(bool bIsVisible)
		{
			if(spr_question)
				spr_question.gameObject.SetActive(bIsVisible);
		}

	}

	/// <summary>
	/// Static, so it is shared by every row; it sets the size of each star array built afterwards.
	/// </summary>
	public static int star_count = 7;

	public UILabel			txt_remain_count;
	/// <summary>
	/// UIMix uses position 0 for the result, 1 for the material and 2 onward for grade
	/// requirements.
	/// </summary>
	public MixSlot[]		slots = new MixSlot[7];

	void Start () 
	{
	}

	public void SetSpriteStarGrade(int slot_num)
	{
		// Also shows the lock on every call, before the stars are rebuilt.
		slots[slot_num].SetLockImg(true);

		if(slots[slot_num].obj_star_grade)
		{
			// A new array is made on each call; a missing star_N child leaves its entry null.
			slots[slot_num].spr_star = new UISprite[star_count];

			for(int i = 0; i < star_count; i++)
			{
				Transform star_trans = slots[slot_num].obj_star_grade.transform.FindChild("star_" + (i + 1));
				
				if(star_trans)
				{
					slots[slot_num].spr_star[i] = star_trans.GetComponent<UISprite>();
				}
			}
		}
	}
}

/*
 * Carries characters standing inside the trigger along with the moving, rotating parent_attach
 * transform. Trigger enter and exit maintain list_characters. UpdateCombine runs in both
 * LateUpdate and FixedUpdate, and each run measures the parent's position and rotation change
 * since the previous run. It then applies that change to every listed character that is active and
 * on the floor.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerControlledCharacterAttach : TriggerControlledBase
{
	//-------------------------------------------------------------------------------------------
	public Transform			parent_attach;

	private Vector3				pos_curr;
	private Vector3				pos_prev;
	private Vector3				pos_offset;
	
	private Quaternion			rot_curr;
	private Quaternion			rot_prev;
	private Quaternion			rot_offset;
	
	/// <summary>
	/// Characters currently inside the trigger; enter adds each one at most once and exit removes
	/// it.
	/// </summary>
	private List<Character>		list_characters = new List<Character>();

	//-------------------------------------------------------------------------------------------

	void Update()
	{
	}

	//-------------------------------------------------------------------------------------------

	void LateUpdate()
	{
		UpdateCombine();
	}

	//-------------------------------------------------------------------------------------------

	void FixedUpdate()
	{
		UpdateCombine();
	}

	//-------------------------------------------------------------------------------------------

	void UpdateCombine()
	{
		if (parent_attach == null)
		{
			return;
		}

		pos_prev = pos_curr;
		pos_curr = parent_attach.position;
		pos_offset = pos_curr - pos_prev;

		rot_prev = rot_curr;
		rot_curr = parent_attach.rotation;
		rot_offset = rot_curr * Quaternion.Inverse(rot_prev);
		
		for (int i=0; i<list_characters.Count; i++)
		{
			Character character = list_characters[i];
			if (character != null && character.isActiveAndEnabled && character.IsOnFloor())
			{
				Vector3 temp = pos_offset;

				// When the parent turned, the character is also swung around the parent's previous
				// position, and its facing is turned by the same amount.
				if (rot_curr != rot_prev)
				{
					Vector3 f = character.cached_transform.position;		//	캐릭터 위치
					Vector3 n = character.cached_transform.forward;			//	캐릭터 방향

					Vector3 d = pos_prev - f;								//	트리거의 직전 프레임 위치로 오는 방향
					Vector3 nextD = rot_offset * d;							//	회전한 한 위치

					// Example: a 90 degree turn about Y with the character 1 unit along +x from
					// pos_prev gives d (-1,0,0), nextD (0,0,1) and remain (-1,0,-1), which moves
					// it to (0,0,-1) from that point, the rotated spot.
					Vector3 remain = (d - nextD);
					temp += remain;

					character.Rotation( rot_offset * n, false, true );
				}

				character.controller.Move( temp );
			}
		}
	}

	//-------------------------------------------------------------------------------------------

	void OnTriggerEnter(Collider other)
	{
		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
		if (list_characters.Contains(character))
		{
			return;
		}
		list_characters.Add(character);
	}
	
	//-------------------------------------------------------------------------------------------

	void OnTriggerExit(Collider other)
	{
		Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
		if (!list_characters.Contains(character))
		{
			return;
		}
		list_characters.Remove(character);
	}
	
	//-------------------------------------------------------------------------------------------
	
	protected override void Apply()
	{

	}
	
	//-------------------------------------------------------------------------------------------
}

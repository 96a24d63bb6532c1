/*
 * Moves attached characters along with a moving transform. Each Update measures how far
 * parent_attach moved since the previous call and passes that delta to the controller of every
 * character still attached. Attach records the character with its current transform parent, tells
 * the character to attach, and resets the stored positions. Detach either releases every character
 * and clears the list, or removes one matching character.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAttach
{
	//---------------------------------------------------------------------
	//Class
	//---------------------------------------------------------------------
	public class INFO
	{
		public System.WeakReference character_ref;
		/// <summary>
		/// The getter returns null once the character has been collected, so the null checks in the
		/// loops skip such entries.
		/// </summary>
		public Character character {get{return character_ref!=null?character_ref.Target as Character:null;} set{character_ref = new System.WeakReference(value);}}
		public Transform parent;

		public INFO(Character _character,Transform _parent){character = _character;parent = _parent;}


	}

	//---------------------------------------------------------------------
	//Member
	//---------------------------------------------------------------------
	//설정
	public Transform parent_attach;
	public List<INFO> list_infos = new List<INFO>();
	
	//동작정보
	Vector3 pos_curr = Vector3.zero;
	Vector3 pos_prev = Vector3.zero;
	Vector3 pos_offset = Vector3.zero;
	

	//---------------------------------------------------------------------
	//Proc
	//---------------------------------------------------------------------
	public bool IsAttatch{get{return list_infos.Count>0;}}
	public bool enabled {get;set;}

	public void Update()
	{
		if(!IsAttatch){return;}
		pos_prev = pos_curr;
		pos_curr = parent_attach.position;
		// For example, a parent at (0,0,0) last call and (1,0,2) now gives an offset of (1,0,2)
		// for every character.
		pos_offset = pos_curr - pos_prev;
		for(int i = 0; i<list_infos.Count; i++)
		{
			INFO info = list_infos[i];
			if( info!=null && info.character!=null && info.character.IsAttach() && info.character.controller)
			{
				info.character.controller.Move(pos_offset);
			}
		}
	}


	public void Attach(Character _character
		,Vector3 direction,Vector3 attack_pos
		,float stiffen_time
		,bool reaction_to_hurt_break,bool reaction_ignore_break)
	{
		// The enabled flag gates only new attachments, not Update or Detach.
		if(!enabled || _character.IsAttach())return;
		list_infos.Add(new INFO(_character,_character.cached_transform.parent));
		_character.Attach(this,direction,attack_pos,stiffen_time,reaction_to_hurt_break,reaction_ignore_break);
		// Both positions are reset to the current one so the next offset counts only movement from
		// now on and does not jump characters by earlier motion.
		pos_prev = parent_attach.position;
		pos_curr = parent_attach.position;
		pos_offset = Vector3.zero;
	}

	public void Detach(bool position_reset)
	{
		if(!IsAttatch)return;
		for(int i = 0; i<list_infos.Count; i++)
		{
			INFO info = list_infos[i];
			if( info!=null && info.character!=null && info.character.IsAttach())
			{
				info.character.AttachStop();
			}
		}
		// The list is cleared after stopping each character, so IsAttatch turns false.
		list_infos.Clear();
	}

	public void Detach(Character character)
	{
		if(character==null || character.IsAttach()==false)return;
		for(int i = 0; i<list_infos.Count; i++)
		{
			INFO info = list_infos[i];
			if( info!=null && info.character == character)
			{
				// Only the first matching entry is removed; the loop breaks right after.
				list_infos.RemoveAt(i);
				character.AttachStop();
				break;
			}
		}
	}

}

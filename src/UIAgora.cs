/*
 * Keeps the character the player last came near and shows a talk button with its creature name
 * while one is set. A tap on the button or on a character opens the talk window for an NPC or for
 * another player. The chat bar stays hidden until TalkEnd shows it again and redraws the button.
 */
using UnityEngine;

/// <summary>
/// Agora overlay: a talk button appears while the player stands by an NPC; talking to an NPC or another player opens UITalk.
/// </summary>
public class UIAgora : UIBase
{
	public GameObject obj_talk;
	public UILabelLocalization txt_name;

	Character contact_character;

	void Awake()
	{
		m_UIID = UIMng.UIID.AGORA;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Refresh();
	}

	public void SetContectCharacter(Character character, bool enter)
	{
		// Leaving clears the contact only when it is the current one, so leaving an older
		// neighbour after entering a new one keeps the new one.
		if (enter)
			contact_character = character;
		else if (contact_character == character)
			contact_character = null;
		Refresh();
	}

	void Refresh()
	{
		bool show = contact_character != null && contact_character.info.tb_creature != null;
		if (obj_talk)
			obj_talk.SetActive(show);
		if (txt_name && show)
			txt_name.Set(contact_character.info.tb_creature.szName);
	}

	public void OnClickTalk()
	{
		OnClickCharacter(contact_character);
	}

	public void OnClickCharacter(Character character)
	{
		if (character == null || character.info.tb_creature == null)
			return;
		int talk_index = (int)character.info.tb_creature.dwTutorial_index;
		Npc npc = SingletonBase<NpcMng>.Inst.GetNpc(character.info.tb_creature.dwID);
		// A character counts as an NPC only if it is the very character held by the NPC found for
		// its creature id.
		bool is_npc = npc != null && npc.character == character;
		bool is_other_player = character.info.is_player && character.info.player_id != SingletonBase<GameDataMng>.Inst.cur_player_id;
		if (!is_npc && !is_other_player)
			return;
		UITalk talk = SingletonBase<UIMng>.Inst.OpenUI<UITalk>(UIMng.UIID.TALK, true, true);
		if (talk == null)
			return;
		if (obj_talk)
			obj_talk.SetActive(false);
		SingletonBase<UIMng>.Inst.ChatminiSetVisible(false);
		if (is_npc)
			talk.SetNpc(talk_index, talk_index, npc.type);
		else
			talk.SetPlayer(talk_index, talk_index, (uint)character.info.player_id);
	}

	public void TalkEnd()
	{
		SingletonBase<UIMng>.Inst.ChatminiSetVisible(true);
		Refresh();
	}
}

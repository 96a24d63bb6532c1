/*
 * A floating name tag that follows a target transform every late update, turns to match the main
 * camera's rotation and can scale with camera distance. SetData binds the target and offsets.
 * SetValue(Character) takes a name color from UIUserNameMng. For players it also reads the guild
 * mark and guild name from GameDataMng before filling the labels, and non-players get empty guild
 * fields. Any label whose text ends up empty is hidden, and table_name is then flagged to lay
 * itself out again.
 */
using UnityEngine;

public class UIUserName : MonoBehaviour
{
	public UITable table_sort;
	public UITable table_name;
	public UISprite img_guild_mark;
	public UITexture texture_guild_mark;
	public UILabel txt_guild_name;
	public UILabelLocalization txt_nick_name;

	public Transform Target = null;
	public Vector3 pos_offset = Vector3.zero;
	public Vector3 ui_offset = Vector3.zero;
	public bool scale_update = false;
	public float distance_to_scale_weight = 0.1164516f;

	void LateUpdate()
	{
		// Until SetData assigns a Target, the tag stays wherever it was last placed.
		if(Target == null)
			return;

		Camera cam = SingletonBase<CameraMng>.Inst.main;
		if(cam == null)
			return;

		Vector3 pos_result = Target.position + pos_offset;
		transform.position = pos_result;
		// Copying the camera's rotation keeps the tag facing the screen whatever the target's
		// orientation.
		transform.rotation = cam.transform.rotation;

		if(scale_update)
		{
			float distance = Vector3.Distance(cam.transform.position, pos_result);
			// The scale grows with distance, but a falloff factor shrinks from 1 to 0.6 over the
			// first 64 units. At distance 32 the factor is Lerp(1, 0.6, 0.5) = 0.8, so the scale
			// is 32 * 0.1164516 * 0.8 ≈ 2.98. Past 64 units Mathf.Lerp clamps the factor at 0.6.
			float scale = distance * distance_to_scale_weight * Mathf.Lerp(1.0f, 0.6f, distance / 64.0f);
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	public void SetData(Transform target, Vector3 _pos_offset, Vector3 _ui_offset, bool _scale_update)
	{
		Target = target;
		pos_offset = _pos_offset;
		ui_offset = _ui_offset;
		scale_update = _scale_update;
		if(table_sort)
		{
			// ui_offset only shifts the inner table locally, while pos_offset is applied in world
			// space on every LateUpdate.
			table_sort.transform.localPosition = ui_offset;
		}
	}

	public void SetValue(Character character)
	{
		UILabelLocalization.TEXT nick_name = character.info.GetUserNameLocalization();
		Color name_color = SingletonBase<UIUserNameMng>.Inst.GetColor(character.info.is_player, character.npc != null, character.info.is_cur_player);

		if(character.info.is_player)
		{
			SetValue((uint)character.info.player_id, nick_name, name_color);
		}
		else
		{
			// Non-players pass empty guild strings, so the guild mark and guild name are hidden
			// for them.
			SetValue("", "", nick_name, name_color);
		}
	}

	private void SetValue(uint player_id, UILabelLocalization.TEXT nick_name, Color name_color)
	{
		var data = SingletonBase<GameDataMng>.Inst.GetPlayerData(player_id);

		string guild_mark = data.GuildMark;
		string guild_name = data.GuildName;

		SetValue(guild_mark, guild_name, nick_name, name_color);
	}

	private void SetValue(string guild_mark, string guild_name, UILabelLocalization.TEXT nick_name, Color name_color)
	{
		// The sprite name is assigned even when it is empty; visibility alone follows whether a
		// mark exists.
		var isGuild = !StringMng.IsEmpty(guild_mark);
		if(img_guild_mark)
		{
			img_guild_mark.spriteName = guild_mark;
			img_guild_mark.gameObject.SetActive(isGuild);
		}

		var exist = !StringMng.IsEmpty(guild_name);
		if (txt_guild_name)
		{
			txt_guild_name.text = guild_name;
			txt_guild_name.gameObject.SetActive(exist);
		}

		if(txt_nick_name)
		{
			txt_nick_name.label_color = name_color;
			txt_nick_name.Set(nick_name);
			// Visibility is tested on the label's resolved text after Set, not on the incoming
			// localization value.
			txt_nick_name.gameObject.SetActive(!StringMng.IsEmpty(txt_nick_name.label_text));
		}

		if(table_name)
		{
			// Children may have just been shown or hidden, so the table is told to lay itself out
			// again.
			table_name.repositionNow = true;
		}
	}
}

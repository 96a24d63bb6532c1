/*
 * Writes one ranking record into a row; a null record blanks the labels and hides the avatar and
 * monster icons.
 */
using UnityEngine;

/// <summary>
/// One stage ranking entry: rank, player, clear time and party; null clears it.
/// </summary>
public class UIStageRankInfo : MonoBehaviour
{
	public UIRank ui_rank;
	public UILabel txt_name;
	public UILabelLocalization txt_clear_time;
	public UIIcon icon_avatar;
	public UIIcon[] icon_monsters;

	public void Set(JsonStruct.StageData data)
	{
		if (ui_rank)
			ui_rank.Set(data == null ? 0u : (uint)Mathf.Max(0, data.ranking));
		if (txt_name)
			txt_name.text = data == null ? string.Empty : data.nickname;
		if (txt_clear_time)
			txt_clear_time.Set(data == null ? string.Empty : StringMng.GetTimeLocalization(data.cleartime), false);
		if (icon_avatar)
		{
			icon_avatar.gameObject.SetActive(data != null);
			if (data != null)
				icon_avatar.SetTextureFromCreatureIndex(data.avatarid);
		}
		if (icon_monsters == null)
			return;
		for (int i = 0; i < icon_monsters.Length; ++i)
		{
			if (icon_monsters[i] == null)
				continue;
			// A monster icon shows only when the record has a non-zero id at that position; icons
			// past the list hide.
			bool show = data != null && data.monsterid != null && i < data.monsterid.Count && data.monsterid[i] != 0;
			icon_monsters[i].gameObject.SetActive(show);
			if (show)
				icon_monsters[i].SetTextureFromCreatureIndex(data.monsterid[i]);
		}
	}
}

using UnityEngine;

/// <summary>
/// One member portrait of the guild war start screen with its remaining tokens; a null creature empties the slot.
/// </summary>
public class UIGuildWarStart_MemberIconInfo : MonoBehaviour
{
	public UIIcon icon_avatar;
	public UILabel txt_name;
	public UILabel txt_token;
	public GameObject obj_my_team;
	public GameObject obj_lose;

	public uint player_id { get; private set; }

	public void setMemberInfo(_TABLE_CREATURE tb_creature, uint _player_id, string nick_name, uint token, bool is_my_team, bool is_lose)
	{
		player_id = _player_id;
		bool show = tb_creature != null;
		if (icon_avatar)
		{
			icon_avatar.gameObject.SetActive(show);
			if (show)
				icon_avatar.SetTexture(tb_creature);
		}
		if (txt_name)
			txt_name.text = nick_name;
		if (txt_token)
			txt_token.text = show ? token.ToString() : string.Empty;
		if (obj_my_team)
			obj_my_team.SetActive(show && is_my_team);
		if (obj_lose)
			obj_lose.SetActive(show && is_lose);
	}

	// A member's portrait asks the server for his guild-war record (GuildWarInfoMng.Parse_GuildWar_Search takes the reply
	// and opens the team setting with him).
	public void OnClick()
	{
		if (player_id != 0)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Guildwar_Search(player_id, 0);
	}
}

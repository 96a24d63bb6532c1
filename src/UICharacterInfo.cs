using UnityEngine;

/// <summary>
/// Character details with the avatar and the two team monsters as tabs; the lobby stage focuses the chosen one.
/// </summary>
public class UICharacterInfo : UIBase
{
	public enum MODE
	{
		AVATAR,
		MONSTER,
		MONSTER_2,
	}

	public UITexture ui_texture;
	public UIToggleTab ui_toggle_tab;
	public UILabelLocalization txt_name;
	public UILabel txt_level;

	[HideInInspector] public MODE mode = MODE.AVATAR;

	void Awake()
	{
		m_UIID = UIMng.UIID.CHARACTER_INFO;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		OnReSelect();
	}

	protected override void OnDisable()
	{
		OnClickCostumeRevert();
		base.OnDisable();
	}

	public void OnChangeTab()
	{
		if (ui_toggle_tab == null)
			return;
		int index = ui_toggle_tab.GetUIToggleChecked();
		if (index >= 0 && index <= (int)MODE.MONSTER_2)
		{
			mode = (MODE)index;
			OnReSelect();
		}
	}

	// Focuses the lobby stage on the character of the current tab again and shows its name and level.
	public void OnReSelect()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		UILobbyCharacter lobby = SingletonBase<UIMng>.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		if (lobby)
			lobby.FocusPosition((int)UILobbyCharacter.CAMERA_POSITION.LOBBY_AVATAR + (int)mode, ui_texture);
		uint creature = mode == MODE.AVATAR ? (uint)data.cur_avatar_id : mode == MODE.MONSTER ? (uint)data.cur_monster_1_id : (uint)data.cur_monster_2_id;
		if (txt_name)
			txt_name.Set(_TABLE_CREATURE.GetName(creature));
		if (txt_level && mode == MODE.AVATAR && data.cur_avatar != null)
			txt_level.text = StringMng.GetLevelString(data.cur_avatar.nLevel);
	}

	// Drops a costume preview and shows the costume the avatar really wears.
	public void OnClickCostumeRevert()
	{
		if (SingletonBase<UIMng>.Get == null || SingletonBase<GameDataMng>.Get == null)
			return;
		UILobbyCharacter lobby = SingletonBase<UIMng>.Get.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
		if (lobby)
			lobby.AvatarInitCostumeShow((uint)SingletonBase<GameDataMng>.Inst.cur_player_id, SingletonBase<GameDataMng>.Inst.cur_avatar_serial);
	}
}

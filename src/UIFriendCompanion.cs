/*
 * On enable, resets the companion choice and fills the table with one row for each game friend who
 * lends a monster, reusing rows made earlier and hiding the unused ones. OnClickStart then sends
 * the game start for the selected stage with the chosen companion's player id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Before a solo stage: pick a friend's lent monster as companion, then start.
/// </summary>
public class UIFriendCompanion : UIBase
{
	const string INFO_PATH = "UI/Prefab/Lobby/UIFriendCompanionInfo.prefab";

	public UITable ui_table;
	public UIButton btn_start;

	List<UIFriendCompanionInfo> ui_infos = new List<UIFriendCompanionInfo>();

	void Awake()
	{
		m_UIID = UIMng.UIID.FRIEND_COMPANION;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
		int count = 0;
		List<Dictionary<uint, JsonStruct.SimpleFriendInfo>> lists = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.mFriendInfoList;
		Dictionary<uint, JsonStruct.SimpleFriendInfo> friends = (int)FriendInfoMng.FriendType.FT_GAME < lists.Count ? lists[(int)FriendInfoMng.FriendType.FT_GAME] : null;
		if (friends != null)
		foreach (KeyValuePair<uint, JsonStruct.SimpleFriendInfo> kv in friends)
		{
			if (kv.Value == null || kv.Value.lease_creature_id == 0)
				continue;
			// New rows are created only when the friends outnumber the rows already built; a
			// failed load stops the filling there.
			if (count >= ui_infos.Count)
			{
				UIFriendCompanionInfo info = Util.InstantiateComponent<UIFriendCompanionInfo>(INFO_PATH);
				if (info == null)
					break;
				if (ui_table)
					NGUITools.SetChild(ui_table.gameObject, info.gameObject);
				ui_infos.Add(info);
			}
			// Each reused row starts unchecked, so no earlier choice shows.
			if (ui_infos[count].toggle_companion)
				ui_infos[count].toggle_companion.value = false;
			ui_infos[count].Set(kv.Value);
			++count;
		}
		for (int i = count; i < ui_infos.Count; ++i)
			ui_infos[i].gameObject.SetActive(false);
		if (ui_table)
			ui_table.repositionNow = true;
	}

	// Starts the chosen stage with the picked companion (or none).
	public void OnClickStart()
	{
		GameDataMng data = SingletonBase<GameDataMng>.Inst;
		data.Init_UseUtility();
		// When CheckGold refuses the utilities' gold cost, the utilities are cleared and the stage
		// starts without them.
		if (!SingletonBase<UIMng>.Inst.CheckGold((int)data.nUseUtilityGold, false))
			data.Clear_UseUtility();
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Game_Start((int)(uint)data.stage_table_index, data.nUseUtility, data.friend_companion_info.player_id, 0);
	}
}

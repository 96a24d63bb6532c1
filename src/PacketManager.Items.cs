using System.Collections.Generic;
using JalbeRix.Struct;
using static JalbeRix.Protocol;

public sealed partial class PacketManager
{
	// A skill reset or a skill-point purchase: the purse and the avatar's skill tree and points as the server keeps them
	// now; the top bar and the skill screens show them.
	private void Parse_Skill_Avatar(int nID, int nReturnCode, int nGold, int nCash, _AVATAR_DATA avatar)
	{
		if (nReturnCode <= 0)
		{
			checkErrorCode(nID, nReturnCode);
			return;
		}
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		player.gold = nGold;
		player.cash = nCash;
		Change_Avatar(nReturnCode, avatar.nSerial, data =>
		{
			data.SkillCombo = avatar.SkillCombo;
			data.nSkillPoint = avatar.nSkillPoint;
			data.nSkillPointMax = avatar.nSkillPointMax;
			return true;
		});
		UILobbyTop.UpdateUserInfo();
		RefreshSkillScreens();
	}

	// The book lists as the server keeps them, and a claimed book's (or "all rewards"' books') reward: the player's data takes
	// them and the open book screen shows them.
	private void Parse_Book(int id, object o, ref int nReturnCode)
	{
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		UIMonsterBook book = SingletonBase<UIMng>.Inst.GetUI<UIMonsterBook>(UIMng.UIID.MONSTERBOOK);
		bool shown = book && book.gameObject.activeInHierarchy;
		if (id == _PACKET_SERVER_CLIENT_MONSTER_BOOK_ID)
		{
			_PACKET_SERVER_CLIENT_MONSTER_BOOK packet = (_PACKET_SERVER_CLIENT_MONSTER_BOOK)o;
			nReturnCode = packet.nReturnCode;
			if (nReturnCode <= 0)
				return;
			player.user_data.nMonsterBook = packet.nMonsterBook;
			player.monster_book = new List<int>(System.Array.FindAll(packet.nMonsterBook, n => n != 0));
			if (shown)
				book.CallbackUpdateMonsterBook();
		}
		else if (id == _PACKET_SERVER_CLIENT_ITEM_BOOK_ID)
		{
			_PACKET_SERVER_CLIENT_ITEM_BOOK packet = (_PACKET_SERVER_CLIENT_ITEM_BOOK)o;
			nReturnCode = packet.nReturnCode;
			if (nReturnCode <= 0)
				return;
			player.user_data.nItemBook = packet.nItemBook;
			player.item_book = new List<int>(System.Array.FindAll(packet.nItemBook, n => n != 0));
			if (shown)
				book.CallbackUpdateItemBook();
		}
		else if (id == _PACKET_SERVER_CLIENT_BOOK_ID)
		{
			_PACKET_SERVER_CLIENT_BOOK packet = (_PACKET_SERVER_CLIENT_BOOK)o;
			nReturnCode = packet.nReturnCode;
			if (nReturnCode <= 0)
			{
				checkErrorCode(packet.nID, nReturnCode);
				return;
			}
			player.book_reward.Add(packet.nBookID);
			if (shown)
				book.CallbackReward(packet.nBookID);
		}
		else
		{
			_PACKET_SERVER_CLIENT_BOOK_ARRAY packet = (_PACKET_SERVER_CLIENT_BOOK_ARRAY)o;
			_PACKET_CLIENT_SERVER_BOOK_ARRAY request = Pending(id - 1) as _PACKET_CLIENT_SERVER_BOOK_ARRAY;
			nReturnCode = packet.nReturnCode;
			if (nReturnCode <= 0 || request == null)
			{
				checkErrorCode(packet.nID, nReturnCode);
				return;
			}
			player.cash = packet.nCash;
			player.gold = packet.nGold;
			player.social = packet.nSocial;
			player.book_reward.AddRange(System.Array.FindAll(request.nBookID, n => n != 0));
			UILobbyTop.UpdateUserInfo();
			if (shown)
				book.CallbackAllReward();
		}
	}

	// A smelted item with its new skill option, and the materials left: the open smelting screen plays its result.
	private void Parse_Make_Item(_PACKET_SERVER_CLIENT_MAKE_ITEM packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		uint pid = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		SingletonBase<GameDataMng>.Inst.cur_player.user_data.MaterialData = packet.MaterialData;
		SingletonBase<ItemMng>.Inst.UpdateMaterial(pid, packet.MaterialData);
		UIItemMake make = SingletonBase<UIMng>.Inst.GetUI<UIItemMake>(UIMng.UIID.ITEM_MAKE);
		if (make && make.gameObject.activeInHierarchy)
			make.OnResult(packet.ItemData);
		else
			SingletonBase<ItemMng>.Inst.UpgradeItem(pid, packet.ItemData.nSerial, packet.ItemData);
	}

	// An item mix: the purse, the materials left and what was made; the open mix screen plays its result (a refusal gives
	// the screen its input back).
	private void Parse_Combine_Material(_PACKET_SERVER_CLIENT_COMBINE_MATERIAL packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		UIItemMix mix = SingletonBase<UIMng>.Inst.GetUI<UIItemMix>(UIMng.UIID.ITEM_MIX);
		if (nReturnCode <= 0)
		{
			SingletonBase<UIMng>.Inst.OnImportantEnable(true);
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		uint pid = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		player.gold = packet.nGold;
		player.social = packet.nSocial;
		player.cash = packet.nCash;
		player.jewel = packet.nJewel;
		player.user_data.MaterialData = packet.MaterialData;
		SingletonBase<ItemMng>.Inst.UpdateMaterial(pid, packet.MaterialData);
		if (packet.ItemData.nSerial != 0)
			SingletonBase<ItemMng>.Inst.AddItem(pid, packet.ItemData);
		UILobbyTop.UpdateUserInfo();
		if (mix && mix.gameObject.activeInHierarchy)
			mix.ShowResult(packet.nOutput, packet.nCount);
	}

	// A monster combine: the purse, the material monsters gone and the monster made, and the combines left; the open combine
	// screen shows the count and takes input again.
	private void Parse_Combine_Monster(_PACKET_SERVER_CLIENT_COMBINE_MONSTER packet, ref int nReturnCode)
	{
		nReturnCode = packet.nReturnCode;
		SingletonBase<UIMng>.Inst.OnImportantEnable(true);
		if (nReturnCode <= 0)
		{
			checkErrorCode(packet.nID, nReturnCode);
			return;
		}
		uint pid = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		player.cash = packet.nCash;
		player.gold = packet.nGold;
		player.jewel = packet.nJewel;
		foreach (int serial in packet.nMaterialSerial)
		{
			int index = serial == 0 ? -1 : System.Array.FindIndex(player.user_data.MonsterData, m => m != null && m.nSerial == serial);
			if (index < 0)
				continue;
			player.user_data.MonsterData[index] = new _MONSTER_DATA();
			SingletonBase<ItemMng>.Inst.AddMonster(pid, new _MONSTER_DATA { nSerial = serial });
		}
		player.Add_Monster_Data(packet.MonsterData);
		SingletonBase<ItemMng>.Inst.AddMonster(pid, packet.MonsterData);
		UILobbyTop.UpdateUserInfo();
		UIMix mix = SingletonBase<UIMng>.Inst.GetUI<UIMix>(UIMng.UIID.MONSTER_MIX);
		if (mix && mix.gameObject.activeInHierarchy)
			mix.ChangeCombineCount(packet.nRepeatCount);
	}
}

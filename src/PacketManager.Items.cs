using JalbeRix.Struct;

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
}

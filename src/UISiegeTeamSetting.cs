/*
 * Shows how many members each attack and defence team has and saves the arrangement through the
 * server. is_siege chooses which arrays of the player's data are read and which packet sends them,
 * so one panel serves both modes. The panel subscribes to the lobby top bar's back step on its
 * first enable, saves when the player goes back, and unsubscribes on destroy.
 */
using UnityEngine;
using JalbeRix.Struct;

/// <summary>
/// Attack and defence team arrangement for the siege (or, with is_siege cleared, the guild war); saved when the player steps back.
/// </summary>
public class UISiegeTeamSetting : UIBase
{
	public UILabel[] txt_attack_teams;
	public UILabel[] txt_defence_teams;

	protected bool is_siege = true;
	UILobbyTop lobby_top;

	_SIEGEWAR_TEAM[] AttackTeams
	{
		get
		{
			_USER_DATA data = SingletonBase<GameDataMng>.Inst.cur_player.user_data;
			return is_siege ? data.SiegeWarData.SiegeWarAttack : data.GuildwarData.GuildWarAttackTeam;
		}
	}

	_SIEGEWAR_TEAM[] DefenceTeams
	{
		get
		{
			_USER_DATA data = SingletonBase<GameDataMng>.Inst.cur_player.user_data;
			return is_siege ? data.SiegeWarData.SiegeWarDefence : data.GuildwarData.GuildwarDefenceTeam;
		}
	}

	protected void SetDelegate(bool enable)
	{
		// The handler is removed from the held bar before a new bar is looked up, so repeated
		// calls do not register it twice.
		if (lobby_top)
			lobby_top.On_ClickPrev -= On_ClickPrev;
		lobby_top = enable && SingletonBase<UIMng>.Get != null ? SingletonBase<UIMng>.Get.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) : null;
		if (lobby_top)
			lobby_top.On_ClickPrev += On_ClickPrev;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Subscribes only when no bar is held, keeping one subscription across disable and enable.
		if (lobby_top == null)
			SetDelegate(true);
		SetUI();
	}

	protected override void OnDestroy()
	{
		SetDelegate(false);
		base.OnDestroy();
	}

	void On_ClickPrev(UILobbyTop.LOBBY_STATE curr, UILobbyTop.LOBBY_STATE next)
	{
		// The handler stays subscribed while the panel is hidden, so it saves only while the panel
		// is showing.
		if (gameObject.activeInHierarchy)
			OnClickSave();
	}

	public void SetUI()
	{
		SetTeams(txt_attack_teams, AttackTeams);
		SetTeams(txt_defence_teams, DefenceTeams);
	}

	static void SetTeams(UILabel[] labels, _SIEGEWAR_TEAM[] teams)
	{
		if (labels == null || teams == null)
			return;
		for (int i = 0; i < labels.Length && i < teams.Length; ++i)
		{
			if (labels[i] == null)
				continue;
			int members = 0;
			foreach (int serial in teams[i].nMemberSerial)
				if (serial != 0)
					++members;
			// Example: a team with member serials {12, 0, 7, 0, 0} shows "2/5".
			labels[i].text = StringMng.Format("{0}/{1}", members, teams[i].nMemberSerial.Length);
		}
	}

	public void OnClickSave()
	{
		if (is_siege)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Siege_War_Arrange(AttackTeams, DefenceTeams);
		else
			SingletonBase<SocketMng>.Inst.PacketManager.Send_GuildwarTeamSetting(AttackTeams, DefenceTeams);
	}
}

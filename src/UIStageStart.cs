using UnityEngine;

/// <summary>
/// The stage (or section) start banner; when the stage banner is over, play starts (the STAGE_START triggers, the player's
/// control, the stage timer) and the loading is reported done.
/// </summary>
public class UIStageStart : UIStageTitle
{
	public enum TYPE
	{
		STAGE_START,
		SECTION_START,
	}

	[HideInInspector] public TYPE type = TYPE.STAGE_START;

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_START;
	}

	protected override void OnFinished()
	{
		base.OnFinished();
		if (type == TYPE.STAGE_START)
		{
			SingletonBase<TriggerMng>.Inst.StageStart();
			SingletonBase<PlayerControllerMng>.Inst.StartControl();
			SingletonBase<GameRuleMng>.Inst.TimerStart();
		}
		PlayerSyncMng sync = SingletonBase<PlayerSyncMng>.Get;
		if (type == TYPE.STAGE_START && sync != null && sync.enabled)
			sync.OnLoadComplete(true, (uint)SingletonBase<GameDataMng>.Inst.cur_player_id);
	}
}

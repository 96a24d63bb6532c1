/*
 * Fills one character's row on the adventure result screen. SetDefaultInfo stores the creature
 * table row and writes the level, name, face and grade. GetMode reads the current game state to
 * pick a MODE, and SetMode shows or hides the stage, PvP or siege widgets to match. The per-mode
 * setters then fill those widgets, with PvP and siege counts scaled by a 0 to 1 time weight so
 * repeated calls can count up. LevelUp and SkillNotice trigger effects afterwards, and SkillNotice
 * needs a creature stored first.
 */
using JalbeRix;
using JalbeRix.Struct;
using I2.Loc;
using UnityEngine;


public class UIAdventureResultCharacterInfo : MonoBehaviour
{

	/// <summary>
	/// Hides the level-up effect when the row is disabled, so a fired effect is not left showing
	/// when the row is shown again.
	/// </summary>
	private void OnDisable()
	{
		if( ui_fx_level_up )
		{
			ui_fx_level_up.Hide();
		}
	}

	
	public enum MODE
	{
		STAGE,
		PVP,
		SIEGE,
	}

	public UIUserFace user_face;
	public UILabel txt_level;
	public UILabel txt_name;

	public UILabel txt_communion;

	public UILabel txt_exp;
	public UILabel txt_kill_count;
	public UILabel txt_arena_point_title;
	public UILabel txt_arena_point;
	public UILabel txt_mvp_point;
	public UILabel txt_team;

	public UISprite	img_mvp;

	public UIProgressBar prg_exp;

	public UICountActiver		count_activer_grade;

	private _TABLE_CREATURE tb_creature = null;
	public UIFxAgent ui_fx_level_up = null;

	/// <summary>
	/// PvP is checked before siege, so if both flags are set the result is PVP; with neither set it
	/// falls back to STAGE.
	/// </summary>
	public static MODE GetMode()
	{
		if( SingletonBase<GameDataMng>.Inst.pvp_in )
		{
			return MODE.PVP;
		}
		else if( SingletonBase<GameDataMng>.Inst.siege_in )
		{
			return MODE.SIEGE;
		}
		else
		{
			return MODE.STAGE;
		}
	}

	[ContextMenu("SetStageMode")]
	public void SetStageMode()
	{
		SetMode( MODE.STAGE );
	}

	[ContextMenu("SetPvPMode")]
	public void SetPvPMode()
	{
		SetMode( MODE.PVP );
	}

	[ContextMenu("SetSiegeMode")]
	public void SetSiegeMode()
	{
		SetMode( MODE.SIEGE );
	}


	/// <summary>
	/// Every widget is null-checked, so a row without some of them still works. STAGE shows exp,
	/// grade and communion; PVP shows kills, the arena point title and the MVP image; SIEGE shows
	/// kills and team. txt_arena_point and txt_mvp_point are not toggled here.
	/// </summary>
	public void SetMode(MODE mode)
	{
		switch ( mode )
		{
		case MODE.STAGE:
			if( txt_exp )
			{
				txt_exp.gameObject.SetActive( true );
			}

			if( prg_exp )
			{
				prg_exp.gameObject.SetActive( true );
			}

			if( count_activer_grade )
			{
				count_activer_grade.gameObject.SetActive( true );
			}

			if( txt_communion )
			{
				txt_communion.gameObject.SetActive( true );
			}

			if( txt_kill_count )
			{
				txt_kill_count.gameObject.SetActive( false );
			}

			if( txt_arena_point_title )
			{
				txt_arena_point_title.gameObject.SetActive( false );
			}

			if( txt_team )
			{
				txt_team.gameObject.SetActive( false );
			}

			if( img_mvp )
			{
				img_mvp.gameObject.SetActive( false );
			}
			break;

		case MODE.PVP:
			if( txt_exp )
			{
				txt_exp.gameObject.SetActive( false );
			}

			if( prg_exp )
			{
				prg_exp.gameObject.SetActive( false );
			}

			if( count_activer_grade )
			{
				count_activer_grade.gameObject.SetActive( false );
			}

			if( txt_communion )
			{
				txt_communion.gameObject.SetActive( false );
			}

			if( txt_kill_count )
			{
				txt_kill_count.gameObject.SetActive( true );
			}

			if( txt_arena_point_title )
			{
				txt_arena_point_title.gameObject.SetActive( true );
			}

			if( txt_team )
			{
				txt_team.gameObject.SetActive( false );
			}

			if( img_mvp )
			{
				img_mvp.gameObject.SetActive( true );
			}
			break;

		case MODE.SIEGE:
			if( txt_exp )
			{
				txt_exp.gameObject.SetActive( false );
			}

			if( prg_exp )
			{
				prg_exp.gameObject.SetActive( false );
			}

			if( count_activer_grade )
			{
				count_activer_grade.gameObject.SetActive( false );
			}

			if( txt_communion )
			{
				txt_communion.gameObject.SetActive( false );
			}

			if( txt_kill_count )
			{
				txt_kill_count.gameObject.SetActive( true );
			}

			if( txt_arena_point_title )
			{
				txt_arena_point_title.gameObject.SetActive( false );
			}

			
			if( txt_team )
			{
				txt_team.gameObject.SetActive( true );
			}

			if( img_mvp )
			{
				img_mvp.gameObject.SetActive( false );
			}
			break;
		}
	}

	/// <summary>
	/// Looks up the creature by id and defers to the overload below, which hides the row if the
	/// lookup gives null.
	/// </summary>
	public void SetDefaultInfo(uint level, uint player_id, uint creature_id )
	{
		SetDefaultInfo( level, player_id, TableManager.Inst.m_TABLE_CREATURE.Find( creature_id ) );
	}

	public void SetDefaultInfo(uint level, uint player_id, _TABLE_CREATURE _tb_creature )
	{
		// Kept for SkillNotice, which does nothing while this is null.
		tb_creature = _tb_creature;
		// With no creature row, the whole row is hidden and nothing else is filled, rather than
		// showing stale values.
		gameObject.SetActive( tb_creature != null );

		if( tb_creature == null )
		{
			return;
		}

		if( txt_level != null )
		{
			txt_level.text = StringMng.GetLevelString( level );
		}

		if( txt_name != null )
		{
			txt_name.text = ScriptLocalization.Get( tb_creature.szName );
		}

		if( user_face != null )
		{
			user_face.Set( player_id, tb_creature.dwID );
		}

		if( count_activer_grade != null )
		{
			count_activer_grade.Set( tb_creature.dwGrade );
		}
	}

	/// <summary>
	/// The percent arguments are fractions from 0 to 1; for example exp_percent 0.456 gives
	/// Floor(45.6) = 45, shown as "45%". The level written here replaces the one from
	/// SetDefaultInfo.
	/// </summary>
	public void SetStageInfo( float communion_exp_percent, float exp_percent, int level )
	{
		if( prg_exp != null )
		{
			prg_exp.value = exp_percent;
		}

		if( txt_exp != null )
		{
			txt_exp.text = StringMng.Format( "{0:F0}%", Mathf.Floor( exp_percent * 100.0f ) );
		}

		if( txt_level != null )
		{
			txt_level.text = StringMng.GetLevelString( level );
		}

		if( txt_communion != null )
		{
			txt_communion.text = StringMng.Format( ScriptLocalization.Get( "nCommunion" ), Mathf.Floor( communion_exp_percent * 100.0f ) );
		}
	}

	/// <summary>
	/// time_weight drives a count-up: each number is Mathf.Lerp from 0 toward its final value, with
	/// t clamped to 0..1, then truncated to int; 10 kills at weight 0.55 gives 5.5 and shows 5.
	/// </summary>
	public void SetPVPInfo( _MULTIPLAY_SCORE multi_play_score, float time_weight )
	{
		bool is_mvp = 0 < multi_play_score.nMVPPoint;

		if( txt_name != null )
		{
			// The name comes from the player entry keyed by the score's player id, replacing the
			// creature name SetDefaultInfo wrote.
			txt_name.text = SingletonBase<GameDataMng>.Inst.players[multi_play_score.dwPlayerID].NickName;
		}

		if( txt_kill_count )
		{
			txt_kill_count.text = StringMng.GetKillString( (int)Mathf.Lerp( 0.0f, multi_play_score.nKillCount, time_weight ) );
		}

		if( txt_arena_point )
		{
			txt_arena_point.text = ((int)Mathf.Lerp( 0.0f, multi_play_score.nArenaPoint, time_weight )).ToString();
		}

		if( txt_mvp_point )
		{
			// Left empty when the player earned no MVP points.
			txt_mvp_point.text = is_mvp ? StringMng.Format( "(+{0})", (int)Mathf.Lerp( 0, multi_play_score.nMVPPoint, time_weight ) ) : string.Empty;
		}

		if( img_mvp )
		{
			// The MVP image appears only once the count-up reaches exactly 1.0, so it pops in at
			// the end.
			img_mvp.gameObject.SetActive( is_mvp && time_weight == 1.0f );
		}
	}

	/// <summary>
	/// Same count-up as SetPVPInfo, for the kill count only.
	/// </summary>
	public void SetSiegeInfo( int kill_count, float time_weight )
	{
		if( txt_kill_count )
		{
			txt_kill_count.text = StringMng.GetKillString( (int)Mathf.Lerp( 0.0f, kill_count, time_weight ) );
		}
	}

	[ContextMenu("LevelUp")]
	public void LevelUp()
	{
		if( ui_fx_level_up != null )
		{
			ui_fx_level_up.Fire();
		}
	}

	/// <summary>
	/// Opens the skill notice UI with the stored creature's id and the level range; nothing happens
	/// until SetDefaultInfo has stored a creature.
	/// </summary>
	public void SkillNotice( int prev_level, int next_level )
	{
		if( tb_creature != null )
		{
			UISkillNotice skill_notice = SingletonBase<UIMng>.Inst.OpenUI<UISkillNotice>( UIMng.UIID.SKILL_NOTICE );

			if( skill_notice )
			{
				skill_notice.Set( (int)tb_creature.dwID, prev_level, next_level );
			}
		}
	}
}

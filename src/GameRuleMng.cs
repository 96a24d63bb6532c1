/*
 * Decides stage outcomes and hands out kill rewards. A per-frame timer check ends timed runs.
 * Judgement picks a win or loss rule by the current game mode and shows the result screen. The
 * kill and hit handlers grant gold and stage exp only to the current player and team. Dictionaries
 * of kills already credited stop a repeated kill report from paying twice, and Init clears them,
 * the timer and the last character for a new run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JalbeRix.Struct;

public class GameRuleMng : SingletonBase<GameRuleMng>
{
	/// <summary>
	/// Weak reference, so the last killed character can still be collected once the scene drops it,
	/// and the getter then returns null.
	/// </summary>
	private WeakReference character_last_ref;
	public Character character_last
	{
		get { return character_last_ref == null ? null : character_last_ref.Target as Character; }
		set { character_last_ref = new WeakReference(value); }
	}

	public GameDataStruct.TIMER timer = new GameDataStruct.TIMER();

	/// <summary>
	/// Maps each attacker player id to the sequence ids of the monsters already credited to it.
	/// </summary>
	private Dictionary<uint, List<int>> dic_kill_monster_sequence_id = new Dictionary<uint, List<int>>(4);
	/// <summary>
	/// Keyed by attacker player id, then defender player id, then team id, down to the defender
	/// sequence ids already counted as kills.
	/// </summary>
	private Dictionary<uint, Dictionary<uint, Dictionary<int, List<int>>>> dic_kill_player_id = new Dictionary<uint, Dictionary<uint, Dictionary<int, List<int>>>>(8);


    public void Init()
	{
		timer.Clear();

		dic_kill_player_id.Clear();
		dic_kill_monster_sequence_id.Clear();

		character_last = null;
	}

	void Update()
	{
		// Clearing the timer first makes this block run once per expiry. It then shows a time-over
		// message, cancels the retry screen and ends the result screen without going to the lobby.
		if (timer.is_valid && timer.is_time_over)
		{
			timer.Clear();

			SingletonBase<UIMessageboxMng>.Inst.AddMessageBoxSimple(I2.Loc.ScriptLocalization.Get("ArenaTimeOver"), 3, UIMessageSimple.MessageType.Lobby_Message);

			UIStageRetry ui = SingletonBase<UIMng>.Inst.GetUI<UIStageRetry>( UIMng.UIID.STAGE_RETRY );
			if(ui)
			{
				ui.OnClickCancel();
			}

			UIAdventureResult ui_adventure_result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
			if (ui_adventure_result)
			{
				ui_adventure_result.End();
				ui_adventure_result.is_goto_lobby = false;
			}
		}
	}

	public void TimerStart()
	{
		// Uses the dungeon's dwSuperiorTime as the limit when a dungeon table row is loaded;
		// otherwise the run has no time limit.
		if (SingletonBase<StageMng>.Inst.tb_indun != null)
			timer.Start(SingletonBase<StageMng>.Inst.tb_indun.dwSuperiorTime);
		else
			timer.Clear();

        SingletonBase<CharacterMng>.Inst.SkillWarmUp();
	}

	public void TimerEnd()
	{
		timer.Clear();
	}


	/// <summary>
	/// The mode flags are checked in order, so if several are set, only the first one decides:
	/// stage, then pvp, then siege, then field.
	/// </summary>
	public void Judgement()
	{
		if (SingletonBase<GameDataMng>.Inst.stage_in)
		{
			StageJudgement();
		}
		else if (SingletonBase<GameDataMng>.Inst.pvp_in)
		{
			PVPJudgement();
		}
		else if (SingletonBase<GameDataMng>.Inst.siege_in)
		{
			SiegeJudgement();
		}
		else if (SingletonBase<GameDataMng>.Inst.field_in)
		{
			FieldJudgement();
		}
	}

	void Judgement(bool is_win, bool is_lose)
	{
		// Nothing is decided while neither condition holds, so this can be called repeatedly until
		// one does.
		if (!is_win && !is_lose)
			return;

        UIAdventureResult ui = SingletonBase<UIMng>.Get.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
        if (ui)
        {
			ui.Show( is_win );
        }

		if (SingletonBase<PlayerControllerMng>.Get && SingletonBase<PlayerControllerMng>.Get.cur)
		{
			// On a win while a patrol AI exists, its end callback is dropped, the character is
			// stopped and auto play is turned off.
			if (is_win)
			{
				Player player = SingletonBase<PlayerControllerMng>.Get.cur.player;
				if(player != null && player.ai_controller != null && player.ai_controller.AI_Patrol != null)
				{
					SingletonBase<PlayerControllerMng>.Get.cur.player.ai_controller.AI_Patrol.On_End = null;
					SingletonBase<PlayerControllerMng>.Get.cur.player.character.MoveStop();
					SingletonBase<PlayerControllerMng>.Get.cur.SetAutoEnable(false);
				}
			}
		}
	}

	void StageJudgement()
	{
		bool is_win = SingletonBase<EnemyMng>.Inst.is_all_die;
		bool is_lose = SingletonBase<PlayerControllerMng>.Inst.is_cur_all_die;

		Judgement(is_win, is_lose);
	}

	void PVPJudgement()
	{
		if (!SingletonBase<GameDataMng>.Inst.multi_play_data.IsPvPEnd())
			return;

		bool is_win = SingletonBase<GameDataMng>.Inst.multi_play_data.IsPvPWin();
		// PvP has no draw here: once the match has ended, anything other than a win is a loss.
		bool is_lose = !is_win;

		Judgement(is_win, is_lose);
	}

	void SiegeJudgement()
	{
		bool a = SingletonBase<PlayerControllerMng>.Inst.IsAllDieSiegeDefenceTeam();
		bool b = SingletonBase<EnemyMng>.Inst.is_all_die;
		// A siege is won only when both the defending team and all enemies are dead.
		bool is_win = a && b;
		bool is_lose = SingletonBase<PlayerControllerMng>.Inst.is_cur_all_die;

		Judgement(is_win, is_lose);
	}

	void FieldJudgement()
	{
		// Field play can only be lost here, never won.
		bool is_win = false;
		bool is_lose = SingletonBase<PlayerControllerMng>.Inst.is_cur_all_die;

		Judgement(is_win, is_lose);
	}


	/// <summary>
	/// Returns true only the first time a given defender (player id, team, sequence id) is reported
	/// killed by an attacker. For example, two reports of attacker 7 killing player 3, team 1,
	/// sequence 2 give true and then false. Every non-null defender becomes character_last, even on
	/// a repeat.
	/// </summary>
	public bool PlayerKill(uint attacker_player_id, Player defender)
	{
		if (defender == null)
			return false;

		character_last = defender.character;

		uint player_id = defender.id;
		int team_id = defender.team_id;
		int sequence_id = defender.sequence_id;

        if (!dic_kill_player_id.ContainsKey(attacker_player_id))
            dic_kill_player_id[attacker_player_id] = new Dictionary<uint, Dictionary<int, List<int>>>(8);
        if (!dic_kill_player_id[attacker_player_id].ContainsKey(player_id))
            dic_kill_player_id[attacker_player_id][player_id] = new Dictionary<int, List<int>>(4);
        if (!dic_kill_player_id[attacker_player_id][player_id].ContainsKey(team_id))
            dic_kill_player_id[attacker_player_id][player_id][team_id] = new List<int>(4);


        if (!dic_kill_player_id[attacker_player_id][player_id][team_id].Contains(sequence_id))
        {
            dic_kill_player_id[attacker_player_id][player_id][team_id].Add(sequence_id);

            return true;
        }
        else
        {
            return false;
        }
	}

	public void MonsterHit(ReactionInfo reactionInfo,ReactionInfo.RESULT reactionResult)
	{
		Character attacker = reactionInfo.Attacker;
		Character defender = reactionInfo.Defender;

		if (attacker == null || attacker.info.is_cur_player == false)
			return;

		if (defender == null || defender.info.is_player == true)
			return;
		
		if (defender.IsEventMonster() == false)
			return;

		// Pays gold in proportion to the share of max hp this hit removed, capped at the hp left
		// before the hit. For example, hp_prev 300, damage 400 plus add_damage 100 and hp_max 1000
		// give a rate of 0.3, so a dwGold of 50 pays 15.
		float _rate = (float)Mathf.Min(reactionResult.hp_prev, (reactionResult.damage + reactionResult.add_damage) ) / defender.info.ability.hp_max;
		int add_gold = (int)((float)defender.info.tb_creature.dwGold * _rate);

        AddGold(reactionInfo.Attacker, add_gold, true, defender); 
	}

	public void MonsterKill(Character attacker, Character defender)
	{
		// Once a boss is recorded as the last character, later kills do not replace it.
		if (character_last == null || character_last.enemy == null || character_last.enemy.boss == false)
			character_last = defender;

        if (!dic_kill_monster_sequence_id.ContainsKey((uint)attacker.info.player_id))
            dic_kill_monster_sequence_id[(uint)attacker.info.player_id] = new List<int>(64);

        // A repeated kill of the same sequence id by the same attacker player returns here, before
        // any gold, exp or drop is granted.
        if (!dic_kill_monster_sequence_id[(uint)attacker.info.player_id].Contains((int)defender.info.sequence_id))
            dic_kill_monster_sequence_id[(uint)attacker.info.player_id].Add((int)defender.info.sequence_id);
        else
            return;

		// Event monsters are skipped here because they pay gold per hit through MonsterHit.
		if (defender != null && !defender.IsEventMonster())
			AddGold(attacker, (int)defender.info.tb_creature.dwGold, true, defender);

        AddExp(attacker, (int)defender.info.tb_creature.dwExp);

		if (SingletonBase<GameDataMng>.Inst.stage_in)
		{
			StageMonsterKill(defender);
		}
	}

	private void StageMonsterKill(Character character)
    {
		if (character == null || character.enemy == null || SingletonBase<StageMng>.Inst.tb_stage == null)
			return;

		bool is_boss = character.info.tb_creature.IsStageBossMonster();
		bool is_monster = character.info.tb_creature.IsStageMonster() || character.info.tb_creature.IsStageEliteMonster();

		_REWARD reward = null;
		// A boss always yields the boss reward. A normal or elite monster rolls the stage drop
		// rate, passed through Util.BasisPoint, and takes the next of at most four drop entries,
		// counted on the result screen.
		if (is_boss)
		{
			reward = SingletonBase<GameDataMng>.Inst.BossDropItem;
		}
		else if (is_monster)
		{
			if (Util.IsRandomSuccess(Util.BasisPoint((float)SingletonBase<StageMng>.Inst.tb_stage.dwDropRate)))
			{
                UIAdventureResult ui_adventure_result = SingletonBase<UIMng>.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT);
                if (ui_adventure_result && ui_adventure_result.drop_count < 4)
                {
                    reward = SingletonBase<GameDataMng>.Inst.DropItem[ui_adventure_result.drop_count++];
                }
			}
		}

        // The coroutine starts even when the reward is null, and in that case it shows nothing.
        StartCoroutine(UIStageItem_Coroutine(reward, is_boss));
	}

    System.Collections.IEnumerator UIStageItem_Coroutine(_REWARD reward, bool is_boss)
    {
        // Boss rewards appear after a 2.5 second delay, and no reward is shown during the
        // HEROES_COMBAT tutorial.
        if (is_boss)
            yield return new WaitForSeconds(2.5f);

        if (reward != null && SingletonBase<GameDataMng>.Inst.my_player.tutorial_type != TutorialMng.eTUTORIAL.HEROES_COMBAT)
        {
            UIStageItem ui = SingletonBase<UIMng>.Inst.OpenUI<UIStageItem>(UIMng.UIID.STAGE_ITEM);
            if(ui)
            {
                ui.Set(ref reward, is_boss);
            }
        }
    }
        
    public void AddGold(Character attacker, int gold, bool gold_drop_effect, Character defender)
    {
        if (attacker == null || attacker.info.is_cur_player == false || defender == null)
            return;

        AddGold((uint)attacker.info.player_id, attacker.info.team_id, gold, gold_drop_effect, defender);
    }

    public void AddGold(uint player_id, int team_id, int gold, bool gold_drop_effect, Character defender)
    {
        // Gold is credited only to the current player and team; reports for anyone else are
        // ignored.
        if (SingletonBase<GameDataMng>.Inst.cur_player_id != (int)player_id || SingletonBase<GameDataMng>.Inst.cur_team_id != team_id)
            return;

        SingletonBase<GameDataMng>.Inst.AddStageGold(gold);

        if (gold_drop_effect)
        {
            // The effect's coin count is gold/100 with integer division, never below 10: 2500 gold
            // drops 25 coins, and 500 gold drops 10.
            int c = Mathf.Max(10,  gold / 100);
            if (defender != null)
                SingletonBase<ItemDrop3DMng>.Inst.DropMoney( defender.transform, defender.transform.position, gold, c);
            else
                SingletonBase<ItemDrop3DMng>.Inst.DropMoney(null, Vector3.zero, gold, c);
        }
    }

    public void AddExp(Character attacker, int exp)
    {
        if (attacker == null)
            return;

        AddExp((uint)attacker.info.player_id, attacker.info.team_id, exp);
    }

    public void AddExp(uint player_id, int team_id, int exp)
    {
        // Stage exp counts only for the current player and team, but the loop below adds exp to
        // the characters in slots 0 to 3 of whatever player and team are given.
        if (SingletonBase<GameDataMng>.Inst.cur_player_id == (int)player_id && SingletonBase<GameDataMng>.Inst.cur_team_id == team_id)
        {
            SingletonBase<GameDataMng>.Inst.AddStageExp(exp);
        }

        for (int i = 0, max = 4; i < max; ++i)
        {
            Player p = SingletonBase<PlayerRegister>.Inst.GetPlayer((uint)player_id, team_id, i);
            if (p != null)
            {
                p.character.info.AddExp(exp);
            }
        }
    }

    public void SetExp(Character attacker, int[] exp)
    {
        if (attacker == null)
            return;

        uint player_id = (uint)attacker.info.player_id;
        int team_id = attacker.info.team_id;

        SetExp(player_id, team_id, exp);
    }

    public void SetExp(uint player_id, int team_id, int[] exp)
    {
        // Exp entries beyond the fourth are ignored, exp[i] goes to slot i, and an empty slot
        // skips its entry.
        for (int i = 0, max = Mathf.Min(4, exp.Length); i < max; ++i)
        {
            Player p = SingletonBase<PlayerRegister>.Inst.GetPlayer((uint)player_id, team_id, i);
            if (p != null)
            {
                p.character.info.SetExp(exp[i]);
            }
        }
    }
}

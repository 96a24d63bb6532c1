/*
 * Serializable deploy and level-upgrade rows for siege and guild battles, with static helpers. A
 * team's row is found by an index built from its side and number, in either the siege or the guild
 * deploy table, to get the team's type and whether it is open; slot helpers then classify a slot
 * from that type. Upgrade rows turn remaining build time into a cash price, rounding the time up
 * in 300-second steps.
 */
using UnityEngine;

[System.Serializable]
public class _TABLE_SIEGE_DEPLOY
{
	/// <summary>
	/// Numbered from 0, so AVATAR through SERVANT are 1 to 6, matching the dwType checks in the
	/// properties below.
	/// </summary>
	public enum TYPE
	{
		NONE            ,
		AVATAR          ,
		MONSTER         ,
		TRAP            ,
		GUARD           ,
		ORDNANCE        ,
		SERVANT         ,
	};

	public uint		dwID			;
	public uint		dwType			;
	public uint		dwOpenAvatar	;
	public uint		dwMaxCreature	;

	public _TABLE_SIEGE_DEPLOY()
	{

	}

	public bool	is_avatar_team{			get{ return dwType == 1;}}
	public bool	is_monster_team{		get{ return dwType == 2;}}
	public bool	is_trap_team{			get{ return dwType == 3;}}
	public bool	is_guard_team{			get{ return dwType == 4;}}
	public bool is_ordnance_team{		get{ return dwType == 5;}}
    public bool is_Servant_team
    {
        get { return dwType == 6; }
    }



    /// <summary>
    /// Attacking teams use row team+1 and defending teams team+11, so defending team 2 reads row
    /// 13; when no row is found the type defaults to 1.
    /// </summary>
    public static int	GetTeamType(bool is_attack_team, int team, bool is_siege)
	{
		int		cell		= is_attack_team ? 0 : 10;
		int		index		= team + cell + 1;
		int		team_type   = 1;
		
		_TABLE_SIEGE_DEPLOY	table_data	= is_siege ? TableManager.Inst.m_TABLE_SIEGE_DEPLOY.Find(index)
							              : TableManager.Inst.m_TABLE_GUILD_DEPLOY.Find(index);
		if( table_data != null )
		{
			team_type   = (int)table_data.dwType;
		}
		
		return	team_type;
	}

	/// <summary>
	/// Checks run in order and the first match wins; a nonzero slot on an avatar-type team comes
	/// back as MONSTER, and ordnance and servant types count only for the attacking side, in any
	/// slot.
	/// </summary>
	public static TYPE	GetSlotType(int type, int slot, bool is_attack_team)
	{
		if( IsAvatarSlot(type, slot) )
		{
			return TYPE.AVATAR;
		}
		else if( IsMonsterSlot(type, slot) )
		{
			return TYPE.MONSTER;
		}
		else if( IsSiegeTrapSlot(type, slot) )
		{
			return TYPE.TRAP;
		}
		else if( IsSiegeGuardSlot(type, slot) )
		{
			return TYPE.GUARD;
		}
		else if( IsSiegeOrdnanceSlot(type, slot, is_attack_team) )
		{
            return TYPE.ORDNANCE;
        }
        else if (IsSiegeServantSlot(type, slot, is_attack_team))
        {
            return TYPE.SERVANT;
        }

        return TYPE.NONE;
    }

	/// <summary>
	/// Uses the same row index rule as GetTeamType. The team is closed only when a row exists and
	/// team_max is below its dwOpenAvatar; a missing row counts as open.
	/// </summary>
	public static bool	IsTeamOpen(bool is_attack_team, int team, int team_max, bool is_siege)
	{
		int										cell			= is_attack_team ? 0 : 10;
		int										index			= team + cell + 1;
		_TABLE_SIEGE_DEPLOY						table_data		= is_siege ? TableManager.Inst.m_TABLE_SIEGE_DEPLOY.Find(index)
							              						 : TableManager.Inst.m_TABLE_GUILD_DEPLOY.Find(index);
		if( table_data != null )
		{
			if( team_max < table_data.dwOpenAvatar )
			{
				return false;
			}
		}

		return true;
	}

	public static bool	IsAvatarSlot(int type, int slot)
	{
		return (slot == 0 && type == (int)_TABLE_SIEGE_DEPLOY.TYPE.AVATAR);
	}

	public static bool	IsMonsterSlot(int type, int slot)
	{
		// Slot 0 of a monster team, or any slot after the first on an avatar team.
		return (slot == 0 && type == (int)_TABLE_SIEGE_DEPLOY.TYPE.MONSTER) || (slot != 0 && type == (int)_TABLE_SIEGE_DEPLOY.TYPE.AVATAR);
	}

	public static bool	IsSiegeTrapSlot(int type, int slot)
	{
		return (slot == 0 && type == (int)_TABLE_SIEGE_DEPLOY.TYPE.TRAP);
	}

	public static bool	IsSiegeGuardSlot(int type, int slot)
	{
		return (slot == 0 && type == (int)_TABLE_SIEGE_DEPLOY.TYPE.GUARD);
	}

	public static bool	IsSiegeOrdnanceSlot(int type, int slot, bool is_attack_team)
	{
		return type == (int)_TABLE_SIEGE_DEPLOY.TYPE.ORDNANCE && is_attack_team;
	}

    public static bool IsSiegeServantSlot(int type, int slot, bool is_attack_team)
    {
        return type == (int)_TABLE_SIEGE_DEPLOY.TYPE.SERVANT && is_attack_team;
    }
}

[System.Serializable]
public class _TABLE_SIEGE_LEVEL_UPGRADE
{
	public uint		dwID		;
	public uint		dwGold		;
	public uint		dwJewel		;
	public uint		dwCompleteTime;
	public uint		dwCompleteCash;

	public _TABLE_SIEGE_LEVEL_UPGRADE()
	{
		
	}

	public uint	CalcCash(int remain_second)
	{
		return CalcCash(remain_second, this.dwCompleteTime, this.dwCompleteCash);
	}

	/// <summary>
	/// Clamps remaining time to zero or more, rounds it up to a multiple of 300 capped at
	/// total_second, then charges that share of total_cash, rounded up. For 301 seconds left of
	/// 3600 at 120 cash: 301 becomes 600, and 600/3600 of 120 is 20.
	/// </summary>
	public static uint	CalcCash(int remain_second, uint total_second, uint total_cash)
	{
		remain_second		= Mathf.Max(0, remain_second);
		remain_second		= (int)Mathf.Min( Mathf.Ceil(remain_second / 300f) * 300, total_second);

		return (uint)Mathf.Ceil(total_cash * (remain_second / (float)total_second));
	}
}

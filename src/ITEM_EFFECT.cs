/*
 * Serializable rows for item skill options, item abilities, random abilities, item visual effects
 * and knockback. _TABLE_ITEM_SKILL_OPTION holds two INFO entries, each naming a base skill, a type
 * and a value, and turns the first entry's base skill into a level-1 skill table index.
 * _TABLE_KNOCKBACK keeps a ground and an air INFO struct in a two-slot array and answers validity
 * and attach-target questions for either one or both.
 */
using System;


[System.Serializable]
public class _TABLE_ITEM_SKILL_OPTION
{
    /// <summary>
    /// Values are explicit with gaps between groups, so a stored dwType that falls in a gap has no
    /// named member.
    /// </summary>
    public enum TYPE
    {
        NONE                        = 0,
        SUB_COOL_TIME               = 1,
        ADD_SKILL_TIME              = 2,
        ADD_INVINCIBLE_TIME         = 3,
        ADD_SUPER_ARMOR_TIME        = 4,

        ADD_MISSILE_SPEED           = 10,
        ADD_MISSILE_COUNT           = 11,
        ADD_MISSILE_DAMAGE_SCOPE    = 12,

        ADD_AURA_TIME               = 20,
        ADD_AURA_TIME_VALUE_1       = 21,
        ADD_AURA_TIME_VALUE_2       = 22,
        ADD_AURA_TIME_VALUE_3       = 23,
        ADD_AURA_TIME_VALUE_4       = 24,
        ADD_AURA_TIME_VALUE_5       = 25,


        ADD_ATTACK_ACCELERATE_RATE  = 30,
        ADD_DAMAGE                  = 31,
        ADD_ADD_DAMAGE              = 32,
        MUL_PENETRATION_RATE        = 33,
        ADD_HIT_RATE                = 34,
        ADD_HP_STEAL_RATE           = 35,
        ADD_CRITICAL_DAMAGE_RATE    = 37,
        ADD_CRITICAL_HIT_RATE       = 38,
        ADD_FIRE_DAMAGE             = 40,
        ADD_WATER_DAMAGE            = 41,
        ADD_WIND_DAMAGE             = 42,
        ADD_GROUND_DAMAGE           = 43,
    }

    public class INFO
    {
        public uint        dwSkill_index;
        public uint        dwType;
        public float       fValue;
        public AuraInfo    aura_info = new AuraInfo();

        public INFO()
        {
        }

        /// <summary>
        /// Resets the entry in place; aura_info stays the same object and is cleared through its
        /// own Init.
        /// </summary>
        public void Init()
        {
            dwSkill_index = 0;
            dwType = 0;
            fValue = 0;
            aura_info.Init();
        }

        /// <summary>
        /// Builds the index as base times ten plus level, so base 12 at level 3 gives 123; a zero
        /// base means no skill and returns 0 whatever the level.
        /// </summary>
        public uint	    GetSkillTableIndex(uint level)
        {
            if(dwSkill_index == 0)
            {
                return 0;
            }

            return (dwSkill_index * 10) + level;
        }
    }

    public uint			                dwID;
    public string		                szComment;
    public INFO[]		                infos;

    public _TABLE_ITEM_SKILL_OPTION()
    {
        infos = new INFO[2];

        for(int i = 0; i< 2; ++i)
        {
            infos[i] = new INFO();
        }
    }

    /// <summary>
    /// Reads only the first entry at level 1, so a zero base skill there yields 0 even if the
    /// second entry is set.
    /// </summary>
    public uint     GetSkillTableIndex()
    {
        return infos[0].GetSkillTableIndex(1);
    }
};

[System.Serializable]
public class _TABLE_ITEM_ABILITY
{
	public uint				dwID			;
    public _TABLE_ABILITY_INFO    info = new _TABLE_ABILITY_INFO();

	public _TABLE_ITEM_ABILITY()
	{
		
	}
};

[System.Serializable]
public class _TABLE_ITEM_RANDOM_ABILITY
{
	public uint			dwID			;
	public uint			dwType			;
	public float		fValue			;	

	
	public _TABLE_ITEM_RANDOM_ABILITY()
	{
		
	}
};

/// <summary>
/// Both colors are created with the row so they are not null before their values are filled in.
/// </summary>
[System.Serializable]
public class _TABLE_ITEM_EFFECT
{
	public uint			dwID			;
	public string		szTexturePath	;
	public COLOR		color			= new COLOR();
	public float		fMatCap_Weight ;

	public uint			dwEnchantFX_index;
	public uint			dwEnchantFXSlot;

	public uint			dwRimApply;
	public COLOR		rim_color		= new COLOR();
	public float		rim_power;
	public float		rim_weight;

	public _TABLE_ITEM_EFFECT()
	{
		
	}
};

[System.Serializable]
public class _TABLE_KNOCKBACK
{
	/// <summary>
	/// A value type: Info, Info_ground and Info_air return copies, so changing a returned INFO
	/// leaves the table's array entry unchanged.
	/// </summary>
	public struct INFO
	{
		public float	fKnockbackDirection;
		public float	fKnockbackDistance;
		public float	fKnockbackPower;
		public float	fRiseKeepTime;
		public float	fRisePower;
		public float	fRiseGravity;
		public float	fKnockDownTime;
		public float	fPullTime;
		public float	fPullRiseKeepTime;
		public float	fAttackerStiffenTime;		//공격자 경직시간
		public float	fDefenderStiffenTime;		//수비자 경직시간
		public uint		dwAttachTarget;

		public INFO(float _fKnockbackDirection, float _fKnockbackDistance, float _fKnockbackPower, float _fRiseKeepTime, float _fRisePower, float _fRiseGravity, float _fKnockDownTime, float _fPullTime, float _fPullRiseKeepTime, float _fAttackerStiffenTime, float _fDefenderStiffenTime, uint _dwAttachTarget)
		{
			fKnockbackDirection		= _fKnockbackDirection	;
			fKnockbackDistance		= _fKnockbackDistance	;
			fKnockbackPower			= _fKnockbackPower		;
			fRiseKeepTime			= _fRiseKeepTime		;
			fRisePower				= _fRisePower			;
			fRiseGravity			= _fRiseGravity			;
			fKnockDownTime			= _fKnockDownTime		;
			fPullTime				= _fPullTime			;
			fPullRiseKeepTime		= _fPullRiseKeepTime	;
			fAttackerStiffenTime	= _fAttackerStiffenTime	;
			fDefenderStiffenTime	= _fDefenderStiffenTime	;
			dwAttachTarget			= _dwAttachTarget		;
		}

		public void Init()
		{
			fKnockbackDirection		= 0;
			fKnockbackDistance		= 0;
			fKnockbackPower			= 0;
			fRiseKeepTime			= 0;
			fRisePower				= 0;
			fRiseGravity			= 0;
			fKnockDownTime			= 0;
			fPullTime				= 0;
			fPullRiseKeepTime		= 0;
			fAttackerStiffenTime	= 0;
			fDefenderStiffenTime	= 0;
			dwAttachTarget			= 0;
		}

		/// <summary>
		/// Copies every field from other; called on a copy such as a value returned by Info(), it
		/// changes only that copy.
		/// </summary>
		public void Copy(_TABLE_KNOCKBACK.INFO other)
		{
			fKnockbackDirection		= other.fKnockbackDirection		;
			fKnockbackDistance      = other.fKnockbackDistance      ;
			fKnockbackPower         = other.fKnockbackPower         ;
			fRiseKeepTime           = other.fRiseKeepTime           ;
			fRisePower              = other.fRisePower              ;
			fRiseGravity            = other.fRiseGravity            ;
			fKnockDownTime          = other.fKnockDownTime          ;
			fPullTime               = other.fPullTime               ;
			fPullRiseKeepTime       = other.fPullRiseKeepTime       ;
			fAttackerStiffenTime    = other.fAttackerStiffenTime    ;
			fDefenderStiffenTime    = other.fDefenderStiffenTime    ;
			dwAttachTarget          = other.dwAttachTarget          ;
		}

		/// <summary>
		/// An entry is usable when any one effect is set: distance and power both positive, rise
		/// power and gravity both positive, a positive knockdown or pull time, or a nonzero attach
		/// target. Distance 2 with power 0 and nothing else is invalid, and stiffen or rise-keep
		/// times never make an entry valid on their own.
		/// </summary>
		public bool	IsValid()
		{
			if( fKnockbackDistance > 0 && fKnockbackPower > 0 ||
				fRisePower > 0 && fRiseGravity > 0 ||
				fKnockDownTime > 0 || 
				fPullTime > 0 ||
				dwAttachTarget != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only exactly 1 counts; another nonzero value still makes IsValid true but is not an
		/// attach target.
		/// </summary>
		public bool IsAttachTarget()
		{
			return dwAttachTarget == 1 ? true : false;
		}
	}

	public uint			dwID			;
	public INFO[]		infos;

	public _TABLE_KNOCKBACK()
	{
		// Slot 0 is the ground entry and slot 1 the air entry, as Info_ground and Info_air read
		// them.
		infos = new INFO[2];

		for(int i=0; i<2; ++i)
		{
			this.infos[i] = new INFO();
		}
	}

	/// <summary>
	/// is_rise is passed through as is_air, so true checks the air entry.
	/// </summary>
	public bool IsValid(bool is_rise)
	{
		return this.Info(is_rise).IsValid();
	}

	/// <summary>
	/// The chosen entry must pass IsValid first; a nonzero dwAttachTarget alone already satisfies
	/// that.
	/// </summary>
	public bool IsAttachTarget(bool is_rise)
	{
		INFO info = this.Info(is_rise);

		if(info.IsValid() == false)
		{
			return false;
		}

		return info.IsAttachTarget();
	}

	public bool IsAttachTarget()
	{
		return IsAttachTarget(false) || IsAttachTarget(true);
	}

	/// <summary>
	/// true selects slot 1 (air), false slot 0 (ground).
	/// </summary>
	public INFO	Info(bool is_air)
	{
		return is_air ? this.Info_air() : this.Info_ground();
	}

	public INFO	Info_ground()
	{
		return this.infos[0];
	}

	public INFO	Info_air()
	{
		return this.infos[1];
	
	}
};

/*
 * Serializable row classes for game data tables, each holding public fields plus small helpers
 * that interpret them. Most helpers compare a numeric field with an enum member cast to uint, so a
 * row only means what its stored numbers match in those enums. The camera rows push their values
 * into the camera manager's blur or shake component when fired. The cut-scene row builds a
 * CameraForCutScene.INFO, loading its clip and animator controllers through ResourceManager.
 * _TABLE_AURA.ToStringValue turns an aura amount into display text by routing the aura's type to
 * the _TABLE_ABILITY_INFO formatters.
 */
using System;
using System.Security;
using System.Xml.Serialization;

/// <summary>
/// One aura row. dwType holds an Aura_List.Type value and dwState holds a STATE value, both stored
/// as uint. dwFXScaleType holds an FX_SCALE_TYPE value that GetFxScale reads.
/// </summary>
[Serializable]
public class _TABLE_AURA
{
	/// <summary>
	/// The members take the implicit values 0, 1 and 2, and dwState is compared against them after
	/// a cast to uint.
	/// </summary>
	public enum STATE
	{
		NONE,
		BAD,
		GOOD
	}
	public uint dwID;
	public string szName;
	public uint dwIcon_index;
	public uint dwScope_index;
	public uint dwFX_index;
	public uint dwFXSlot;
	public uint dwFXScaleType;
	public uint dwType;
	public uint dwState;
	public uint dwStand_by;
	public string szComment;
    /// <summary>
    /// A state of NONE, or any number other than 1 and 2, makes both IsGood and IsDuff false.
    /// </summary>
    public bool IsGood() { return (dwState == (uint)STATE.GOOD); }
    public bool IsDuff() { return (dwState == (uint)STATE.BAD); }
    /// <summary>
    /// True for every type except the two reaction-break types, including type numbers that no enum
    /// member names.
    /// </summary>
    public bool IsTransition() { return !(IsReactionToHurtBreak() || IsReactionIgnoreBreak()); }
    public bool IsReactionToHurtBreak() { return (dwType == (uint)Aura_List.Type.REACTION_TO_HURT_BREAK); }
    public bool IsReactionIgnoreBreak() { return (dwType == (uint)Aura_List.Type.REACTION_IGNORE_BREAK); }
	/// <summary>
	/// Forwards this row's own scale type to the static overload.
	/// </summary>
	public float GetFxScale(Character character)
	{
		return GetFxScale(character, dwFXScaleType);
	}
	/// <summary>
	/// Starts at 1 and replaces that only for UNIT_SIZE or RING_SIZE, which give a diameter from
	/// the matching character radius; a radius of 0.5 gives 1.0. Any other scale type returns 1
	/// without touching character, so a null character throws only in those two cases.
	/// </summary>
	public static float GetFxScale(Character character, uint dwFXScaleType)
	{
		float fScale = 1f;

		switch(dwFXScaleType)
		{
		case (uint)FX_SCALE_TYPE.UNIT_SIZE :	fScale = character.radius * 2f * 1f;	break;
		case (uint)FX_SCALE_TYPE.RING_SIZE :	fScale = character.ring_radius * 2f * 1f;	break;
		}
		return fScale;
	}
    /// <summary>
    /// Picks a formatter from dwType. The arithmetic ability blocks and the stage block turn the
    /// type into an ability table index, while the status and immunity types format the value
    /// directly. Types not listed return an empty string.
    /// </summary>
    public string ToStringValue(float value)
    {
        string strAura = string.Empty;

        int table_index = 0;

        // dwType goes through int into the enum, so a stored number with no matching member
        // reaches the default case.
        switch((Aura_List.Type)(int)dwType)
        {
            
            case Aura_List.Type.ABILITY_ADD_START:
            case Aura_List.Type.ABILITY_ADD_ATTACK:
            case Aura_List.Type.ABILITY_ADD_DEFENCE:
            case Aura_List.Type.ABILITY_ADD_CRITICAL_HIT_RATE:
            case Aura_List.Type.ABILITY_ADD_ATTACK_ACCELERATE_RATE:
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DAMAGE_RATE:
            case Aura_List.Type.ABILITY_ADD_CRITICAL_DEFENCE:
            case Aura_List.Type.ABILITY_ADD_ADD_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_DECREASE_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_PENETRATE:
            case Aura_List.Type.ABILITY_ADD_HIT_RATE:
            case Aura_List.Type.ABILITY_ADD_AVOID_RATE:
            case Aura_List.Type.ABILITY_ADD_HP_RECOVERY:
            case Aura_List.Type.ABILITY_ADD_HP_STEAL_RATE:
            case Aura_List.Type.ABILITY_ADD_REFLECTRATE:
            case Aura_List.Type.ABILITY_ADD_MOVE_ACCELERATE_RATE:
            case Aura_List.Type.ABILITY_ADD_FIRE_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_WATER_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_WIND_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_GROUND_DAMAGE:
            case Aura_List.Type.ABILITY_ADD_FIRE_DEFENCE:
            case Aura_List.Type.ABILITY_ADD_WATER_DEFENCE:
            case Aura_List.Type.ABILITY_ADD_WIND_DEFENCE:
            case Aura_List.Type.ABILITY_ADD_GROUND_DEFENCE:
				{
					// This maps the ADD block onto the ability table: the entry's position in the
					// block is the ability index, so ABILITY_ADD_START lands on index 0. Each block
					// must list its abilities in the ability table's order.
					table_index = (int)dwType - (int)Aura_List.Type.ABILITY_ADD_START;

					strAura = _TABLE_ABILITY_INFO.ToString(table_index, (float)value);
				}
				break;

			// Same mapping as the ADD block but measured from ABILITY_MUL_START: if
			// ABILITY_MUL_DEFENCE sits two places after that start, the index is 2.
			case Aura_List.Type.ABILITY_MUL_START:
			case Aura_List.Type.ABILITY_MUL_ATTACK:
			case Aura_List.Type.ABILITY_MUL_DEFENCE:
			case Aura_List.Type.ABILITY_MUL_CRITICAL_HIT_RATE:
			case Aura_List.Type.ABILITY_MUL_ATTACK_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_MUL_CRITICAL_DAMAGE_RATE:
			case Aura_List.Type.ABILITY_MUL_CRITICAL_DEFENCE:
			case Aura_List.Type.ABILITY_MUL_ADD_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_DECREASE_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_PENETRATE:
			case Aura_List.Type.ABILITY_MUL_HIT_RATE:
			case Aura_List.Type.ABILITY_MUL_AVOID_RATE:
			case Aura_List.Type.ABILITY_MUL_HP_RECOVERY:
			case Aura_List.Type.ABILITY_MUL_HP_STEAL_RATE:
			case Aura_List.Type.ABILITY_MUL_REFLECTRATE:
			case Aura_List.Type.ABILITY_MUL_MOVE_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_MUL_FIRE_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_WATER_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_WIND_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_GROUND_DAMAGE:
			case Aura_List.Type.ABILITY_MUL_FIRE_DEFENCE:
			case Aura_List.Type.ABILITY_MUL_WATER_DEFENCE:
			case Aura_List.Type.ABILITY_MUL_WIND_DEFENCE:
			case Aura_List.Type.ABILITY_MUL_GROUND_DEFENCE:
				{
                    table_index = (int)dwType - (int)Aura_List.Type.ABILITY_MUL_START;

					strAura = _TABLE_ABILITY_INFO.ToString(table_index, (float)value);
				}
				break;

			// Same mapping measured from ABILITY_SUB_START, so the SUB block must also follow the
			// ability table's order.
			case Aura_List.Type.ABILITY_SUB_START:
			case Aura_List.Type.ABILITY_SUB_ATTACK:
			case Aura_List.Type.ABILITY_SUB_DEFENCE:
			case Aura_List.Type.ABILITY_SUB_CRITICAL_HIT_RATE:
			case Aura_List.Type.ABILITY_SUB_ATTACK_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_SUB_CRITICAL_DAMAGE_RATE:
			case Aura_List.Type.ABILITY_SUB_CRITICAL_DEFENCE:
			case Aura_List.Type.ABILITY_SUB_ADD_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_DECREASE_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_PENETRATE:
			case Aura_List.Type.ABILITY_SUB_HIT_RATE:
			case Aura_List.Type.ABILITY_SUB_AVOID_RATE:
			case Aura_List.Type.ABILITY_SUB_HP_RECOVERY:
			case Aura_List.Type.ABILITY_SUB_HP_STEAL_RATE:
			case Aura_List.Type.ABILITY_SUB_REFLECTRATE:
			case Aura_List.Type.ABILITY_SUB_MOVE_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_SUB_FIRE_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_WATER_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_WIND_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_GROUND_DAMAGE:
			case Aura_List.Type.ABILITY_SUB_FIRE_DEFENCE:
			case Aura_List.Type.ABILITY_SUB_WATER_DEFENCE:
			case Aura_List.Type.ABILITY_SUB_WIND_DEFENCE:
			case Aura_List.Type.ABILITY_SUB_GROUND_DEFENCE:
				{
                    table_index = (int)dwType - (int)Aura_List.Type.ABILITY_SUB_START;

					strAura = _TABLE_ABILITY_INFO.ToString(table_index, (float)value);
				}
				break;

			// Same mapping measured from ABILITY_DIV_START.
			case Aura_List.Type.ABILITY_DIV_START:
			case Aura_List.Type.ABILITY_DIV_ATTACK:
			case Aura_List.Type.ABILITY_DIV_DEFENCE:
			case Aura_List.Type.ABILITY_DIV_CRITICAL_HIT_RATE:
			case Aura_List.Type.ABILITY_DIV_ATTACK_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_DIV_CRITICAL_DAMAGE_RATE:
			case Aura_List.Type.ABILITY_DIV_CRITICAL_DEFENCE:
			case Aura_List.Type.ABILITY_DIV_ADD_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_DECREASE_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_PENETRATE:
			case Aura_List.Type.ABILITY_DIV_HIT_RATE:
			case Aura_List.Type.ABILITY_DIV_AVOID_RATE:
			case Aura_List.Type.ABILITY_DIV_HP_RECOVERY:
			case Aura_List.Type.ABILITY_DIV_HP_STEAL_RATE:
			case Aura_List.Type.ABILITY_DIV_REFLECTRATE:
			case Aura_List.Type.ABILITY_DIV_MOVE_ACCELERATE_RATE:
			case Aura_List.Type.ABILITY_DIV_FIRE_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_WATER_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_WIND_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_GROUND_DAMAGE:
			case Aura_List.Type.ABILITY_DIV_FIRE_DEFENCE:
			case Aura_List.Type.ABILITY_DIV_WATER_DEFENCE:
			case Aura_List.Type.ABILITY_DIV_WIND_DEFENCE:
			case Aura_List.Type.ABILITY_DIV_GROUND_DEFENCE:
				{
                    table_index = (int)dwType - (int)Aura_List.Type.ABILITY_DIV_START;

					strAura = _TABLE_ABILITY_INFO.ToString(table_index, (float)value);
				}
				break;

			// The stage block measures from STAGE_ABILITY_MUL_START and so shares ability indexes
			// with the plain MUL block.
			case Aura_List.Type.STAGE_ABILITY_MUL_START:
			case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK:
			case Aura_List.Type.STAGE_ABILITY_MUL_DEFENCE:
			case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_HIT_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_ATTACK_ACCELERATE_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DAMAGE_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_CRITICAL_DEFENCE:
			case Aura_List.Type.STAGE_ABILITY_MUL_ADD_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_DECREASE_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_PENETRATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_HIT_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_AVOID_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_HP_RECOVERY:
			case Aura_List.Type.STAGE_ABILITY_MUL_HP_STEAL_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_REFLECTRATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_MOVE_ACCELERATE_RATE:
			case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DAMAGE:
			case Aura_List.Type.STAGE_ABILITY_MUL_FIRE_DEFENCE:
			case Aura_List.Type.STAGE_ABILITY_MUL_WATER_DEFENCE:
			case Aura_List.Type.STAGE_ABILITY_MUL_WIND_DEFENCE:
			case Aura_List.Type.STAGE_ABILITY_MUL_GROUND_DEFENCE:
				{
					table_index = (int)dwType - (int)Aura_List.Type.STAGE_ABILITY_MUL_START;

					strAura = _TABLE_ABILITY_INFO.ToString(table_index, (float)value);
				}
				break;

			// Immunities use no table index; the value is shown through the percent formatter.
			case Aura_List.Type.IMMUNE_STUN		:
			case Aura_List.Type.IMMUNE_FREEZING	:
			case Aura_List.Type.IMMUNE_SILENCE	:
			case Aura_List.Type.IMMUNE_BLIND	:
			case Aura_List.Type.IMMUNE_PANIC	:
			case Aura_List.Type.IMMUNE_BONDAGE	:
			case Aura_List.Type.IMMUNE_STONE	:
				{
					strAura = _TABLE_ABILITY_INFO.ToStringPercent(value);
				}
				break;

			case Aura_List.Type.BLEEDING			:
			case Aura_List.Type.POISON				:
				{
					strAura = _TABLE_ABILITY_INFO.ToStringPercent(value);
				}
				break;

			// The CONST variants use the plain value formatter, while BLEEDING and POISON above
			// use the percent formatter.
			case Aura_List.Type.BLEEDING_CONST		:
			case Aura_List.Type.POISON_CONST		:
				{
					strAura = _TABLE_ABILITY_INFO.ToStringValue(value);
				}
				break;

			case Aura_List.Type.HP_RECOVERY			:
			case Aura_List.Type.HP_RECOVERY_PER_SECOND:
				{
					strAura = _TABLE_ABILITY_INFO.ToStringPercent(value);
				}
				break;

			case Aura_List.Type.IMMUNE_BLEEDING	:
			case Aura_List.Type.IMMUNE_POISON	:
			case Aura_List.Type.IMMUNE_BLEEDING_CONST		:
			case Aura_List.Type.IMMUNE_POISON_CONST		:
            {
                strAura = _TABLE_ABILITY_INFO.ToStringPercent(value);
            }
               break;

            // Unmatched types leave strAura as string.Empty, and that empty string is what the
            // caller gets back.
            default:
               break;
        }

        return strAura;
    }
}

/// <summary>
/// Row of an id, a name string and a numeric field. No code here reads them.
/// </summary>
[Serializable]
public class _TABLE_BANNED_NAME
{
    public uint dwID;
    public string szName;
    public uint dwBanad;
}

/// <summary>
/// Same shape as _TABLE_BANNED_NAME, kept as a separate type for its own table.
/// </summary>
[Serializable]
public class _TABLE_BANNED_CHAT
{
    public uint dwID;
    public string szName;
    public uint dwBanad;
}

/// <summary>
/// book_start_index and book_end_index bound the id range from 0 to 999999. dwItemID is allocated
/// with nine slots at construction.
/// </summary>
[Serializable]
public class _TABLE_BOOK
{
    public const int book_start_index = 0;
    public const int book_end_index   = 999999;
    public uint dwID;
    public uint dwBookType;
    public uint dwClass;
    public uint dwCategoryID;
    public uint dwItemGetType;
    public uint dwCount;
    public string szName;

    public uint dwRewardID;
    public uint dwRewardType;
    public uint dwRewardCount;

    public uint[] dwItemID = new uint[9];
}

[Serializable]
public class _TABLE_BOOK_ITEM_SKILL
{
    public uint nItemID;
    /// <summary>
    /// Allocated with 66 option id slots when the row is constructed.
    /// </summary>
    public uint[] nSkill_OptionID = new uint[66];
}

/// <summary>
/// Blur timing and strength values for one camera effect, which Fire passes to the camera manager.
/// </summary>
[Serializable]
public class _TABLE_CAMERA_BLUR
{
    public	uint	dwID;
	public	float	fDuration;
	public	float	fStart_Strength;
	public	float	fEnd_Strength;
	public	float	fStart_Width;
	public	float	fEnd_Width;
    /// <summary>
    /// Does nothing unless both the manager and its radial_blur test true. Set copies the row's
    /// values and the target transform into the blur info before BlurStart, so that order matters:
    /// starting first would run with the previous settings.
    /// </summary>
    public void Fire(UnityEngine.Transform transform)
    {
        if ((bool)CameraMng.Get && (bool)CameraMng.Get.radial_blur)
        {
            CameraMng.Get.radial_blur.info.Set(fDuration, fStart_Strength, fEnd_Strength, fStart_Width, fEnd_Width, transform);
            CameraMng.Get.radial_blur.BlurStart();
        }
    }
}

[Serializable]
public class _TABLE_CAMERA_SHAKE
{
    public uint dwID;
    public uint dwShake_Count;
    public float fShake_Speed;
    public float fDecrease_Percent;
    public float fStart_Power;
    public VECTOR3 vStart_Shake_Direction = new VECTOR3();

    /// <summary>
    /// Copies the row into the camera's shake component and rotates the stored start direction by
    /// the caller's rotation. For example, a 90 degree turn about Y takes (1,0,0) to (0,0,-1).
    /// </summary>
    public void Fire(UnityEngine.Quaternion rotation, UnityEngine.Vector3 position)
    {
        // The shake component is read only when the manager exists; otherwise the test below
        // skips the shake.
        CameraShake shake = (bool)CameraMng.Get ? CameraMng.Get.shake : null;

        if ((bool)CameraMng.Get && (bool)shake)
        {
            // The uint to int cast is unchecked by default, so a count above int.MaxValue turns
            // negative.
            shake.shakeCount = (int)dwShake_Count;
            shake.shakeSpeed = fShake_Speed;
            shake.decreasePercentage = fDecrease_Percent;
            shake.startingPower = fStart_Power;
            shake.startingShakeDirection = rotation * (UnityEngine.Vector3)vStart_Shake_Direction;
            shake.startingShakePosition = position;
            // bShake is set after every parameter, so the shake begins with this row's full
            // settings in place.
            shake.bShake = true;
        }
    }
}

[Serializable]
public class _TABLE_CONTENT_LIMIT
{
	public uint dwID;
	public string szTitle;
	public uint dwcontentlimit;
	public uint dwReqLevel1;
	public uint dwReqLevel2;
	public uint dwReqGuild;
	public uint dwReqStage;
	public string szuitext;
	public string szText;
}

/// <summary>
/// Requirements for one costume step: soul and grade thresholds, a material index and count, and a
/// gold cost. No logic reads them here.
/// </summary>
[SerializableAttribute()]
public class _TABLE_COSTUME_STEP
{
	public uint dwID;
	public uint dwReqItemSoul;
	public uint dwReqItemGrade;
	public uint dwReqMaterial_index;
	public uint dwReqMaterial_Count;
	public uint dwReqGold;
}

/// <summary>
/// One creature row covering avatars, monsters, traps, stage objects and NPCs, told apart by
/// dwType. The class, change type and skill slots drive the helpers below.
/// </summary>
[Serializable]
public class _TABLE_CREATURE
{
	/// <summary>
	/// The numbers are explicit and grouped: 1 to 6, 11 to 16 and 21. A stored dwType must match
	/// one exactly, or every Is test is false.
	/// </summary>
	public enum TYPE
	{
		AVATAR				= 1,
		MONSTER				= 2,
		TRAP				= 3,
		GUARD				= 4,
		ORDNANCE			= 5,
		SERVANT				= 6,

		STAGE_TRAP			= 11,
		STAGE_OBJECT		= 12,
		STAGE_MONSTER		= 13,
		EVENT_MONSTER		= 14,
		ELITE_MONSTER		= 15,
		BOSS_MONSTER		= 16,

		NPC					= 21,
	}	
	/// <summary>
	/// MAX falls after RIDE and so takes the value 4.
	/// </summary>
	public enum CHANGE_TYPE
	{
		NONE			= 0,
		CHANGE			= 1,
		SUMMON			= 2,
		RIDE			= 3,
		MAX
	}
	/// <summary>
	/// dwClass is compared against these; MAX takes the value 6.
	/// </summary>
	public enum CLASS
	{
		NONE			= 0,
		W				= 1,
		M				= 2,
		A				= 3,
		T				= 4,
		D				= 5,
		MAX
	}

	public uint dwID;
	public string szTitle;
	public string szName;
	public uint dwIcon_index;
	public uint dwItem_index;
	public uint dwTutorial_index;
	public string szBonePath;
	public string szAnimatorPath;
	public string szAnimatorSimplePath;
	public string szPlayerAIControllerPath;
	public string szMonsterAIControllerPath;
	public string szSummonAIControllerPath;
	public uint dwPartsBasic_index;
	public uint dwAppearStage;
	public uint dwLevel_Max;
	public uint dwGrade;
	public uint dwMix;
	public uint dwSexType;
	public uint dwType;
	public uint dwChangeType;
	public uint dwevolutionID;
	public uint dwUseTime;
	public uint dwCoolTime;
	public uint dwGroup;
	public uint dwClass;
	public uint dwAbility_index;
	public uint dwAchievement_index;
	public uint dwLoot_index;
	public uint dwExp;
	public uint dwGold;
	public uint dwRepairGold;
	public uint dwDurability;
	public uint dwDurabilityCost;
	public uint dwCanMove;
	public uint dwCanAvoid;
	public uint dwCanRise;
	public uint dwCanKnockback;
	public uint dwCanKnockdown;
	public uint dwBasicSkill_index;
	public uint dwAvoid_Skill_Index;
	/// <summary>
	/// Five active skill slots and two passive slots, allocated at construction.
	/// GetMonsterSkillIndexForUI reads both arrays by these fixed sizes.
	/// </summary>
	public uint[] dwSkill_index = new uint[5];
	public uint[] dwPassive_Skill_index = new uint[2];
	public float fWalkSpeed;
	public float fMoveSpeed;
	public float fMoveDuration;
	public float fRunSpeed;
	public float fRunTransition;
	public float fUnitsize;
	public float fLobbySize;
	public uint dwSlopeRotation;
	public uint dwCollision;
	public float fCollisionsize;
	public float fHeight;
	public float fRadius;
	public float fRingRadius;
	public float fZoom;
	public float fLongZoom;
	public string szComment;

    /// <summary>
    /// Returns string.Empty when the index is not in the creature table. Otherwise szName is passed
    /// as the lookup term to I2 Localization.
    /// </summary>
    public static string GetName(uint index)
    {
        _TABLE_CREATURE info = TableManager.Inst.m_TABLE_CREATURE.Find(index);

        if (info == null)
            return string.Empty; ;

        return I2.Loc.ScriptLocalization.Get(info.szName, false, true);
    }
	
	/// <summary>
	/// Each class test compares dwClass with one CLASS member, so a NONE class makes all five
	/// false.
	/// </summary>
	public bool IsWarrior() { return (dwClass == (uint)CLASS.W); }
	public bool IsMagician() { return (dwClass == (uint)CLASS.M); }
	public bool IsAssassin() { return (dwClass == (uint)CLASS.A); }
	public bool IsTrapper() { return (dwClass == (uint)CLASS.T); }
	public bool IsDoctor() { return (dwClass == (uint)CLASS.D); }

	/// <summary>
	/// Only types 1 to 4 count. Ordnance, servants, stage types and NPCs all return false.
	/// </summary>
	public bool IsCharacter() { return (IsAvatar() || IsMonster() || IsTrap() || IsGuard()); }
	
	public bool IsAvatar() { return (dwType == (uint)TYPE.AVATAR); }
	public bool IsMonster() { return (dwType == (uint)TYPE.MONSTER); }
	public bool IsTrap() { return (dwType == (uint)TYPE.TRAP); }
	public bool IsGuard() { return (dwType == (uint)TYPE.GUARD); }
	public bool IsOrdnance() { return (dwType == (uint)TYPE.ORDNANCE); }
	public bool IsServant() { return (dwType == (uint)TYPE.SERVANT); }

	public bool IsStageTrap() { return (dwType == (uint)TYPE.STAGE_TRAP); }
	public bool IsStageMonster() { return (dwType == (uint)TYPE.STAGE_MONSTER); }
	/// <summary>
	/// IsStageEventMonster and IsEventMonster both test EVENT_MONSTER and always agree.
	/// </summary>
	public bool IsStageEventMonster() { return (dwType == (uint)TYPE.EVENT_MONSTER); }
	public bool IsStageEliteMonster() { return (dwType == (uint)TYPE.ELITE_MONSTER); }
	public bool IsStageBossMonster() { return (dwType == (uint)TYPE.BOSS_MONSTER); }
	public bool IsStageObject() { return (dwType == (uint)TYPE.STAGE_OBJECT); }

	public bool IsNpc() { return (dwType == (uint)TYPE.NPC); }

	public bool IsEventMonster() { return (dwType == (uint)TYPE.EVENT_MONSTER); }
	
	/// <summary>
	/// NONE counts as well as CHANGE, so a creature with change type 0 passes this test.
	/// </summary>
	public bool IsChangeType() { return (dwChangeType == (uint)CHANGE_TYPE.NONE || dwChangeType == (uint)CHANGE_TYPE.CHANGE); }
	public bool IsSummonType() { return (dwChangeType == (uint)CHANGE_TYPE.SUMMON); }
	public bool IsRideType() { return (dwChangeType == (uint)CHANGE_TYPE.RIDE); }
	
	/// <summary>
	/// The comparison is strict: with a limit of 5, grade 6 gets the "_up" sprite and grade 5 gets
	/// the base sprite.
	/// </summary>
	public string GetGradeSprite(uint dwLimit)
	{
		string strGrade = string.Empty;

		if(dwGrade > dwLimit)
		{
            strGrade = "ui_inventory_02_up";
		}
		else
		{
            strGrade = "ui_inventory_02";
		}

		return strGrade;
	}

	/// <summary>
	/// Returns a fixed string for CHANGE, SUMMON or RIDE, and an empty string for NONE, MAX or any
	/// other stored number.
	/// </summary>
	public string GetChangeTypeText()
	{
		string strText = string.Empty;
		switch((CHANGE_TYPE)dwChangeType)
		{
		case CHANGE_TYPE.CHANGE		:	strText = "changetype";		break;
		case CHANGE_TYPE.SUMMON		:	strText = "summonstype";	break;
		case CHANGE_TYPE.RIDE		:	strText = "ridetype";		break;
		}

		return strText;
	}

	/// <summary>
	/// Maps the same three change types to icon sprite names; other values give an empty string.
	/// </summary>
	public string GetChangeTypeSpriteName()
	{
		string strText = string.Empty;
		switch((CHANGE_TYPE)dwChangeType)
		{
		case CHANGE_TYPE.CHANGE	:	strText = "Icon_00005";		break;
		case CHANGE_TYPE.SUMMON	:	strText = "Icon_00006";		break;
		case CHANGE_TYPE.RIDE	:	strText = "Icon_00007";		break;
		}

		return strText;
	}

	public bool IsSlopeRotation() { return (dwSlopeRotation != 0); }
	public bool IsUseCollision() { return (dwCollision != 0); }

    /// <summary>
    /// Packs the nonzero active skill ids into the front of a new array of max_count slots, keeping
    /// their order and stopping once the array is full. It then writes the two passive ids into
    /// slots 3 and 4 when Util.IsOutOfIndex does not reject them for max_count. Passives are
    /// written after the actives, so they end up in those slots, and a passive id of 0 is written
    /// as 0. Example with max_count 5, actives {10,0,20,0,0} and passives {30,40}: the result is
    /// {10,20,0,30,40}.
    /// </summary>
    public uint[] GetMonsterSkillIndexForUI(int max_count)
    {
        int active_index = 0;

        uint[] skill_index = new uint[max_count];

        for (int i = 0; i < 5; i++)
        {
            if (dwSkill_index[i] > 0)
            {
                skill_index[active_index++] = dwSkill_index[i];
            }

            if (active_index >= max_count)
                break;
        }

        // The passive slots start at a fixed 3 and do not follow how many actives were packed.
        int passive_index = 3;

        for (int i = 0; i < 2; i++)
        {        
            if (false == Util.IsOutOfIndex(max_count, passive_index + i))            
            {
                skill_index[passive_index + i] = dwPassive_Skill_index[i];
            }            
        }

        return skill_index;
    }

}

[Serializable]
public class _TABLE_CREATURE_PARTS_BASIC
{
	public uint dwID ;
	/// <summary>
	/// Sixteen part name slots, allocated at construction.
	/// </summary>
	public string[] szPart = new string[16];
}

[Serializable]
public class _TABLE_CUT_SCENE
{
    /// <summary>
    /// One character entry of a cut scene. Create turns it into the camera's runtime info for a
    /// given animator state.
    /// </summary>
    public class _CHARACTER_ANIMATION_INFO
    {
        public bool is_player;                              //플레이어인지?
        public int player_index;                            //몇번째 플레이어인지 ex 1p
        public int sequence_id;                             //몇번째 순서로 재생할건지
        public string szAnimatorControllerPath;             //컨트롤러 경로
        public string szanimatorCloakControllerPath;        //망토 컨트롤러 경로

        /// <summary>
        /// Copies the fields and the state name, then loads each controller by adding
        /// ".overridecontroller" to its path. An empty path leaves that controller unset rather
        /// than attempting a load.
        /// </summary>
        public CameraForCutScene.CHARACTER_ANIMATION_INFO Create(string state_name)
        {
            CameraForCutScene.CHARACTER_ANIMATION_INFO info = new CameraForCutScene.CHARACTER_ANIMATION_INFO();

            info.is_player = Convert.ToBoolean(is_player);
            info.player_index = player_index;
            info.sequence_id = sequence_id;
            info.state_name = state_name;

            if (!StringMng.IsEmpty(szAnimatorControllerPath))
            {
                info.animator_controller = ResourceManager.Inst.Load<UnityEngine.RuntimeAnimatorController>(StringMng.Format("{0}{1}", szAnimatorControllerPath, ".overridecontroller"), false);
            }

            if (!StringMng.IsEmpty(szanimatorCloakControllerPath))
            {
                info.animator_cloak_controller = ResourceManager.Inst.Load<UnityEngine.RuntimeAnimatorController>(StringMng.Format("{0}{1}", szanimatorCloakControllerPath, ".overridecontroller"), false);
            }

            return info;
        }
    }

    public uint                 dwID;
    public string               szStateName;
    public string               szCameraAnimationClipPath;
    public uint                 dwTargetType;

    public VECTOR3              vLocalPosition = new VECTOR3();
    public VECTOR3              vLocalrotation = new VECTOR3();
    public float                fFieldOfView;
    public float                fKeepTime;

    public CameraForCutScene.BOSS_EFFECT_INFO boss_effect_info = new CameraForCutScene.BOSS_EFFECT_INFO();
    public bool                 boss_ui = false;

    /// <summary>
    /// Twenty fixed entries that the constructor fills, so Create can read every slot without null
    /// checks.
    /// </summary>
    public _CHARACTER_ANIMATION_INFO[] character_animation_infos = new _CHARACTER_ANIMATION_INFO[20];

    public _TABLE_CUT_SCENE()
    {
        for (int i = 0; i < 20; ++i )
        {
            character_animation_infos[i] = new _CHARACTER_ANIMATION_INFO();
        }
    }

    /// <summary>
    /// Loads the camera clip by adding ".anim" to its path, skipped when the path is empty, and
    /// copies the camera settings. Only entries with an animator controller path are added, so an
    /// entry with only a cloak path is dropped. Each added entry receives this row's szStateName.
    /// </summary>
    public CameraForCutScene.INFO Create()
    {
        CameraForCutScene.INFO info = new CameraForCutScene.INFO();

        if (!StringMng.IsEmpty(szCameraAnimationClipPath))
        {
            info.camera_animation_clip = ResourceManager.Inst.Load<UnityEngine.AnimationClip>(StringMng.Format("{0}{1}", szCameraAnimationClipPath, ".anim"), false);
        }

        // The stored number is cast directly to Target_Type, so table values must follow that
        // enum's numbering.
        info.target_type          = (CameraForCutScene.Target_Type)dwTargetType;
        info.localPosition        = (UnityEngine.Vector3)vLocalPosition;
        info.localRotation        = (UnityEngine.Vector3)vLocalrotation;
        info.fieldOfView          = fFieldOfView;
        info.keep_time            = fKeepTime;
        info.boss_effect_info     = boss_effect_info;
        info.boss_ui              = boss_ui;
        
        for (int i = 0; i < 20; ++i )
        {
            if (true == StringMng.IsEmpty(character_animation_infos[i].szAnimatorControllerPath))
            {
                continue;
            }

            info.character_animation_infos.Add(character_animation_infos[i].Create(szStateName));
        }

        return info;
    }
}

/// <summary>
/// Spawn layout for one dungeon: sixty INFO slots, each created by the constructor, holding a
/// creature, loot, position, HP and respawn time.
/// </summary>
[Serializable]
public class _TABLE_DUNGEON_POSITION
{
	public uint dwID;
	public INFO[] info = new INFO[60];

    public _TABLE_DUNGEON_POSITION()
    {
        for (int i = 0; i < 60; i++)
        {
            info[i] = new INFO();
        }
    }

    public class INFO
    {
        public uint dwCreature_index;
        public uint dwLoot_index;
        public VECTOR3 vPosition = new VECTOR3();
        public float fHP;
        public float fRespawnTime;
    }

}

/// <summary>
/// Enchant cost and point row with eleven numbered add-point fields. No logic reads them here.
/// </summary>
[Serializable]
public class _TABLE_ENCHANT
{
	public uint dwID;
	public uint ReqMoneyG;
	public uint dwEnchantpoint;
	public uint dwAddPoint0;
	public uint dwAddPoint1;
	public uint dwAddPoint2;
	public uint dwAddPoint3;
	public uint dwAddPoint4;
	public uint dwAddPoint5;
	public uint dwAddPoint6;
	public uint dwAddPoint7;
	public uint dwAddPoint8;
	public uint dwAddPoint9;
	public uint dwAddPoint10;
	public uint dwMaterialID;
	public uint dwMaterialCount;
}

/// <summary>
/// Enchant rates and costs kept as numbered fields. The two getters select one of them by a switch
/// on the caller's number.
/// </summary>
[Serializable]
public class _TABLE_ENCHANT_MONSTER
{
	public uint dwID;
	public uint dwSuccessRate1;
	public uint dwSuccessRate2;
	public uint dwSuccessRate3;
	public uint dwSuccessRate4;
	public uint dwSuccessRate5;
	public uint dwSuccessRate6;
	public uint dwSuccessRate7;
	public uint dwAddRate1;
	public uint dwAddRate2;
	public uint dwAddRate3;
	public uint dwAddRate4;
	public uint dwAddRate5;
	public uint dwAddRate6;
	public uint dwAddRate7;
	public uint dwReqGold1;
	public uint dwReqGold2;
	public uint dwReqGold3;
	public uint dwReqGold4;
	public uint dwReqGold5;
	public uint dwReqGold6;
	public uint dwReqGold7;
	public uint dwReqGold8;
	public uint dwReqGold9;
	public uint dwReqGold10;

	/// <summary>
	/// Grades are 1-based here: grade 1 reads dwSuccessRate1.
	/// </summary>
	public float GetSuccessRate(uint nGrade)
	{
		float fSuccessRate = 0f;
		switch(nGrade)
		{
		// The division is done in float, so a stored 7550 gives 75.5 and values under 100 keep
		// their fraction. Grades outside 1 to 7 return 0.
		case 1:	fSuccessRate = dwSuccessRate1 / 100f;	break;
		case 2:	fSuccessRate = dwSuccessRate2 / 100f;	break;
		case 3:	fSuccessRate = dwSuccessRate3 / 100f;	break;
		case 4:	fSuccessRate = dwSuccessRate4 / 100f;	break;
		case 5:	fSuccessRate = dwSuccessRate5 / 100f;	break;
		case 6:	fSuccessRate = dwSuccessRate6 / 100f;	break;
		case 7:	fSuccessRate = dwSuccessRate7 / 100f;	break;
		}

		return fSuccessRate;
	}

	/// <summary>
	/// Unlike GetSuccessRate this is zero-based: nEnchant 3 reads dwReqGold4, and any value outside
	/// 0 to 9 returns 0. The cast to int turns values above int.MaxValue negative.
	/// </summary>
	public int GetReqGold(int nEnchant)
	{
		int nReqGold = 0;

		switch(nEnchant)
		{
		case 0:	nReqGold = (int)dwReqGold1;	break;
		case 1:	nReqGold = (int)dwReqGold2;	break;
		case 2:	nReqGold = (int)dwReqGold3;	break;
		case 3:	nReqGold = (int)dwReqGold4;	break;
		case 4:	nReqGold = (int)dwReqGold5;	break;
		case 5:	nReqGold = (int)dwReqGold6;	break;
		case 6:	nReqGold = (int)dwReqGold7;	break;
		case 7:	nReqGold = (int)dwReqGold8;	break;
		case 8:	nReqGold = (int)dwReqGold9;	break;
		case 9:	nReqGold = (int)dwReqGold10;break;
		}

		return nReqGold;
	}
}

/// <summary>
/// Six per-grade success rates under one chance id. No logic reads them here.
/// </summary>
[Serializable]
public class _TABLE_ENCHANT_CHANCE
{
	public uint nEnchant_chanceID;
	public uint nSuccessRate_Grade_1;
	public uint nSuccessRate_Grade_2;
	public uint nSuccessRate_Grade_3;
	public uint nSuccessRate_Grade_4;
	public uint nSuccessRate_Grade_5;
	public uint nSuccessRate_Grade_6;
}

/// <summary>
/// Experience thresholds for one level row, with separate columns for avatars and monsters.
/// </summary>
[Serializable]
public class _TABLE_EXP
{
	public uint dwID;
	public uint dwExp_Max;
	public uint dwSkillExp;
	public uint dwMonster_Exp;

	/// <summary>
	/// Avatars read dwExp_Max and all other callers read dwMonster_Exp. dwSkillExp is not read by
	/// this method.
	/// </summary>
	public uint GetExpMax(bool is_avatar){ return (is_avatar ? this.dwExp_Max : this.dwMonster_Exp); }
}

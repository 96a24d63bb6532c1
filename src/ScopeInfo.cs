/*
 * Holds the per-scope settings: pooled reaction objects, missile option, scope table row, a weakly
 * held target, and the scale, aura flag, target type, party and depth. Both Init overloads use the
 * given scope row or look it up from the skill. They fill a temporary pooled PARAM, initialise
 * reactionInfo from it, copy it into the owned PARAM, then return the temporary to the pool.
 * OnReset must run before Init, because Init writes into reactionInfo and reactioninfo_param.
 */
using UnityEngine;
using System;

[Serializable]
public class ScopeInfo
{
	public ReactionInfo reactionInfo;
	public ReactionInfo.PARAM reactioninfo_param;
	public MissileInfo.SkillOption missile_skill_option;
	public _TABLE_SCOPE tb_scope;

	/// <summary>
	/// A weak reference, so the scope does not keep the target object alive. The getter returns
	/// null when no target was ever set.
	/// </summary>
	WeakReference target_ref;
	public Transform target
	{
		get
		{
			if (target_ref == null)
			{
				return null;
			}

			return target_ref.Target as Transform;
		}
		set
		{
			target_ref = new WeakReference(value);
		}
	}

	public float scale;
	public bool is_scope_aura;
	public uint damage_target_type;
	public Int32  attacker_party_id;
	public int depth;

	/// <summary>
	/// Takes objects from the pools only when missing, so repeated resets on a reused scope keep
	/// the same instances.
	/// </summary>
	public void OnReset()
	{
		if (reactioninfo_param == null)
		{
			reactioninfo_param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();
		}

		if (reactionInfo == null)
		{
			reactionInfo = SingletonBase<ObjectPoolsMng>.Inst.reaction_info.GetObject();
		}
	}

	public void OnDestroy()
	{
		// Returns nothing when the pool manager is already gone. Otherwise both objects go back by
		// ref.
		if (SingletonBase<ObjectPoolsMng>.Get == null)
		{
			return;
		}

		SingletonBase<ObjectPoolsMng>.Get.reaction_info_param.PutObject(ref reactioninfo_param);
		SingletonBase<ObjectPoolsMng>.Get.reaction_info.PutObject(ref reactionInfo);
	}

	public void Init(ref ReactionInfo.PARAM _param, MissileInfo _missile_info, _TABLE_SCOPE _tb_scope, Transform _target, bool _is_scope_aura = false)
	{
		_TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(_param.skill_index);

		// If the skill or scope row is missing, Init returns early and every field keeps its
		// previous value.
		if (tb_skill == null)
		{
			return;
		}

		if (_tb_scope == null)
		{
			_tb_scope = TableManager.Inst.m_TABLE_SCOPE.Find(tb_skill.dwScope_index);
		}

		if (_tb_scope == null)
		{
			return;
		}

		ReactionInfo.PARAM reactioninfo_param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();

		reactioninfo_param.Copy(_param);
		// The scope row overrides the caller's damage rate and knockback.
		reactioninfo_param.damageInfo.damage_rate = _tb_scope.fDamageRate;
		reactioninfo_param.knockback_index = _tb_scope.dwKnockback_index;
		reactioninfo_param.AttackType = ReactionInfo.Type.Scope;

		// Copies the missile option so that later changes to the missile do not touch this scope.
		missile_skill_option.Copy(_missile_info.skill_option);

		reactionInfo.Init(ref reactioninfo_param);
		reactionInfo.AttackDir = reactioninfo_param.attacker.cached_transform.forward;

		// Stores a copy in the owned PARAM, because the temporary is returned to the pool at the
		// end.
		this.reactioninfo_param.Copy(reactioninfo_param);
		this.tb_scope = _tb_scope;
		this.target = _target;
		this.scale = _missile_info.skill_option.mul_scale;
		this.is_scope_aura = _is_scope_aura;
		this.damage_target_type = tb_skill.dwTargetType;
		this.attacker_party_id = (Int32)reactioninfo_param.attacker.info.party_id;
		this.depth = _missile_info.depth;

		SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.PutObject(ref reactioninfo_param);
	}

	public void Init(Character _attacker, _TABLE_SKILL _tb_skill, _TABLE_SCOPE _tb_scope, AuraInfo[] _aura_infos, Transform _target, float _scale, bool _is_scope_aura = false)
	{
		if (_attacker == null || _tb_skill == null)
		{
			return;
		}

		if (_tb_scope == null)
		{
			_tb_scope = TableManager.Inst.m_TABLE_SCOPE.Find(_tb_skill.dwScope_index);
		}

		if (_tb_scope == null)
		{
			return;
		}

		ReactionInfo.PARAM reactioninfo_param = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.GetObject();

		reactioninfo_param.Set(_attacker, null, _aura_infos, _tb_scope.dwKnockback_index, _tb_skill.dwID, _tb_skill.dwDamageFX_index, _tb_scope.fDamageRate, ReactionInfo.Type.Scope);

		// Builds the missile option from the attacker rather than copying it from a missile.
		missile_skill_option = MissileInfo.SkillOption.Create(_attacker);

		reactionInfo.Init(ref reactioninfo_param);

		reactionInfo.AttackDir = reactioninfo_param.attacker.cached_transform.forward;

		this.reactioninfo_param.Copy(reactioninfo_param);
		this.tb_scope = _tb_scope;
		this.target = _target;
		this.scale = _scale;
		this.is_scope_aura = _is_scope_aura;
		this.damage_target_type = _tb_skill.dwTargetType;
		this.attacker_party_id = (Int32)_attacker.info.party_id;
		// Scopes fired directly, not from a missile, always use depth 0.
		this.depth = 0;

		SingletonBase<ObjectPoolsMng>.Inst.reaction_info_param.PutObject(ref reactioninfo_param);
	}
}

/*
 * A singleton that pools Scope objects. GetScope reuses a queued scope or creates a new
 * GameObject, and the Fire overloads initialise its info. Fire then activates it, parents it under
 * the Scopes holder, places it and calls Scope.Fire. Each fired scope is tracked in scope_fired
 * until Scope calls ScopeCollection, which moves it back to the queue. ContactPrediction checks
 * the fired scopes without waiting for physics.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScopeMng : SingletonBase<ScopeMng>
{
	GameObject scopes;
	Queue<Scope> scope_collected = new Queue<Scope>();
	List<Scope> scope_fired = new List<Scope>();

	void Awake()
	{
		// Every scope is parented under this one holder object.
		scopes = new GameObject("Scopes");
		scopes.transform.parent = transform;
	}

	Scope GetScope()
	{
        Scope scope = null;

		if (scope_collected.Count > 0)
		{
			scope = scope_collected.Dequeue();
		}
		else
		{
			GameObject obj = new GameObject("Scope");
			scope = obj.AddComponent<Scope>();
		}

		return scope;
    }

	public Scope GetScope(ref ReactionInfo.PARAM param, MissileInfo missile_info, _TABLE_SCOPE _tb_scope)
	{
		Scope scope = GetScope();

		if (scope)
		{
			scope.info.Init(ref param, missile_info, _tb_scope, null);
		}

		return scope;
    }

	public Scope GetScope(Character _attacker, _TABLE_SKILL _tb_skill, _TABLE_SCOPE _tb_scope, AuraInfo[] _aura_infos, Transform _target, float _scale, bool _is_scope_aura)
	{
		Scope scope = GetScope();

		if (scope)
		{
			scope.info.Init(_attacker, _tb_skill, _tb_scope, _aura_infos, _target, _scale, _is_scope_aura);
			// Set again because Init returns early when data is missing, which would otherwise
			// leave a target from an earlier use.
			scope.info.target = _target;
		}

		return scope;
	}

	public bool Fire(Character _attacker, Skill _skill, _TABLE_SCOPE _tb_scope, bool _aura_apply, float _scale, Vector3 pos, Quaternion rot)
	{
		// Aura infos are passed only when _aura_apply is true. This path always has no target and
		// is never an aura scope.
		return Fire(_attacker, _skill.tb_skill, _tb_scope, _aura_apply == false? null : _skill.AuraInfos(), null, _scale, false, pos, rot);
	}

	public bool Fire(Character _attacker, Transform _target, _TABLE_SKILL _tb_skill, _TABLE_SCOPE _tb_scope, AuraInfo[] _aura_infos, float _scale, bool _is_scope_aura, Vector3 pos, Quaternion rot)
	{
		if (_attacker == null || _tb_skill == null)
		{
			return false;
		}

		return Fire(_attacker, _tb_skill, _tb_scope, _aura_infos, _target, _scale, _is_scope_aura, pos, rot);
	}

	public bool Fire(Character _attacker, _TABLE_SKILL _tb_skill, _TABLE_SCOPE _tb_scope, AuraInfo[] _aura_infos, Transform _target, float _scale, bool _is_scope_aura, Vector3 pos, Quaternion rot)
	{
		Scope scope = GetScope(_attacker, _tb_skill, _tb_scope, _aura_infos, _target, _scale, _is_scope_aura);

		if (scope == null)
		{
			return false;
		}

		Fire(scope, pos, rot);

		return true;
	}

	public void Fire(Scope scope, Vector3 pos, Quaternion rot)
	{
		// Scopes come back from Collection inactive, so they are reactivated before Scope.Fire
		// runs.
		scope.gameObject.SetActive(true);
		scope.transform.parent = scopes.transform;
		scope.transform.position = pos;
		scope.transform.rotation = rot;
		scope.Fire();

		scope_fired.Add(scope);
	}

	/// <summary>
	/// A null attacker matches every fired scope. The method returns true on the first scope that
	/// would touch the character.
	/// </summary>
	public bool ContactPrediction(Character attacker, Character other_character)
	{
		int count = scope_fired.Count;

		for (int i = 0; i < count; i++)
		{
			Scope scope = scope_fired[i];

			if (attacker == null || attacker == scope.info.reactionInfo.Attacker)
			{
				if (scope.ContactPrediction(other_character))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Moves the scope from the fired list to the reuse queue and keeps it under the holder.
	/// </summary>
	public void ScopeCollection(Scope scope)
	{
		if (scope == null)
		{
			return;
		}

		scope.transform.parent = scopes.transform;

		scope_fired.Remove(scope);
		scope_collected.Enqueue(scope);
	}
}

/*
 * A pooled trigger sphere that applies one skill area to the characters it touches. ScopeMng fills
 * info and calls Fire, which offsets the position, sizes the collider from the table radius times
 * scale, requests an effect pack and sets the lifetime. While enabled, each trigger contact passes
 * target filters and per-target hit count and interval limits. It then either broadcasts damage
 * through info.reactionInfo or attaches auras to the target. Collection undoes auras, recycles hit
 * records, deactivates the object and, 0.1 s later, returns it to ScopeMng for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class Scope : MonoBehaviour
{
	SphereCollider sphere_collider;
	MissileShooter missile_shooter;
	/// <summary>
	/// Holds one HitInfo per touched GameObject, with its hit count, last hit time, inside flag and
	/// five aura slots. It is emptied back to its pool on every Fire and Collection.
	/// </summary>
	Dictionary<GameObject, HitInfo> dictionary_hit_info = new Dictionary<GameObject, HitInfo>();
	/// <summary>
	/// Holds the effect pack this scope currently owns, at most one, which FxCollection releases.
	/// </summary>
	csFxPack fx_pack;

	public ScopeInfo info = new ScopeInfo();

	/// <summary>
	/// Returns 0 until Awake has cached the collider.
	/// </summary>
	float radius { get { return sphere_collider == null ? 0 : sphere_collider.radius; } }

	/// <summary>
	/// Makes the sphere a kinematic, gravity-free trigger on the scope layer, so it reports
	/// overlaps without any physics response. It then makes sure the pooled reaction objects exist.
	/// </summary>
	private void Awake()
	{
		gameObject.layer = SingletonBase<LayerMaskNumber>.Inst.Scope;

		if (sphere_collider == null)
		{
			sphere_collider = GetComponent<SphereCollider>();
			sphere_collider.isTrigger = true;
			sphere_collider.enabled = true;
		}

		if (rigidbody)
		{
			rigidbody.isKinematic = true;
			rigidbody.useGravity = false;
		}

		OnReset();
    }

	public void OnReset()
	{
		info.OnReset();
    }

	public void OnDestroy()
	{
		info.OnDestroy();
    }

	private void LateUpdate()
	{
		// A target that is deactivated while inside sends no OnTriggerExit, so aura scopes check
		// this each frame and strip its auras here.
		if (info.is_scope_aura)
		{
			foreach (KeyValuePair<GameObject, HitInfo> row in dictionary_hit_info)
			{
				if (row.Value.isin)
				{
					if (row.Key.activeInHierarchy == false)
					{
						DeContact(row.Value);
					}
				}
			}
		}

		// A scope with no table row, or whose row reports IsStay, keeps its fired position.
		// Otherwise it follows the target each frame.
		if (info.tb_scope == null || info.tb_scope.IsStay())
		{
			return;
		}

		if (info.target == null)
		{
			return;
		}

		transform.position = info.target.position;
	}

	protected void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}

	/// <summary>
	/// Enter and stay both route to Contact, so a target that stays inside is hit again once the
	/// interval passes; Contact applies the limits.
	/// </summary>
	protected void OnTriggerStay(Collider other)
	{
		Contact(other);
	}

	/// <summary>
	/// Only targets that already have a hit record are de-contacted.
	/// </summary>
	protected void OnTriggerExit(Collider other)
	{
		if (info.tb_scope == null)
		{
			return;
		}

		if (dictionary_hit_info.ContainsKey(other.gameObject) == false)
		{
			return;
		}

		DeContact(dictionary_hit_info[other.gameObject]);
	}

	void Contact(Collider other)
	{
		if (gameObject.activeSelf == false || enabled == false || info.tb_scope == null)
		{
			return;
		}

		Character other_character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);

		if (other_character == null)
		{
			return;
		}

		if (other_character.IsHitPossible() == false)
		{
			return;
		}

		if (other_character.IsHitPossible(info.damage_target_type, info.attacker_party_id) == false)
		{
			return;
		}

		// Trigger callbacks run in the physics step, so the fixed-step clock is used for the
		// interval check.
		float now_time = Time.fixedTime;

		HitInfo hit_info = HitInfo.GetObject(dictionary_hit_info, other.gameObject, other_character);

		// With dwHit_Max 3 and fHit_Interval 0.5, a hit at 1.0 blocks a contact at 1.2, because
		// 1.5 > 1.2. A contact at 1.5 hits, and once the count reaches 3 every later contact stops
		// here.
		if (hit_info.count >= info.tb_scope.dwHit_Max || hit_info.time + info.tb_scope.fHit_Interval > now_time)
		{
			return;
		}

		++hit_info.count;
		hit_info.time = now_time;

		if (info.is_scope_aura == true)
		{
			AddAura(hit_info);
		}
		else
		{
			Damage(hit_info.character);
		}
	}

	/// <summary>
	/// Acts only once per time inside. RemoveAura also lowers the count, so a target that leaves
	/// and re-enters can be hit again.
	/// </summary>
	void DeContact(HitInfo hit_info)
	{
		if (hit_info == null || hit_info.isin == false)
		{
			return;
		}

		hit_info.isin = false;

		RemoveAura(hit_info);
	}

	/// <summary>
	/// Does a geometric sphere test without physics, for non-aura scopes only, using the
	/// character's radius and the collider radius. The local radius hides the property.
	/// </summary>
	public bool ContactPrediction(Character other_character)
	{
		if (enabled && info.tb_scope != null && info.is_scope_aura == false)
		{
			if (other_character.IsHitPossible(info.damage_target_type, info.attacker_party_id))
			{
				Vector3 spherePosition = transform.position;
				float radius = other_character.radius;
				float offset = sphere_collider.radius;

				if (MathUtil.IsContact(spherePosition, other_character.cached_transform.position, offset, radius))
				{
					return true;
				}
			}
		}

		return false;
	}

	public void Fire()
	{
		// Enabled is set before any early return, so Contact can accept hits even when no row is
		// set.
		enabled = true;

		if (sphere_collider == null)
		{
			return;
		}

		if (info.tb_scope == null)
		{
			return;
		}

		if (info.tb_scope.vPosition_offset.IsZero() == false)
		{
			// The offset is rotated into the scope's facing. For example, (0,0,2) on a scope
			// turned to face +X moves it by (2,0,0).
			transform.position += transform.rotation * info.tb_scope.vPosition_offset;
		}

		HitInfo.PutObjects(dictionary_hit_info);

		FxCollection();

		if (info.tb_scope.dwFX_index > 0)
		{
			// The pack arrives later through the callback, and OnFire checks that it still matches
			// this scope's row.
			SingletonBase<FXMng>.Inst.FirePackDeferred(info.tb_scope.dwFX_index, this, transform, transform, Vector2.zero, transform.rotation.eulerAngles, info.scale, 0.0f, 1.0f, true, (_fx_pack) =>
			{
				OnFire(_fx_pack);
			});
		}

		if (sphere_collider)
		{
			// For example, fRadius 3 with scale 1.5 gives a trigger radius of 4.5.
			sphere_collider.radius = info.tb_scope.fRadius * info.scale;
        }

		if (info.is_scope_aura)
		{
			if (info.reactionInfo.tb_auras[0] != null)
			{
				float time = info.reactionInfo.aura_infos[0].fTime;

				// An aura time of 0 keeps the scope alive until the attacker dies or is destroyed.
				// Any other value collects it after that many seconds.
				if (time == 0)
				{
					info.reactionInfo.Attacker.On_Die += On_DieAttacker;
					info.reactionInfo.Attacker.On_Destroy += On_DestroyAttacker;
				}
				else
				{
					Invoke("Collection", time);
				}

				// The scope mirrors the attacker's enabled state for as long as it is fired.
				info.reactionInfo.Attacker.On_Enable += On_EnableAttacker;
			}
		}
		else
		{
			// A non-aura scope may shoot missiles, then is collected after the row's fTime.
			ShootForScope(info.tb_scope.dwMissile_shooter_index);

			Invoke("Collection", info.tb_scope.fTime);
		}
    }

	/// <summary>
	/// A pack that no longer matches the current row is released at once. A matching pack is kept
	/// only if the scope is still enabled and holds none.
	/// </summary>
	void OnFire(csFxPack _fx_pack)
	{
		if (FXMng.IsSamePack(info.tb_scope.dwFX_index, _fx_pack) == false)
		{
			if (_fx_pack)
			{
				_fx_pack.Collection();
			}

			return;
		}

		FxCollection();

		if (enabled && fx_pack == null)
		{
			fx_pack = _fx_pack;
		}
		else if (_fx_pack)
		{
			_fx_pack.Collection();
		}
	}

	void FxCollection()
	{
		if (fx_pack != null)
		{
			fx_pack.Collection();
			fx_pack = null;
		}
	}

	/// <summary>
	/// reactionInfo is shared by every hit of this scope, so the defender and position fields are
	/// overwritten before each broadcast.
	/// </summary>
	void Damage(Character other_character)
	{
		if (other_character == null || info.reactionInfo.Attacker == null)
		{
			return;
		}

		info.reactionInfo.Defender = other_character;
		info.reactionInfo.AttackPos = transform.position;
		info.reactionInfo.DefencePos = other_character.cached_transform.position;
		info.reactionInfo.DefenceDir = other_character.cached_transform.forward;
		info.reactionInfo.AttackType = ReactionInfo.Type.Scope;
		info.reactionInfo.Broadcast(true);
	}

	void AddAura(HitInfo hit_info)
	{
		if (info.reactionInfo.Attacker == null || hit_info == null || hit_info.character == null || hit_info.character.IsDie())
		{
			return;
		}

		// The five slots run parallel to aura_infos. A slot takes a pooled aura only when its
		// aura_info has a nonzero dwIndex and the slot is empty, so repeated contacts reuse
		// existing slots.
		for (int i = 0; i < 5; ++i)
		{
			if (info.reactionInfo.aura_infos[i].dwIndex > 0 && hit_info.auras[i] == null)
			{
				hit_info.auras[i] = SingletonBase<ObjectPoolsMng>.Inst.aura.GetObject();
				hit_info.auras[i].Set(info.reactionInfo.Attacker, info.reactionInfo.aura_infos[i], (int)info.reactionInfo.tb_skill.dwID, info.reactionInfo.damageInfo.skill_sequence_index);
			}

			hit_info.character.info.aura_list.Add(hit_info.auras[i]);
		}
	}

	void RemoveAura(HitInfo hit_info)
	{
		// Skipped for dead targets. Otherwise each held aura is removed from the target's list and
		// its slot is cleared.
		if (info.is_scope_aura == false || info.reactionInfo.Attacker == null || hit_info == null || hit_info.character == null || hit_info.character.IsDie())
		{
			return;
		}

		for (int i = 0; i < 5; ++i)
		{
			if (hit_info.auras[i] != null)
			{
				hit_info.character.info.aura_list.Remove(hit_info.auras[i]);

				hit_info.auras[i] = null;
			}
		}

		if ( hit_info.count > 0 )
		{
			--hit_info.count;
        }
	}

	void RemoveAuraAll()
	{
		if (info.is_scope_aura == false)
		{
			return;
		}

		foreach (KeyValuePair<GameObject, HitInfo> row in dictionary_hit_info)
		{
			RemoveAura(row.Value);
		}
	}

	/// <summary>
	/// Index 0 means no shooter. The MissileShooter component is added once and then reused by
	/// later fires of this pooled object.
	/// </summary>
	void ShootForScope(uint missile_shooter_index)
	{
		if (missile_shooter_index == 0)
		{
			return;
		}

		_TABLE_MISSILE_SHOOTER tb_missile_shooter = TableManager.Inst.m_TABLE_MISSILE_SHOOTER.Find(missile_shooter_index);

		if (tb_missile_shooter == null)
		{
			return;
		}

		if (missile_shooter == null)
		{
			missile_shooter = gameObject.AddComponent<MissileShooter>();
		}

		missile_shooter.ShootForScope( ref info.missile_skill_option, ref info.reactioninfo_param, tb_missile_shooter, info.reactionInfo.damageInfo, null, info.depth, radius);
	}

	/// <summary>
	/// All three handlers are removed before collecting, so once pooled the scope gets no more
	/// events from this attacker.
	/// </summary>
	void On_DestroyAttacker(Character character)
	{
		character.On_Die -= On_DieAttacker;
		character.On_Destroy -= On_DestroyAttacker;
		character.On_Enable -= On_EnableAttacker;

		Collection();
	}

	/// <summary>
	/// The character passed first is the one that died, which here is this scope's attacker, so
	/// death is handled like destruction.
	/// </summary>
	void On_DieAttacker(Character defender, Character attacker)
	{
		On_DestroyAttacker(defender);
	}

	void On_EnableAttacker(Character character, bool enable)
	{
		if (gameObject == null)
		{
			return;
		}

		gameObject.SetActive(enable);

		RemoveAuraAll();
	}

	/// <summary>
	/// Stops hits, drops the effect and any pending effect request, and strips auras. It
	/// unsubscribes from the attacker, clears hit records and hides the object.
	/// </summary>
	void Collection()
	{
		enabled = false;

		FxCollection();

		SingletonBase<FXMng>.Inst.FirePackDeferredCancel(this);

		RemoveAuraAll();

		if (info.is_scope_aura && info.reactionInfo.Attacker != null)
		{
			info.reactionInfo.Attacker.On_Enable -= On_EnableAttacker;
		}

		HitInfo.PutObjects(dictionary_hit_info);

		gameObject.SetActive(false);

		// Returns the scope to the manager's queue only after this short delay.
		Invoke("CollectionDelay", 0.1f);
	}

	private void CollectionDelay()
	{
		SingletonBase<ScopeMng>.Inst.ScopeCollection(this);
	}
}

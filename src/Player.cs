/*
 * Wraps a Character as a game participant. Identity properties read character.info and return
 * fixed defaults when no character is attached. Lifecycle callbacks handle AI activation, minimap
 * registration, the sign effect under the character and PlayerRegister membership. Init subscribes
 * to revive, death and aura events, and OnDestroy removes those subscriptions. Auras that a player
 * character puts on itself are copied to, and removed from, the other sequence slots 0 to 3 that
 * PlayerRegister holds for the same id and team.
 */
using System.Collections.Generic;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Player : MonoBehaviour
{
	public Sight			sight;
	
	// character members
	public Character 		character;
	public AIController		ai_controller;
	
	/// <summary>
	/// Without a character, id, orig_id, team_id and sequence_id read as 0, the flags as false, and
	/// party_id as 1.
	/// </summary>
	public uint	id
	{
		get { return (character == null) ? 0u : (uint)character.info.player_id; }
	}
	
	public uint	orig_id
	{
		get { return (character == null) ? 0u : (uint)character.info.orig_player_id; }
	}
	
	public int	team_id
	{
		get { return (character == null) ? 0 : (int)character.info.team_id; }
	}
	
	public int	party_id
	{
		get { return (character == null) ? 1 : (int)character.info.party_id; }
	}
	
	public int sequence_id
	{
		get { return (character == null) ? 0 : (int)character.info.sequence_id; }
		// Writes are silently dropped when no character is attached.
		set { if (character != null) character.info.sequence_id = value; }
	}
	
	public bool is_gm
	{
		get { return (character != null && character.info.is_gm); }
	}
	
	public bool is_cur_party
	{
		get { return (character != null && character.info.is_cur_party); }
	}
	
	public bool is_cur_player
	{
		get { return (character != null && character.info.is_cur_player); }
	}
	
	public Transform cached_transform
	{
		get { return (character != null) ? character.cached_transform : null; }
	}
	
	/// <summary>
	/// Created lazily by FxPackSignActive, only in game; after that it is only shown or hidden.
	/// </summary>
	private csFxPack fx_pack_sign = null;
	
	/// <summary>
	/// Set in Start so that OnEnable adds to the minimap only on re-enables, not on the first
	/// enable that precedes Start's own add.
	/// </summary>
	private bool is_started = false;
	
	/// <summary>
	/// Fills any unassigned references from the Character on the same object.
	/// </summary>
	void Awake()
	{
		if (character == null)
			character = GetComponent<Character>();
		
		if (character)
		{
			if (sight == null)
				sight = character.sight;

			if (ai_controller == null)
				ai_controller = character.ai_controller;
		}
	}

	/// <summary>
	/// Must be called for the event handlers to work. The aura handlers attach only if aura_list
	/// exists at this point.
	/// </summary>
	public void Init()
	{
		if (character)
		{
			character.On_Revive += On_Revive;
			character.On_Die += On_Die;
			
			if (character.info.aura_list != null)
			{
				character.info.aura_list.On_Add += On_AuraAdd;
				character.info.aura_list.On_Remove += On_AuraRemove;
			}
		}
	}
	
	void Start()
	{		
		is_started = true;
		
		FxPackSignActive(true);
		
		UIMiniMapInfoAdd();
		
		// Lobby players keep their object but lose the AI object. Non-summons outside the lobby
		// deactivate themselves, which also removes them from the minimap through OnDisable.
		if (character && character.info.is_player_lobby)
		{
			if (ai_controller != null)
				ai_controller.gameObject.SetActive(false);
		}
		else if (character.IsSummon() == false)
		{
			gameObject.SetActive(false);
			
			if (ai_controller != null)
				ai_controller.gameObject.SetActive(false);
		}
	}
	
	void OnEnable()
	{
		// AI is enabled only for summons or summon types, and only in game or when tutorial_begin
		// is 0.
		if (character != null && (character.IsSummon() == true || character.IsSummonType() == true) && (SingletonBase<GameDataMng>.Inst.game_in == true || SingletonBase<GameDataMng>.Inst.my_player.tutorial_begin == 0))
		{
			if (ai_controller != null)
				ai_controller.enabled = true;
		}
		
		if (is_started == true)
		{
			UIMiniMapInfoAdd();
		}
	}
	
	void OnDisable()
	{
		UIMiniMapInfoRemove();
	}
	
	void OnDestroy()
	{
		UnRegister();	// *important*
		
		if (character)
		{
			character.On_Revive -= On_Revive;
			character.On_Die -= On_Die;
		
			if (character.info.aura_list != null)
			{
				character.info.aura_list.On_Add -= On_AuraAdd;
				character.info.aura_list.On_Remove -= On_AuraRemove;
			}
		}
		
		sight = null;
		
		character = null;
		ai_controller = null;
	}
	
	void On_AuraAdd(Character attacker, Character defender, Aura aura)
	{
		// Only auras with a nonzero dwStand_by that a player character put on itself are shared.
		// Anything else, including auras already copied from another slot, returns here.
		if (aura == null || aura.tb_aura == null || aura.tb_aura.dwStand_by == 0 || character == null || attacker == null || defender == null || character != attacker || character != defender || attacker.info.is_player == false) return;

		for (int i = 0; i < 4; ++i)
		{
			// Skips this player's own slot; the others are looked up by the same id and team.
			if (i == sequence_id) continue;

			Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(id, team_id, i);

			if (player && player.character)
			{
				player.character.info.aura_list.Add(attacker, aura.tb_aura, aura.value, aura.time, aura.skill_index, aura.skill_sequence_index);
			}
		}
	}
	
	void On_AuraRemove(Character attacker, Character defender, Aura aura)
	{
		if (aura == null || aura.tb_aura == null || aura.tb_aura.dwStand_by == 0 || character == null || attacker == null || defender == null || character != attacker || character != defender || attacker.info.is_player == false) return;
		
		for (int i = 0; i < 4; ++i)
		{
			if (i == sequence_id) continue;
			
			Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(id, team_id, i);
			
			if (player && player.character)
			{
				// Removal passes aura.type where Add passed tb_aura, together with the same value,
				// time and skill indices.
				player.character.info.aura_list.Remove(attacker, aura.type, aura.value, aura.time, aura.skill_index, aura.skill_sequence_index);
			}
		}
	}
	
	void On_Revive(Character character)
	{
		UIMiniMapInfoAdd();
	}
	
	void On_Die(Character defender, Character attacker)
	{
		if (character != null)
		{
			if ( character.info.sequence_id != 0 && character.info.tb_creature != null && character.info.tb_creature.dwChangeType == 2 && SingletonBase<GameDataMng>.Inst.game_in == true )					
			{
				gameObject.SetActive( false );		// Summon 상성몹의 경우 죽으면 비활성 처리
			}
		}

		UIMiniMapInfoRemove();
	}
	
	public void SetIgnoreCharacterCollision()
	{
		SingletonBase<PlayerRegister>.Inst.SetIgnoreCharacterCollision( this );
	}
	
	public void Register()
	{
		SingletonBase<PlayerRegister>.Inst.Register(this);
	}
	
	public void UnRegister()
	{
        if (PlayerRegister.Get != null)
            PlayerRegister.Get.UnRegister(this);
	}
	
	public void FxPackSignActive(bool active)
	{
		if (SingletonBase<GameDataMng>.Inst.game_in)
		{
            if (fx_pack_sign == null)
            {
                if (active)
                {
                    // The ring is sized to the character's ring radius, so radius 1.5 gives
                    // diameter 3.
                    float diameter = character.ring_radius * 2;
                    Vector3 position = Vector3.zero;
                    Vector3 rotation = Vector3.zero;
                    uint fx_id = 0;
                    const uint fx_id_myplayer = 20;
                    const uint fx_id_myplayer_auto = 21;
                    const uint fx_id_party = 22;
                    const uint fx_id_enemy = 23;

                    // Current player: 20, or 21 when dwChangeType is 2 or 3. Other party members:
                    // 22. Everyone else: 23.
                    if (is_cur_party)
                    {
                        if (is_cur_player)
                        {
                            fx_id = fx_id_myplayer;

                            if (character.info.tb_creature != null)
                            {
                                if (character.info.tb_creature.dwChangeType == 2 ||
                                    character.info.tb_creature.dwChangeType == 3)
                                {
                                    fx_id = fx_id_myplayer_auto;
                                }
                            }
                        }
                        else
                        {
                            fx_id = fx_id_party;
                        }
                    }
                    else
                    {
                        fx_id = fx_id_enemy;
                    }

                    fx_pack_sign = SingletonBase<FXMng>.Inst.FirePack(fx_id, cached_transform, null, position, rotation, diameter, 0, 1, true);
                }
            }
		}
		
		// Outside the game no sign is created, so only an existing one is toggled.
		if (fx_pack_sign)
		{
			fx_pack_sign.gameObject.SetActive(active);
		}
	}
	
	private void UIMiniMapInfoAdd()
	{
		if (UIMiniMap.Get != null)
		{
			// The last argument is true only for the current player's own non-summon character.
			UIMiniMap.Get.Add(cached_transform, UIHPMng.GetColor(character), is_cur_player && !character.IsSummon() && !character.IsSummonType());
		}
	}
	
	private void UIMiniMapInfoRemove()
	{
		if (UIMiniMap.Get != null)
			UIMiniMap.Get.Remove(cached_transform);
	}
}

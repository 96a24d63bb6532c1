/*
 * Describes one hit between two characters and routes it to damage calculation and network sync.
 * The attacking side fills a PARAM, and Init(ref PARAM) resolves its indices into table rows.
 * Broadcast(bool) then picks which client computes the damage, applies it to the defender and,
 * when syncing, sends the hit packed as a BROADCAST_INFO together with the RESULT. A receiving
 * client rebuilds the hit with Init(BROADCAST_INFO) and applies the sent result through
 * Broadcast(RESULT). PARAM, BROADCAST_INFO and ReactionInfo take their damage and aura objects
 * from ObjectPoolsMng in OnReset and return them in OnDestroy, with five aura slots each.
 */
using System;
using UnityEngine;
using JalbeRix.Struct;

[Serializable]
public class ReactionInfo {
    public enum Type {
        Psychokinesis,
        AttackBox,
        Missle,
        Scope,

        Max,
    }
    /// <summary>
    /// Filled by Defender.CalcDamage and passed on to DefenderReaction and the network.
    /// </summary>
    public class RESULT {
        public bool die;
        public bool miss;
        public bool block;
        public bool critical;
        public bool invincible;
        public bool[] aura_apply;
        public int hp_prev;
        public int damage;
        public int add_damage;
        public int hp_steal;
        public int reflectrate;

        /// <summary>
        /// The five aura flags are allocated once and only cleared on later resets.
        /// </summary>
        public void OnReset() {
            die = false;
            miss = false;
            block = false;
            critical = false;
            invincible = false;

            if (aura_apply == null) {
                aura_apply = new bool[5];
            } else {
                for (int i = 0; i < aura_apply.Length; i++) {
                    aura_apply[i] = false;
                }
            }
            hp_prev = 0;
            damage = 0;
            add_damage = 0;
            hp_steal = 0;
            reflectrate = 0;
        }
    }
    /// <summary>
    /// Carries table indices rather than rows; Init(ref PARAM) resolves them.
    /// </summary>
    public class PARAM {
        public WeakReference attacker_ref;
        public DamageInfo damageInfo;
        public CharacterAttach character_attach;
        public uint knockback_index;
        public uint skill_index;
        public uint fx_index;
        public AuraInfo[] aura_infos;
        public ReactionInfo.Type AttackType;

        /// <summary>
        /// Held through a WeakReference, so it reads as null when never set or once the target has
        /// been collected.
        /// </summary>
        public Character attacker {
            get { return attacker_ref == null ? null : attacker_ref.Target as Character; }
            set { attacker_ref = new WeakReference(value); }
        }

        /// <summary>
        /// Needs OnReset first, since damageInfo and aura_infos must already exist. Damage values
        /// are refreshed only when an attacker is given; otherwise damageInfo keeps what it had.
        /// </summary>
        public void Set(Character _attacker, CharacterAttach _character_attach, AuraInfo[] _aura_infos,
                        uint _knockback_index, uint _skill_index, uint _fx_index, float _damage_rate, ReactionInfo.Type _attack_type) {
            attacker_ref = new WeakReference(_attacker);
            if (_attacker != null) {
                damageInfo.Set(attacker, _damage_rate);
            }
            character_attach = _character_attach;
            knockback_index = _knockback_index;
            skill_index = _skill_index;
            fx_index = _fx_index;
            AttackType = _attack_type;

            AuraInfo.Copy(_aura_infos, ref aura_infos);
        }

        /// <summary>
        /// Takes a damage object and five aura objects from the pools where missing; slots still
        /// filled are reinitialised instead.
        /// </summary>
        public void OnReset() {
            if (damageInfo == null) {
                damageInfo = SingletonBase<ObjectPoolsMng>.Inst.damage_info.GetObject();
            }
            if (aura_infos == null) {
                aura_infos = new AuraInfo[5];
            }
            for (int i = 0; i < aura_infos.Length; i++) {
                if (aura_infos[i] == null) {
                    aura_infos[i] = SingletonBase<ObjectPoolsMng>.Inst.aura_info.GetObject();
                } else {
                    aura_infos[i].Init();
                }
            }
        }

        /// <summary>
        /// Without the pool manager it returns before clearing anything.
        /// </summary>
        public void OnDestroy() {
            if (SingletonBase<ObjectPoolsMng>.Get == null) {
                return;
            }
            attacker_ref = null;
            character_attach = null;
            knockback_index = 0;
            skill_index = 0;
            fx_index = 0;
            AttackType = ReactionInfo.Type.AttackBox;

            SingletonBase<ObjectPoolsMng>.Get.damage_info.PutObject(ref damageInfo);
            for (int i = 0; i < aura_infos.Length; i++) {
                SingletonBase<ObjectPoolsMng>.Get.aura_info.PutObject(ref aura_infos[i]);
            }
        }

        /// <summary>
        /// The WeakReference object itself is shared with other; damage and aura data are copied
        /// into this instance's own objects.
        /// </summary>
        public void Copy(PARAM other) {
            attacker_ref = other.attacker_ref;
            damageInfo.Copy(other.damageInfo);
            character_attach = other.character_attach;
            knockback_index = other.knockback_index;
            skill_index = other.skill_index;
            fx_index = other.fx_index;
            AuraInfo.Copy(other.aura_infos, ref aura_infos);
            AttackType = other.AttackType;
        }
    }
    /// <summary>
    /// Network form of a hit: vectors as VECTOR3, characters as info records and table rows as IDs.
    /// </summary>
    public class BROADCAST_INFO {
        public _CLIENT_CHARACTER_INFO attacker_info = new _CLIENT_CHARACTER_INFO();
        public _CLIENT_CHARACTER_INFO defender_info = new _CLIENT_CHARACTER_INFO();
        public VECTOR3 AttackPos = new VECTOR3();
        public VECTOR3 AttackDir = new VECTOR3();
        public VECTOR3 DefencePos = new VECTOR3();
        public VECTOR3 DefenceDir = new VECTOR3();
        public VECTOR3 KnockbackDir = new VECTOR3();
        public DamageInfo damageInfo;
        public uint knockback_index;
        public uint skill_index;
        public uint fx_index;
        public AuraInfo[] aura_infos = new AuraInfo[5];
        public ReactionInfo.Type AttackType;

        /// <summary>
        /// Each reset replaces all five vectors and the damage object with objects from the pool,
        /// so the ones made by the field initialisers are replaced at the first reset.
        /// </summary>
        public void OnReset() {
            AttackPos = SingletonBase<ObjectPoolsMng>.Inst.vector_3.GetObject();
            AttackDir = SingletonBase<ObjectPoolsMng>.Inst.vector_3.GetObject();
            DefencePos = SingletonBase<ObjectPoolsMng>.Inst.vector_3.GetObject();
            DefenceDir = SingletonBase<ObjectPoolsMng>.Inst.vector_3.GetObject();
            KnockbackDir = SingletonBase<ObjectPoolsMng>.Inst.vector_3.GetObject();
            damageInfo = SingletonBase<ObjectPoolsMng>.Inst.damage_info.GetObject();
            for (int i = 0; i < aura_infos.Length; i++) {
                if (aura_infos[i] == null) {
                    aura_infos[i] = SingletonBase<ObjectPoolsMng>.Inst.aura_info.GetObject();
                } else {
                    aura_infos[i].Init();
                }
            }
        }

        /// <summary>
        /// Returns everything OnReset took; the two character infos stay with this object.
        /// </summary>
        public void OnDestroy() {
            if (SingletonBase<ObjectPoolsMng>.Get == null) {
                return;
            }
            SingletonBase<ObjectPoolsMng>.Get.vector_3.PutObject(ref AttackPos);
            SingletonBase<ObjectPoolsMng>.Get.vector_3.PutObject(ref AttackDir);
            SingletonBase<ObjectPoolsMng>.Get.vector_3.PutObject(ref DefencePos);
            SingletonBase<ObjectPoolsMng>.Get.vector_3.PutObject(ref DefenceDir);
            SingletonBase<ObjectPoolsMng>.Get.vector_3.PutObject(ref KnockbackDir);
            SingletonBase<ObjectPoolsMng>.Get.damage_info.PutObject(ref damageInfo);
            for (int i = 0; i < aura_infos.Length; i++) {
                SingletonBase<ObjectPoolsMng>.Get.aura_info.PutObject(ref aura_infos[i]);
            }
        }
    }

    private WeakReference attacker = null;
    /// <summary>
    /// The setter wraps the value even when it is null; the getter gives null when unset or
    /// collected.
    /// </summary>
    public Character Attacker {
        get { return attacker == null ? null : attacker.Target as Character; }
        set { attacker = new WeakReference(value); }
    }
    private WeakReference defender = null;
    public Character Defender {
        get { return defender == null ? null : defender.Target as Character; }
        set { defender = new WeakReference(value); }
    }
    public Vector3 AttackPos;
    public Vector3 AttackDir;
    public Vector3 DefencePos;
    public Vector3 DefenceDir;
    public Vector3 KnockbackDir;
    public DamageInfo damageInfo;
    public CharacterAttach character_attach;
    public _TABLE_KNOCKBACK tb_knockback;
    public _TABLE_SKILL tb_skill;
    public _TABLE_FX tb_fx_damage;
    /// <summary>
    /// One table row per aura slot, filled from aura_infos[i].dwIndex during Init.
    /// </summary>
    public _TABLE_AURA[] tb_auras = new _TABLE_AURA[5];
    public AuraInfo[] aura_infos = new AuraInfo[5];
    public ReactionInfo.Type AttackType = Type.AttackBox;

    public void OnReset() {
        if (damageInfo == null) {
            damageInfo = SingletonBase<ObjectPoolsMng>.Inst.damage_info.GetObject();
        }
        for (int i = 0; i < aura_infos.Length; i++) {
            if (aura_infos[i] == null) {
                aura_infos[i] = SingletonBase<ObjectPoolsMng>.Inst.aura_info.GetObject();
            } else {
                aura_infos[i].Init();
            }
        }
    }

    /// <summary>
    /// Clears the hit and returns its pooled parts; without the pool manager the object is left as
    /// it is.
    /// </summary>
    public void OnDestroy() {
        if (SingletonBase<ObjectPoolsMng>.Get == null) {
            return;
        }
        attacker = null;
        defender = null;
        AttackPos = Vector3.zero;
        AttackDir = Vector3.zero;
        DefencePos = Vector3.zero;
        DefenceDir = Vector3.zero;
        KnockbackDir = Vector3.zero;
        SingletonBase<ObjectPoolsMng>.Get.damage_info.PutObject(ref damageInfo);
        character_attach = null;
        tb_knockback = null;
        tb_skill = null;
        tb_fx_damage = null;
        for (int i = 0; i < tb_auras.Length; i++) {
            tb_auras[i] = null;
        }
        for (int i = 0; i < aura_infos.Length; i++) {
            SingletonBase<ObjectPoolsMng>.Get.aura_info.PutObject(ref aura_infos[i]);
        }
        AttackType = Type.AttackBox;
    }

    /// <summary>
    /// Local setup from a PARAM. AttackPos is the attacker's current position, or zero when the
    /// attacker is gone, and Defender is not set here. Aura rows are looked up after the aura data
    /// is copied, so they follow the copied indices.
    /// </summary>
    public void Init(ref PARAM param) {
        Attacker = param.attacker;
        AttackPos = param.attacker ? param.attacker.cached_transform.position : Vector3.zero;
        damageInfo.Copy(param.damageInfo);
        character_attach = param.character_attach;
        tb_knockback = TableManager.Inst.m_TABLE_KNOCKBACK.Find(param.knockback_index);
        tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(param.skill_index);
        tb_fx_damage = TableManager.Inst.m_TABLE_FX.Find(param.fx_index);
        AuraInfo.Copy(param.aura_infos, ref aura_infos);
        AttackType = param.AttackType;

        for (int i = 0; i < 5; i++) {
            tb_auras[i] = TableManager.Inst.m_TABLE_AURA.Find(aura_infos[i].dwIndex);
        }
    }

    public void Init(BROADCAST_INFO param) {
        Attacker = SingletonBase<CharacterMng>.Inst.GetCharacter(param.attacker_info);
        Defender = SingletonBase<CharacterMng>.Inst.GetCharacter(param.defender_info);
        // The explicit casts turn the network VECTOR3 values back into Unity vectors.
        AttackPos = (Vector3)param.AttackPos;
        AttackDir = (Vector3)param.AttackDir;
        DefencePos = (Vector3)param.DefencePos;
        DefenceDir = (Vector3)param.DefenceDir;
        KnockbackDir = (Vector3)param.KnockbackDir;
        damageInfo.Copy(param.damageInfo);

        // The attach is rebuilt locally: AttackBox takes the attacker's attack box attach and
        // Missle clears it, while other types or a missing attacker keep the previous value.
        if (Attacker != null) {
            if (param.AttackType == ReactionInfo.Type.AttackBox) {
                character_attach = Attacker.attackbox.character_attach;
            } else if (param.AttackType == ReactionInfo.Type.Missle) {
                character_attach = null;
            }
        }
        tb_knockback = TableManager.Inst.m_TABLE_KNOCKBACK.Find(param.knockback_index);
        tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(param.skill_index);
        tb_fx_damage = TableManager.Inst.m_TABLE_FX.Find(param.fx_index);
        AuraInfo.Copy(param.aura_infos, ref aura_infos);
        for (int i = 0; i < 5; i++) {
            tb_auras[i] = TableManager.Inst.m_TABLE_AURA.Find(aura_infos[i].dwIndex);
        }
        AttackType = param.AttackType;
    }

    /// <summary>
    /// True when any filled aura slot reports it; false when all five slots are empty.
    /// </summary>
    public bool IsReactionToHurtBreak() {
        bool result = false;
        for (int i = 0; i < 5; i++) {
            if (tb_auras[i] != null) {
                result |= tb_auras[i].IsReactionToHurtBreak();
            }
        }
        return result;
    }

    /// <summary>
    /// The same OR over the aura slots, for the ignore flag.
    /// </summary>
    public bool IsReactionIgnoreBreak() {
        bool result = false;
        for (int i = 0; i < 5; i++) {
            if (tb_auras[i] != null) {
                result |= tb_auras[i].IsReactionIgnoreBreak();
            }
        }
        return result;
    }

    /// <summary>
    /// Knockback time for the defender's state in the air or on the ground, plus the extra stiffen,
    /// divided by the attack speed rate; e.g. (0.2 + 0.1) / 1.5 = 0.2. Zero without a defender or a
    /// knockback row.
    /// </summary>
    public float GetAttackerStiffenTime() {
        if (Defender == null || tb_knockback == null) {
            return 0.0f;
        }
        return (tb_knockback.Info(Defender.IsAir()).fAttackerStiffenTime + damageInfo.attack_stiffen) / damageInfo.attack_accelerate_rate;
    }

    public float GetDefenderStiffenTime() {
        if (Defender == null || tb_knockback == null) {
            return 0.0f;
        }
        return (tb_knockback.Info(Defender.IsAir()).fDefenderStiffenTime + damageInfo.attack_stiffen) / damageInfo.attack_accelerate_rate;
    }

    public void Copy(ReactionInfo other) {
        Attacker = other.Attacker;
        Defender = other.Defender;
        AttackPos = other.AttackPos;
        AttackDir = other.AttackDir;
        damageInfo.Copy(other.damageInfo);
        tb_knockback = other.tb_knockback;
        tb_skill = other.tb_skill;
        tb_fx_damage = other.tb_fx_damage;
        // Cloned so the two objects do not share one array; the rows inside are the same
        // references.
        tb_auras = (_TABLE_AURA[])other.tb_auras.Clone();
        AuraInfo.Copy(other.aura_infos, ref aura_infos);
        AttackType = other.AttackType;
    }

    /// <summary>
    /// Flattens the hit for the network: characters become info records and table rows become their
    /// IDs, with 0 for a missing row. The target must have been reset so its vectors and damage
    /// object exist.
    /// </summary>
    private void CreateBroadcastInfo(BROADCAST_INFO broadcast_info) {
        Util.To_CHARACTER_INFO(Attacker, broadcast_info.attacker_info);
        Util.To_CHARACTER_INFO(Defender, broadcast_info.defender_info);
        broadcast_info.AttackPos.Set(AttackPos);
        broadcast_info.AttackDir.Set(AttackDir);
        broadcast_info.DefencePos.Set(DefencePos);
        broadcast_info.DefenceDir.Set(DefenceDir);
        broadcast_info.KnockbackDir.Set(KnockbackDir);
        broadcast_info.damageInfo.Copy(damageInfo);
        broadcast_info.knockback_index = tb_knockback == null ? 0 : tb_knockback.dwID;
        broadcast_info.skill_index = tb_skill == null ? 0 : tb_skill.dwID;
        broadcast_info.fx_index = tb_fx_damage == null ? 0 : tb_fx_damage.dwID;
        AuraInfo.Copy(aura_infos, ref broadcast_info.aura_infos);
        broadcast_info.AttackType = AttackType;
    }
    /// <summary>
    /// Picks one client to calculate each hit while syncing. A player attacker is handled by its
    /// own client, or by the room master when that player is offline; failing that, a player
    /// defender decides the same way, and hits between non-players go to the room master. Other
    /// clients do nothing here. When sync is off or isMine is false, the hit is calculated and
    /// applied locally without sending.
    /// </summary>
    public void Broadcast(bool isMine) {
        if (isMine && SingletonBase<PlayerSyncMng>.Inst.enabled) {
            bool attacker_is_player = Attacker != null && Attacker.info.is_player;
            bool defender_is_player = Defender != null && Defender.info.is_player;
            bool attacker_is_mine = Attacker != null && Attacker.info.is_cur_player;
            bool defender_is_mine = Defender != null && Defender.info.is_cur_player;
            bool is_send = false;
            if (attacker_is_player) {
                if (attacker_is_mine || (SingletonBase<PlayerSyncMng>.Inst.is_room_master && !SingletonBase<GameDataMng>.Inst.multi_play_data.IsOnline((uint)Attacker.info.player_id, false))) {
                    is_send = true;
                }
            } else {
                if (defender_is_player) {
                    if (defender_is_mine || (SingletonBase<PlayerSyncMng>.Inst.is_room_master && !SingletonBase<GameDataMng>.Inst.multi_play_data.IsOnline((uint)Defender.info.player_id, false))) {
                        is_send = true;
                    }
                } else {
                    is_send = SingletonBase<PlayerSyncMng>.Inst.is_room_master;
                }
            }
            if (is_send) {
                // Defender may be unset or already collected, so it is checked before use.
                if (Defender && Defender.IsHitPossible()) {
                    RESULT result = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.GetObject();
                    Defender.CalcDamage(this, result);
                    Defender.DefenderReaction(this, result, false);

                    // The result is calculated and applied here first, then sent with the packed
                    // hit; both pooled objects are returned as soon as Reaction returns.
                    BROADCAST_INFO broadcast_info = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_broadcast_info.GetObject();
                    CreateBroadcastInfo(broadcast_info);
                    SingletonBase<PlayerSyncMng>.Inst.Reaction(true, broadcast_info, result);
                    SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.PutObject(ref result);
                    SingletonBase<ObjectPoolsMng>.Inst.reaction_info_broadcast_info.PutObject(ref broadcast_info);
                }
            }
        } else {
            // Without sending, the result object only lives for this call.
            if (Defender && Defender.IsHitPossible()) {
                RESULT result = SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.GetObject();
                Defender.CalcDamage(this, result);
                Defender.DefenderReaction(this, result, false);
                SingletonBase<ObjectPoolsMng>.Inst.reaction_info_result.PutObject(ref result);
            }
        }
    }
    /// <summary>
    /// Applies a result calculated on another client. The defender is moved toward the sent
    /// DefencePos over 0.3 only when the hit did damage or left it hit, down or waking up.
    /// </summary>
    public void Broadcast(RESULT result) {
        if (Defender) {
            Defender.DefenderReaction(this, result, true);

            if (result.damage != 0 || result.add_damage != 0 || Defender.IsHit() || Defender.IsDown() || Defender.IsWakeUp()) {
                Defender.MoveSync(DefencePos, 0.3f);
            }
        }
    }
}

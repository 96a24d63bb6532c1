/*
 * Builds characters from creature table rows and keeps them in one list for lookups and bulk
 * updates. CreateCharacter assembles the GameObject, its info, physics, sight child, AI and parts,
 * and appends the result. The role methods (Player_Attach, Npc_Attach, Enemy_Attach, plus attack
 * box and missile shooter) are called afterwards to add behaviour. CreateWait, CreateComplete and
 * LoadingComplete track pending asynchronous creations. A separate prefab cache keyed by path
 * records last use time and owner so SomeGarbageCollection can evict idle entries.
 */
using System.Collections.Generic;
using UnityEngine;
using JalbeRix.Struct;

public class CharacterMng : SingletonBase<CharacterMng>
{
    public class SortByDistanceInfo
    {
        public Character character;
        public float distance;

        public void Set(Character _character, Vector3 position)
        {
            character = _character;
            // A null character gets float.MaxValue, so it sorts after every real one; a character
            // at (3,4,0) measured from the origin gets 5.
            distance = _character == null ? float.MaxValue : (_character.cached_transform.position - position).magnitude;
        }
    }

    /// <summary>
    /// Cached prefab for CreateGameObject, stamped on each use with the time and the requesting
    /// player for eviction.
    /// </summary>
    class CACHE
    {
        public Object prefab;
        public float last_time;
        public uint player_id;
    }

    public Dictionary<string, string> shaderTable_Default2Distortion = new Dictionary<string, string>();
    public Dictionary<string, string> shaderTable_Default2Matcap = new Dictionary<string, string>();

    /// <summary>
    /// Destroyed characters compare equal to null under Unity's overloaded ==, so Clean runs before
    /// most loops over this list.
    /// </summary>
    List<Character> characters = new List<Character>();
    List<CreateCharacter> create_waits = new List<CreateCharacter>();
    Dictionary<string, CACHE> caches = new Dictionary<string, CACHE>();
    int loading_count;
    bool m_all_camera_in = true;

    public bool all_camera_in
    {
        get { return m_all_camera_in; }
        // True puts every live character in camera; false keeps only those flagged
        // is_camera_in_always. Characters created later copy the current value when created.
        set
        {
            m_all_camera_in = value;
            Clean();
            foreach (Character c in characters) c.info.is_camera_in = value || c.info.is_camera_in_always;
        }
    }

    void Clean() { characters.RemoveAll(c => c == null); }

    /// <summary>
    /// Returns null when the creature row is missing. Otherwise every step below runs and the
    /// character is appended last. skill_list must exist before CreateAIController, which reads its
    /// slot count.
    /// </summary>
    public Character CreateCharacter(int creature_index, bool player, int party_id, uint player_id, int team_id, int level, int serial, bool simpleAnimator, bool shader)
    {
        _TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find((uint)creature_index);
        if (tb_creature == null) return null;

        GameObject go = null;
        if (!StringMng.IsEmpty(tb_creature.szBonePath))
        {
            Object prefab = ResourceManager.Inst.Load(StringMng.Format("{0}.prefab", tb_creature.szBonePath));
            if (prefab != null) go = Instantiate(prefab) as GameObject;
        }
        if (go == null) go = new GameObject();
        // For example, creature 101, player 7, team 2, with 3 characters already listed gives
        // "101_7_2_3".
        go.name = StringMng.Format("{0}_{1}_{2}_{3}", tb_creature.dwID, player_id, team_id, characters.Count);
        go.layer = SingletonBase<LayerMaskNumber>.Inst.Character;
        // A zero or negative unit size falls back to 1.
        float scale = tb_creature.fUnitsize > 0f ? tb_creature.fUnitsize : 1f;
        go.transform.localScale = new Vector3(scale, scale, scale);

        Character character = Util.GetOrAddComponent<Character>(go);
        character.cached_transform = go.transform;
        Character.INFO info = character.info;
        info.tb_creature = tb_creature;
        info.is_player = player;
        info.is_avatar = tb_creature.IsAvatar();
        info.player_id = player_id;
        info.orig_player_id = player_id;
        info.team_id = team_id;
        info.party_id = party_id;
        info.serial = serial;
        info.avatar_serial = info.is_avatar ? serial : 0;
        info.monster_serial = info.is_avatar ? 0 : serial;
        // Level 0 or below is raised to 1.
        info.dwLevel = Mathf.Max(level, 1);
        // The list size at creation. After Clean drops destroyed entries, this is no longer a list
        // index.
        info.key = characters.Count;
        info.is_cur_player = player && player_id == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        // Non-player characters are never in the current party. A player is in it if it is the
        // current player, or in multi-play if it shares the party id.
        info.is_cur_party = player && (info.is_cur_player || IsCurParty(party_id));
        info.is_camera_in = m_all_camera_in;
        info.duration = (int)tb_creature.dwDurability;
        info.duration_cost = tb_creature.dwDurabilityCost;
        info.duration_max = tb_creature.dwDurability;
        info.move_speed_origin = tb_creature.fMoveSpeed;
        info.move_speed = tb_creature.fMoveSpeed;
        _TABLE_ABILITY tb_ability = TableManager.Inst.m_TABLE_ABILITY.Find(tb_creature.dwAbility_index);
        info.ability = new Ability(tb_ability == null ? null : tb_ability.info);
        // Built after ability because the aura list takes it.
        info.aura_list = new Aura_List(character, info.ability);
        info.skill_list = new Skill_List(character);
        info.skill_option_list = new Skill_Option_List(character);

        // A model's prefab carries its Animator; a blank placeholder (art that is not shipped) gets an empty one.
        character.animator = go.GetComponentInChildren<Animator>() ?? go.AddComponent<Animator>();
        character.controller = go.GetComponent<CharacterController>();
        character.nav_agent = Util.GetOrAddComponent<NavMeshAgent>(go);
        character.nav_agent.speed = info.move_speed;
        // A capsule is added only when the root has no collider, with 0.5 radius and 2 height when
        // the table gives none.
        if (go.GetComponent<Collider>() == null)
        {
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.radius = tb_creature.fRadius > 0f ? tb_creature.fRadius : 0.5f;
            capsule.height = tb_creature.fHeight > 0f ? tb_creature.fHeight : 2f;
        }
        character.attacker_position = Util.GetOrAddComponent<AttackerPosition>(go);
        character.attacker_position.character = character;

        GameObject go_sight = new GameObject("Sight");
        go_sight.transform.parent = go.transform;
        go_sight.transform.localPosition = Vector3.zero;
        go_sight.AddComponent<SphereCollider>();
        // Unity's physics reports contacts only when a Rigidbody takes part, so the sight collider
        // gets one.
        go_sight.AddComponent<Rigidbody>();
        character.sight = go_sight.AddComponent<Sight>();
        character.sight.character = character;

        // Players and monsters read different AI prefab paths from the same row.
        character.ai_controller = CreateAIController(character, player ? tb_creature.szPlayerAIControllerPath : tb_creature.szMonsterAIControllerPath);

        character.slots.Init(go.transform);
        character.parts = new CharacterParts();
        // The parts index is set before Init, which uses the character. Shaders are applied only
        // on request.
        character.parts.dwPartsBasic_index = tb_creature.dwPartsBasic_index;
        character.parts.Init(character);
        if (shader) character.parts.SetShaders();

        characters.Add(character);
        return character;
    }

    /// <summary>
    /// Outside multi-play no party data is fetched, so only the current player's own characters
    /// count as current party.
    /// </summary>
    bool IsCurParty(int party_id)
    {
        GameDataMng data = SingletonBase<GameDataMng>.Inst;
        GameDataStruct.MULTI_PLAY_PLAYER_DATA my = data.multi_play_in ? data.GetMultiPlayPlayerData((uint)data.cur_player_id) : null;
        return my != null && my.party_id == party_id;
    }

    /// <summary>
    /// Uses the AI prefab when it loads, else an empty "AI" object, placed at the character's
    /// origin. An AISkill is added only when the prefab lacks one and there are skill slots. It
    /// lists each slot with a first selected skill, using 1-based indexes at full percent. With 3
    /// slots and slot 2 empty, the indexes are 1 and 3.
    /// </summary>
    AIController CreateAIController(Character character, string path)
    {
        GameObject go_ai = null;
        if (!StringMng.IsEmpty(path))
        {
            Object prefab = ResourceManager.Inst.Load(StringMng.Format("{0}.prefab", path));
            if (prefab != null) go_ai = Instantiate(prefab) as GameObject;
        }
        if (go_ai == null) go_ai = new GameObject("AI");
        go_ai.transform.parent = character.cached_transform;
        go_ai.transform.localPosition = Vector3.zero;
        AIController controller = Util.GetOrAddComponent<AIController>(go_ai);
        if (go_ai.GetComponent<AISkill>() == null && character.info.skill_list.skill_slot_max > 0)
        {
            AISkill ai_skill = go_ai.AddComponent<AISkill>();
            List<AISkill.Skill_Info> infos = new List<AISkill.Skill_Info>();
            for (int i = 0; i < character.info.skill_list.skill_slot_max; i++)
            {
                if (character.info.skill_list.GetSelectedFirstSkill(i) == null) continue;
                AISkill.Skill_Info skill_info = new AISkill.Skill_Info();
                skill_info.skill_index = i + 1;
                skill_info.percent = 1f;
                infos.Add(skill_info);
            }
            ai_skill.skill_infos = infos.ToArray();
        }
        return controller;
    }

    /// <summary>
    /// Duplicates are ignored, so one CreateComplete clears a request.
    /// </summary>
    public void CreateWait(CreateCharacter create)
    {
        if (!create_waits.Contains(create)) create_waits.Add(create);
    }

    public void CreateComplete(CreateCharacter create)
    {
        create_waits.Remove(create);
    }

    /// <summary>
    /// Destroyed requests are dropped so they cannot hold loading open.
    /// </summary>
    public void LoadingCountInit()
    {
        loading_count = 0;
        create_waits.RemoveAll(c => c == null);
    }

    public void LoadingStart()
    {
        loading_count++;
    }

    /// <summary>
    /// Loading is complete once no live creation request remains.
    /// </summary>
    public bool LoadingComplete()
    {
        create_waits.RemoveAll(c => c == null);
        return create_waits.Count == 0;
    }

    public void AttackBox_Attach(Character character)
    {
        if (character == null) return;
        // The box comes from the shared pool and rides at the character's origin.
        AttackBox box = SingletonBase<GameObjectPoolsMng>.Inst.attack_box.GetObject();
        box.transform.parent = character.cached_transform;
        box.transform.localPosition = Vector3.zero;
        character.attackbox = box;
    }

    public void MissileShooter_Attach(Character character)
    {
        if (character == null) return;
        character.missile_shooter = Util.GetOrAddComponent<MissileShooter>(character.gameObject);
    }

    public void Player_Attach(Character character, int sequence_id)
    {
        if (character == null) return;
        // sequence_id is set before Register, because GetCharacter matches on it.
        character.info.sequence_id = sequence_id;
        Player player = Util.GetOrAddComponent<Player>(character.gameObject);
        // The player's own characters send their moves, attacks and skills to the other players of the match (the sync agent);
        // the others' characters only play what comes.
        if (character.info.player_id == (uint)SingletonBase<GameDataMng>.Inst.cur_player_id)
            Util.GetOrAddComponent<CharacterSyncAgent>(character.gameObject);
        player.character = character;
        player.sight = character.sight;
        player.ai_controller = character.ai_controller;
        character.player = player;
        // The player is wired to the character, sight and AI before Init and Register.
        player.Init();
        player.Register();
    }

    public void Npc_Attach(Character character, Npc.INFO npc_info)
    {
        if (character == null) return;
        Npc npc = Util.GetOrAddComponent<Npc>(character.gameObject);
        npc.character = character;
        npc.sight = character.sight;
        // A null npc_info keeps the component's existing info.
        if (npc_info != null) npc.info = npc_info;
        character.npc = npc;
    }

    public void Enemy_Attach(Character character, int sequence_id)
    {
        if (character == null) return;
        // Set before Register, as in Player_Attach.
        character.info.sequence_id = sequence_id;
        Enemy enemy = Util.GetOrAddComponent<Enemy>(character.gameObject);
        enemy.character = character;
        enemy.ai_controller = character.ai_controller;
        character.enemy = enemy;
        enemy.Register();
    }

    public Character GetCharacter(Collider other)
    {
        if (other == null) return null;
        Character character = other.GetComponent<Character>();
        // GetComponentInParent lets a child collider, such as the Sight sphere, resolve to its
        // owning character.
        return character != null ? character : other.GetComponentInParent<Character>();
    }

    public Character GetCharacter(_CLIENT_CHARACTER_INFO info)
    {
        return info == null ? null : GetCharacter(info.is_player, info.player_id, info.team_id, info.sequence_id);
    }

    /// <summary>
    /// Players are first looked up in the player registry, then scanned. Players must match
    /// player_id, team and sequence; non-players match only on sequence_id.
    /// </summary>
    public Character GetCharacter(bool is_player, uint player_id, int team_id, int sequence_id)
    {
        if (is_player)
        {
            Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, sequence_id);
            if (player != null) return player.character;
        }
        Clean();
        foreach (Character c in characters)
        {
            if (c.info.is_player != is_player || c.info.sequence_id != sequence_id) continue;
            if (is_player && (c.info.player_id != player_id || c.info.team_id != team_id)) continue;
            return c;
        }
        return null;
    }

    /// <summary>
    /// Player ids are ordered with the current player first, then others in list order of first
    /// appearance; player_index picks from that order. With current id 5 and characters of ids 9,
    /// 5, 7 the order is [5, 9, 7], so index 2 means 7. A negative team_id accepts any team. For
    /// non-players only sequence_id matters.
    /// </summary>
    public Character GetCharacterByIndex(bool is_player, int player_index, int team_id, int sequence_id)
    {
        Clean();
        List<uint> ids = new List<uint>();
        uint my_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        if (is_player) ids.Add(my_id);
        foreach (Character c in characters)
            if (c.info.is_player == is_player && is_player && !ids.Contains(c.info.player_id)) ids.Add(c.info.player_id);
        foreach (Character c in characters)
        {
            if (c.info.is_player != is_player || c.info.sequence_id != sequence_id) continue;
            if (is_player)
            {
                if (Util.IsOutOfIndex(ids.Count, player_index) || c.info.player_id != ids[player_index]) continue;
                if (team_id >= 0 && c.info.team_id != team_id) continue;
            }
            return c;
        }
        return null;
    }

    public void AnimatorSetting(Character character, RuntimeAnimatorController controller)
    {
        if (character != null) AnimatorSetting(character.animator, controller, true);
    }

    public void AnimatorSetting(Animator animator, RuntimeAnimatorController controller)
    {
        AnimatorSetting(animator, controller, true);
    }

    /// <summary>
    /// Null animator or controller does nothing. Rebind re-binds the animator after the controller
    /// swap.
    /// </summary>
    public void AnimatorSetting(Animator animator, RuntimeAnimatorController controller, bool rebind)
    {
        if (animator == null || controller == null) return;
        animator.runtimeAnimatorController = controller;
        if (rebind) animator.Rebind();
    }

    /// <summary>
    /// A prefab is loaded once per path and cached; a failed load is not cached and returns null.
    /// Each call refreshes the time and overwrites the owner with this caller.
    /// </summary>
    public GameObject CreateGameObject(string path, uint player_id)
    {
        CACHE cache;
        if (!caches.TryGetValue(path, out cache))
        {
            Object prefab = ResourceManager.Inst.Load(path);
            if (prefab == null) return null;
            cache = new CACHE();
            cache.prefab = prefab;
            caches[path] = cache;
        }
        cache.last_time = Time.time;
        cache.player_id = player_id;
        return Instantiate(cache.prefab) as GameObject;
    }

    /// <summary>
    /// Only forgets the cache entry; instances already created stay.
    /// </summary>
    public void RemoveGameObject(string path)
    {
        caches.Remove(path);
    }

    /// <summary>
    /// Evicts entries not owned by ignore_player_id and idle at least unused_seconds. With 60
    /// seconds, last use 100 and now 170, the 70 idle seconds evict it. Keys are collected first
    /// because a dictionary cannot change during enumeration.
    /// </summary>
    public void SomeGarbageCollection(float unused_seconds, int ignore_player_id)
    {
        List<string> removes = new List<string>();
        foreach (KeyValuePair<string, CACHE> pair in caches)
            if (pair.Value.player_id != (uint)ignore_player_id && Time.time - pair.Value.last_time >= unused_seconds) removes.Add(pair.Key);
        foreach (string path in removes) caches.Remove(path);
    }

    public void SetCharacterLightInfo()
    {
        Clean();
        // Characters without parts are skipped.
        foreach (Character c in characters) if (c.parts != null) c.parts.SetCharacterLightInfo();
    }

    public void SkillWarmUp()
    {
        Clean();
        // Characters without a skill list are skipped.
        foreach (Character c in characters) if (c.info.skill_list != null) c.info.skill_list.WarmUp();
    }
}

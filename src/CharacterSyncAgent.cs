/*
 * Relays one character's movement and actions to the network sync services. On Start it finds the
 * sibling Character and subscribes handlers to its events. One second later it starts a
 * once-per-second position poll, using the agora route or the field route depending on
 * GameDataMng. Each poll sends a move packet only when the position differs from the last one sent
 * successfully. Event handlers forward actions to PlayerSyncMng, and most of them first check that
 * the manager is enabled and that the character allows sync. On destroy, polling stops and one
 * final position update is attempted.
 */
using UnityEngine;
public class CharacterSyncAgent : MonoBehaviour
{
    public Character character;
    /// <summary>
    /// This reads through the character field, so the field must be assigned before the property is
    /// used.
    /// </summary>
    public bool is_sync_possible { get { return character.IsSyncPossible(); } }
    private bool is_player { get { return (bool)character.info.is_player; } }
    private uint player_id { get { return (uint)character.info.player_id; } }
    private int sequence_id { get { return (int)character.info.sequence_id; } }

    /// <summary>
    /// position_prev is the last position sent successfully, and position_curr is the latest
    /// sample. Polls compare the two so they can skip sending when the character has not moved.
    /// </summary>
    private Vector3 position_prev { get; set; }
    private Vector3 position_curr { get; set; }

    private void Start()
    {
        character = GetComponent<Character>();
        // Without a Character, no handlers are subscribed and no polling is scheduled.
        if (character == null)
        {
            return;
        }
        character.On_Move += new Character.MoveHandler(On_Move);
        character.On_MoveDirection += new Character.MoveDirectionHandler(On_MoveDirection);
        character.On_MoveStop += new Character.MoveStopHandler(On_MoveStop);
        character.On_Attack += new Character.AttackHandler(On_Attack);
        character.On_Skill += new Character.SkillHandler(On_Skill);
        character.On_SkillEnd += new Character.SkillEndHandler(On_SkillEnd);
        character.On_SkillBookOffsetHandler += new Character.SkillBookOffsetHandler(On_SkillBookOffsetHandler);
        character.On_Warp += new Character.WarpHandler(On_Warp);
        character.On_Summon += new Character.SummonHandler(On_Summon);
        character.On_Damage += new Character.DamageHandler(On_Damage);
        character.On_Kill += new Character.KillHandler(On_Kill);
        character.On_Die += new Character.DieHandler(On_Die);
        character.On_Revive += new Character.ReviveHandler(On_Revive);
        character.On_Emotion += new Character.EmotionHandler(On_Emotion);

        Invoke("UpdateInvoke", 1f);
    }
    private void OnDestroy()
    {
        // Stops the repeating poll before the final flush below.
        CancelInvoke();

        if (GameDataMng.Get == null)
        {
            return;
        }
        // The final update uses the same change check, so nothing is sent unless the character
        // moved after the last successful send.
        if (GameDataMng.Get.agora_in)
        {
            UpdateAgora();
        }
        else if (GameDataMng.Get.field_in)
        {
            UpdateField();
        }
    }
    private void UpdateInvoke()
    {
        // Seeding both positions with the current one means the first poll sends nothing unless
        // the character has moved since. If the game is in neither the agora nor a field, no poll
        // is started.
        position_prev = position_curr = character.cached_transform.position;

        if (GameDataMng.Inst.agora_in)
        {
            InvokeRepeating("UpdateAgora", 1f, 1f);
        }
        else if (GameDataMng.Inst.field_in)
        {
            InvokeRepeating("UpdateField", 1f, 1f);
        }
    }
    private void UpdateAgora()
    {
        // Each early return leaves position_prev unchanged, so the pending movement is retried at
        // the next poll.
        if (!IsUpdatePossible() || SocketMng.Get == null || SocketMng.Get.PacketManager == null
            || GameDataMng.Get == null)
        {
            return;
        }
        SocketMng.Get.PacketManager.Send_Move_Agora(player_id, position_curr);
        // The local cache entry is updated only for a player already present in
        // channel_player_datas.
        if (GameDataMng.Get.multi_play_data.channel_player_datas.ContainsKey(player_id))
        {
            GameDataMng.Get.multi_play_data.channel_player_datas[player_id].positions[0] = position_curr;
        }
        UpdateSuccess();
    }
    private void UpdateField()
    {
        if (!IsUpdatePossible() || SocketMng.Get == null || SocketMng.Get.PacketManager == null)
        {
            return;
        }
        SocketMng.Get.PacketManager.Send_Dungeon_Move(player_id, sequence_id, position_curr);
        UpdateSuccess();
    }
    private bool IsUpdatePossible()
    {
        if (character == null || !is_sync_possible)
        {
            return false;
        }
        // Besides returning a result, this samples position_curr, which the caller then sends.
        // Example: prev (0,0,0) and current (1,0,0) returns true, and UpdateSuccess then sets prev
        // to (1,0,0). The next poll at the same spot returns false.
        position_curr = character.cached_transform.position;
        return position_curr != position_prev;
    }
    private void UpdateSuccess()
    {
        position_prev = position_curr;
    }

    /// <summary>
    /// The character parameter hides the field, but is_sync_possible still checks the field's
    /// character.
    /// </summary>
    private void On_Move(Character character, Vector3 targetPos)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Move(true, character, targetPos, true, false, false, false);
        }
    }
    private void On_MoveDirection(Character character, Vector3 targetPos)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            // This differs from On_Move only in the fifth argument passed to Move.
            PlayerSyncMng.Inst.Move(true, character, targetPos, true, true, false, false);
        }
    }
    private void On_MoveStop(Character character, Vector3 targetPos, bool is_direction)
    {
        // Unlike the other handlers, this one null-checks the manager through Get. It relays a
        // stop only when the character is active and idle.
        if (PlayerSyncMng.Get && PlayerSyncMng.Get.enabled && is_sync_possible &&
            character != null && character.isActiveAndEnabled && character.IsIdle())
        {
            PlayerSyncMng.Get.Move(true, character, targetPos, false, is_direction, false, false);
        }
    }
    private void On_Attack(Character character)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Attack(character, character.sight.Target);
        }
    }
    private void On_Skill(Character character, int slot, int book, int combo, int index)
    {
        // A missing sight is skipped because the skill target is read from it.
        if (character == null || character.sight == null)
        {
            return;
        }
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Skill(character, character.sight.Target, book, combo);
        }
    }
    private void On_SkillEnd(Character character, int slot, int book, int combo, int index)
    {
        if (character == null || character.gameObject.activeInHierarchy == false)
        {
            return;
        }
        // A skill end is sent whenever the character is active in the hierarchy, without the
        // enabled or sync checks.
        PlayerSyncMng.Inst.SkillEnd(true, character, book, combo);
    }
    private void On_SkillBookOffsetHandler(Character character, int offset)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.SkillBookOffset(true, character, offset);
        }
    }
    private void On_Warp(Character character, Vector3 position, Vector3 forward, bool on_floor, bool broadcast_possible)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            // A warp is relayed only when the event marks it as broadcastable.
            if (broadcast_possible)
            {
                PlayerSyncMng.Inst.Warp(true, character, position, forward, on_floor);
            }
        }
    }
    private void On_Summon(Character character, int creature_index, int sequence_id)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Summon(true, character, creature_index, sequence_id);
        }
    }
    private void On_Damage(Character defender, Character attacker, int damage)
    {
        // Damage is gated only on being in a field, and it is passed on as attacker, then
        // defender.
        if (PlayerSyncMng.Inst.enabled && GameDataMng.Inst.field_in)
        {
            PlayerSyncMng.Inst.Send_Dungeon_HP(attacker, defender, damage);
        }
    }
    private void On_Kill(Character attacker, Character defender)
    {
        // On_Kill and On_Die both send Die with the defender first, but only On_Kill skips a null
        // defender.
        if (defender == null)
        {
            return;
        }
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Die(true, defender, attacker);
        }
    }
    private void On_Die(Character defender, Character attacker)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Die(true, defender, attacker);
        }
    }
    private void On_Revive(Character character)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Revive(true, character);
        }
    }
    private void On_Emotion(Character character, int index)
    {
        if (PlayerSyncMng.Inst.enabled && is_sync_possible)
        {
            PlayerSyncMng.Inst.Emotion(true, character, index);
        }
    }
}

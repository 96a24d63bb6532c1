/*
 * Hands out eight slot directions around the owning character to the characters that come at it.
 * Melee and missile attackers use separate pools, so each kind can hold up to eight slots. Add
 * picks the free slot nearest the newcomer, Del frees it, and GetPosition turns a slot into a
 * point at a requested distance from the centre. Every 0.5 s UpdateAttackerPosition releases all
 * slots and re-adds each holder, so attackers move to the slot nearest where they now stand and
 * dead or inactive ones drop out.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackerPosition : MonoBehaviour
{
    /// <summary>
    /// Eight offsets at roughly 45° steps: slot 0 points along -Z, slot 2 along +X, slot 4 along +Z
    /// and slot 6 along -X.
    /// </summary>
    readonly float[] fPosX = new float[8] { 0f, 0.008f, 0.01f, 0.008f, 0f, -0.008f, -0.01f, -0.008f };
    readonly float[] fPosZ = new float[8] { -0.01f, -0.008f, 0f, 0.008f, 0.01f, 0.008f, 0f, -0.008f };

    Vector3 position;
    List<Vector3> list_position = new List<Vector3>();
    public Character character;//누구의 attacker_position인지 파악해야해서 만든 변수

    List<Character> list_update_attacker = new List<Character>();

    /// <summary>
    /// Free slots are keys mapped to false; taking a slot removes its key and freeing one adds it
    /// back, so a slot is either in its pool or held.
    /// </summary>
    private Dictionary<int, bool> dic_pool = new Dictionary<int, bool>();
    private Dictionary<int, bool> dic_pool_long = new Dictionary<int, bool>();

    /// <summary>
    /// The slot each attacker holds, for melee and missile attackers respectively.
    /// </summary>
    private Dictionary<Character, int> dic_position_slot = new Dictionary<Character, int>();
    private Dictionary<Character, int> dic_position_slot_long = new Dictionary<Character, int>();
    

    void Awake()
    {
        for (int i = 0; i < 8; i++)
        {
            list_position.Add(new Vector3(fPosX[i], 0f, fPosZ[i]));
            dic_pool[i] = false;
            dic_pool_long[i] = false;
        }
    }

    void OnEnable()
    {
        // A random start delay of up to 1 s spreads out the updates of different characters.
        InvokeRepeating("UpdateProcess", Random.Range(0f, 1f), 0.5f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Resets both pools to all eight slots free, with no holders.
    /// </summary>
    void On_Die()
    {
        dic_pool.Clear();
        dic_pool_long.Clear();
        dic_position_slot.Clear();
        dic_position_slot_long.Clear();
        for (int i = 0; i < 8; i++)
        {
            dic_pool[i] = false;
            dic_pool_long[i] = false;
        }
    }

    void UpdateProcess()
    {
        UpdateAttackerPosition();
    }

    void UpdateAttackerPosition()
    {
        if (character == null)
            return;

        //공격 슬롯 초기화
        list_update_attacker.Clear();
        // Frees every held slot and remembers its holder before the maps are cleared.
        foreach (KeyValuePair<Character, int> pair in dic_position_slot)
        {
            list_update_attacker.Add(pair.Key);
            dic_pool[pair.Value] = false;
        }
        foreach (KeyValuePair<Character, int> pair in dic_position_slot_long)
        {
            list_update_attacker.Add(pair.Key);
            dic_pool_long[pair.Value] = false;
        }
        dic_position_slot.Clear();
        dic_position_slot_long.Clear();

        //전투중인 캐릭터 공격 슬롯 채우기
        int updateCount = list_update_attacker.Count;
        // Re-adding runs Add's checks again, so dead or inactive holders lose their slot here.
        for (int i = 0; i < updateCount; i++)
        {
            Add(list_update_attacker[i]);
        }
        list_update_attacker.Clear();

        // The stored centre is updated last; slot searches and target points measure from the
        // character's current position.
        position = character.cached_transform.position;
    }
    //===============================================================================

    //Private Func====================================================
    int     GetSlot(Character other_character, bool is_missile_attacker)
    {
        if (IsIn(other_character, is_missile_attacker))
        {
            if (is_missile_attacker == false)
            {
                return dic_position_slot[other_character];
            }
            else
            {
                return dic_position_slot_long[other_character];
            }
        }
        return -1;
    }

    int     FindNearSlot(Character other_character , Dictionary<int, bool> dic_pool_temp)
    {
        // Measures from the owner's live position, falling back to the stored position when there
        // is no owner.
        Vector3 center = character != null ? character.cached_transform.position : position;
        Vector3 near_position = Vector3.zero;
        Vector3 other_Pos = other_character.cached_transform.position;
        float near_distance = Mathf.Infinity;
        int near_i_slot = -1;
        int i_slot = 0;

        //1. 가장 가까운 슬롯번호 찾기
        foreach (KeyValuePair<int, bool> pair in dic_pool_temp)
        {
            if(pair.Value) continue;

            i_slot = pair.Key;
            near_position = center + list_position[i_slot];
            // Each free slot's point is taken at distance 1 from the centre and compared with the
            // attacker's position; the closest wins, and -1 means no slot is free.
            near_position = Util.GetVector3FromDistance(center, near_position, 1f);
            float diff = Vector3.Distance(near_position, other_Pos);
            if (near_distance > diff)
            {
                near_distance = diff;
                near_i_slot = i_slot;
            }
        }
        return near_i_slot;
    }
    //===============================================================

    //Public Func=====================================================
    public bool      IsIn(Character other_character, bool is_missile_attacker)
    {
        if (is_missile_attacker == false)
        {
            if (dic_position_slot.ContainsKey(other_character))
            {
                return true;
            }
        }
        else
        {
            if (dic_position_slot_long.ContainsKey(other_character))
            {
                return true;
            }
        }
        return false;
    }

    public bool      Add(Character other_character)
    {
        if (other_character == null)
            return false;

        // The attacker's kind decides which pool it draws from.
        bool is_missile_attacker = other_character.IsMissileAttacker();

        if (!other_character.gameObject.activeInHierarchy) return false;

        if (other_character.IsDie()) return false;

        // Returns true only when a slot is already held; a fresh assignment, or finding no free
        // slot, returns false.
        if (IsIn(other_character, is_missile_attacker))
            return true;//공격위치가 이미 있음

        if (is_missile_attacker == false)
        {
            int near_i_slot = FindNearSlot(other_character, dic_pool);
            if (near_i_slot != -1)
            {
                dic_position_slot[other_character] = near_i_slot;
                dic_pool.Remove(near_i_slot);
            }
        }
        else
        {
            int near_i_slot = FindNearSlot(other_character, dic_pool_long);
            if (near_i_slot != -1)
            {
                dic_position_slot_long[other_character] = near_i_slot;
                dic_pool_long.Remove(near_i_slot);
            }
        }
        return false;
    }

    /// <summary>
    /// Releases the attacker's slot for its current kind; nothing happens if it holds none.
    /// </summary>
    public void      Del(Character other_character)
    {
        bool is_missile_attacker = other_character.IsMissileAttacker();

        if (IsIn(other_character, is_missile_attacker) == false) return;
        int slot = GetSlot(other_character, is_missile_attacker);

        if (is_missile_attacker == false)
        {
            dic_pool[slot] = false;
            dic_position_slot.Remove(other_character);
        }
        else
        {
            dic_pool_long[slot] = false;
            dic_position_slot_long.Remove(other_character);
        }
    }

    //타겟지점 얻기
    public Vector3   GetPosition(Character other_character, float distance)
    {
        int slot = GetSlot(other_character, other_character.IsMissileAttacker());// 내가 있는 슬롯 위치
        Vector3 center = character != null ? character.cached_transform.position : position;
        Vector3 to = other_character.cached_transform.position;

        // Without a slot the direction runs toward the attacker itself; with one, toward the
        // slot's offset.
        if (slot >= 0)
        {
            to = center + list_position[slot];
        }

        to = Util.GetVector3FromDistance(center, to, distance);
        return to;
    }
    //=====================================================
}

/*
 * Maps each NpcMng.TYPE to the one Npc registered for it; Npc.Start fills the map and
 * Npc.UnRegister empties it. Callers look NPCs up by type or raw id, toggle the scene's "NPC"
 * parent object, and trigger an NPC's action by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class NpcMng : SingletonBase<NpcMng>
{
    public enum TYPE
    {
        NONE = 0,
        ITEM_MAKE = 1001,
        QUEST = 1002,
        GUILD = 1003,
        SKILL_LIST = 1004,
        STAGE_LIST = 1005,
        ARENA_LIST = 1006,
        SHOP = 1007,
        FRIEND_LIST = 1008,
        MONSTERBOOK = 1009,
        EVENT = 1010,       // 해당 이벤트 내용으로 진행됩니다.
        INVENTORY = 1011,     // 해당 내용으로 진행 됩니다.
        FIELD_DUNGEON_1 = 1012, // 조작하지 않음.
        FIELD_DUNGEON_2 = 1013, // 조작하지 않음.
        MAX = 1014
    }

    GameObject npcs_parent = null;

    /// <summary>
    /// Finds the object named "NPC" on first use and caches it; it searches again whenever the
    /// cached reference reads as null, such as after the object is destroyed.
    /// </summary>
    GameObject Npcs_Parent
    {
        get
        {
            if(npcs_parent == null)
            {
                npcs_parent = GameObject.Find("NPC");
            }
            return npcs_parent;
        }
    }

    Dictionary<TYPE, Npc> dic_npc = new Dictionary<TYPE, Npc>();
    public void Register(Npc npc)
    {
        if(npc == null)
        {
            return;
        }
        // Indexer assignment, so a second NPC with the same type replaces the first instead of
        // throwing.
        dic_npc[npc.type] = npc;
    }
    public void UnRegister(Npc npc)
    {
        if(npc == null || dic_npc.ContainsKey(npc.type) == false)
        {
            return;
        }
        // Removes the entry for this type even if a different NPC is stored under it.
        dic_npc.Remove(npc.type);
    }

    public Npc GetNpc(uint id)
    {
        // Raw ids are cast directly, so 1007 finds the SHOP entry.
        return GetNpc((NpcMng.TYPE)id);
    }
    public Npc GetNpc(NpcMng.TYPE type)
    {
        if(dic_npc.ContainsKey(type))
        {
            return dic_npc[type];
        }
        return null;
    }

    public void SetActive(bool active)
    {
        if(Npcs_Parent)
        {
            Npcs_Parent.SetActive(active);
        }
    }

    public void NpcFunction(TYPE type)
    {
        Npc npc = GetNpc( type );
        if (npc != null)
        {
            npc.NpcFunction();
        }
        // The joystick touch is ended whether or not an NPC was found or its action succeeded.
        if (SingletonBase<PlayerControllerMng>.Inst.info.joystic)
        {
            SingletonBase<PlayerControllerMng>.Inst.info.joystic.OnTouchEnd();
        }
    }
    public string NpcFunctionName( TYPE type )
    {
        string function_name = string.Empty;
        Npc npc = GetNpc( type );
        if (npc)
        {
            function_name = npc.NpcFunctionName();
        }
        return function_name;
    }
}

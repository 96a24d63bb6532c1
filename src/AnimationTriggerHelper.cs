/*
 * Lets a scene test a character's commands from the editor. On start it selects the default
 * localization language when that language exists, and English otherwise. Each frame it advances
 * the table manager. The Command Test context menu schedules every entry in command_list with
 * Invoke after its time in seconds, and each COMMAND name must match a method on this class for
 * the call to land.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimationTriggerHelper : MonoBehaviour
{
    [System.Serializable]
    public class COMMAND_VALUE
    {
        public float time;
        public COMMAND command;
    }

    /// <summary>
    /// Member names are invoked by string, so renaming one needs the matching method renamed too.
    /// </summary>
    public enum COMMAND
    {
        ATTACK_E,
        ATTACK_Q,
        SKILL_1,
        SKILL_2,
        SKILL_3,
        SKILL_4,
        SKILL_5,
    }

    //-------------------------------------------------------------------------------------------------------
    // formation
    public int creature_index_0;
    public int creature_index_1;
    public int creature_index_2;
    public int creature_index_3;
    
    // 게임 UI 보여주기
    public bool game_UI = false;

    // target
    public Character character;

    // command
    public List<COMMAND_VALUE> command_list = new List<COMMAND_VALUE>();

    //-------------------------------------------------------------------------------------------------------
    void Start()
    {
        string _DefaultLanguage = I2.Loc.LocalizationManager.GetDefaultLanguage();

        if (I2.Loc.LocalizationManager.HasLanguage(_DefaultLanguage))
            I2.Loc.LocalizationManager.CurrentLanguage = _DefaultLanguage;
        else
            // Default
            I2.Loc.LocalizationManager.CurrentLanguage = SystemLanguage.English.ToString();
    }

    void Update()
    {
        TableManager.Inst.Update();
    }

    //-------------------------------------------------------------------------------------------------------
    [ContextMenu("Command Test")]
    void Command_Test()
    {
        if (this.command_list == null)
            return;

        // Example: an entry with time 0.5 and SKILL_2 runs SKILL_2 half a second later, which
        // calls Skill(1).
        for (int i = 0; i < this.command_list.Count; ++i)
            Invoke(this.command_list[i].command.ToString(), this.command_list[i].time);
    }

    void ATTACK_E()
    {
        // Commands do nothing when no character is assigned.
        if (character == null)
            return;

        character.Attack_E(false);
    }

    void ATTACK_Q()
    {
        if (character == null)
            return;

        character.Attack_Q(false);
    }

    void Skill(int index)
    {
        if (character == null)
            return;

        character.Skill(index, false);
    }

    void SKILL_1()
    {
        Skill(0);
    }

    void SKILL_2()
    {
        Skill(1);
    }

    void SKILL_3()
    {
        Skill(2);
    }

    void SKILL_4()
    {
        Skill(3);
    }

    void SKILL_5()
    {
        Skill(4);
    }
}

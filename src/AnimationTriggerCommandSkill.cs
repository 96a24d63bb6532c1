/*
 * Makes the resolved target use a skill chosen by book_index and combo_index, with ignore_possible
 * forwarded. As with the other command triggers, GetCharacter runs before FirePossible, so a null
 * or filtered-out target ends the call.
 */
using UnityEngine;

public class AnimationTriggerCommandSkill : AnimationTriggerCommandBase
{
    public int book_index;
    public int combo_index;

    public bool ignore_possible = false;

    public AnimationTriggerCommandSkill()
    {
        type = AnimationTriggerMng.TYPE.COMMAND_SKILL;
        triggerName = "C_SKILL";
    }

    public override void Fire(Character character)
    {
        character = GetCharacter(character);

        if (!FirePossible(character))
            return;

        character.Skill(this.book_index, this.combo_index, this.ignore_possible);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+book_index:" + this.book_index +
            "+combo_index:" + this.combo_index + 
            "+ignore_possible:" + this.ignore_possible;
    }
}

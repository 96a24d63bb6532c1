/*
 * Sends the resolved target on a super jump along its own forward direction, using fixed numeric
 * arguments; the trigger has no fields of its own to serialize.
 */
using UnityEngine;

public class AnimationTriggerCommandSuperJump : AnimationTriggerCommandBase
{
    public AnimationTriggerCommandSuperJump()
    {
        type = AnimationTriggerMng.TYPE.COMMAND_SUPER_JUMP;
        triggerName = "C_SUPER_JUMP";
    }

    public override void Fire(Character character)
    {
        character = GetCharacter(character);

        if (!FirePossible(character))
            return;

        character.SuperJump(character.cached_transform.forward, 7, 4, 1, false);
    }
}

/// <summary>
/// Makes the resolved target attack: players use Attack_E and all others use Attack_Q, with
/// ignore_possible passed through.
/// </summary>
public class AnimationTriggerCommandAttack : AnimationTriggerCommandBase
{
    public bool ignore_possible = false;

    public AnimationTriggerCommandAttack()
    {
        type = AnimationTriggerMng.TYPE.COMMAND_ATTACK;
        triggerName = "C_ATTACK";
    }

    public override void Fire(Character character)
    {
        // The target is resolved first, so FirePossible and its user filter apply to it, not to
        // the firing character.
        character = GetCharacter(character);

        if (!FirePossible(character))
            return;

        if ((bool)character.info.is_player)
            character.Attack_E(this.ignore_possible);
        else
            character.Attack_Q(this.ignore_possible);
    }

    public override string stringParameter()
    {
        return base.stringParameter() + 
            "+ignore_possible:" + this.ignore_possible;
    }
}

/*
 * Orders the resolved target to move to the stored position, forwarding the ignore_possible,
 * immediate_rotation and move_interpolation flags to Character.Move. The target is chosen through
 * GetCharacter and filtered by FirePossible before it moves. The new fields are appended to the
 * base text so Build restores them by name.
 */
using UnityEngine;

public class AnimationTriggerCommandMove : AnimationTriggerCommandBase
{
    public Vector3 position;

    public bool ignore_possible = false;

    // 끝나기 전에 바로 target을 향하는 회전으로 변환하는 여부
    public bool immediate_rotation = false;

    // 빠른 도착을 목적으로 설정된 이동이 아닐 때 보간.
    public bool move_interpolation = false;

    public AnimationTriggerCommandMove()
    {
        type = AnimationTriggerMng.TYPE.COMMAND_MOVE;
        triggerName = "C_MOVE";
    }

    public override void Fire(Character character)
    {
        character = GetCharacter(character);

        if (!FirePossible(character))
            return;
        
        character.Move(this.position, this.ignore_possible, this.immediate_rotation, this.move_interpolation, false);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+position:" + this.position + 
            "+ignore_possible:" + this.ignore_possible + 
            "+immediate_rotation:" + immediate_rotation + 
            "+move_interpolation:" + move_interpolation;
    }
}

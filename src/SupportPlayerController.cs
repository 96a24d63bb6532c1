/*
 * A helper character tied to an owner. After each frame's base update it points its AI's return
 * target at the owner's character, and SetOwnerPlayerController applies that at once.
 */
using UnityEngine;

public class SupportPlayerController : PlayerControllerBase
{
    public enum TYPE
    {
        DEFAULT,
        ORDNANCE,
        SERVANT,
    }

    public TYPE type = TYPE.DEFAULT;
    PlayerControllerBase owner;

    public void SetOwnerPlayerController(PlayerControllerBase _owner)
    {
        owner = _owner;
        Follow();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (player == null) Change_0();
        Follow();
    }

    void Follow()
    {
        // If any link in this chain is missing, this frame's update is skipped.
        if (owner == null || owner.player == null || player == null || player.ai_controller == null || player.ai_controller.AI_Return == null) return;
        player.ai_controller.AI_Return.return_target = owner.player.character;
    }
}

/*
 * Adds a bone name for subclasses that anchor to a bone; its own Fire only runs the possibility
 * check.
 */
using UnityEngine;

public class AnimationTriggerBaseBoneRef : AnimationTriggerBase
{
    // anchor bone name
    public string bone_name = string.Empty;

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;
    }
}

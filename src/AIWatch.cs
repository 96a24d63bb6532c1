/*
 * Turns an idle character toward its target, at most once per update term that IsUpdateTerm
 * allows.
 */
using UnityEngine;

public class AIWatch : AIBase
{
    void Start()
    {
        Init();
    }

    public override bool IsPossible()
    {
        if (target == null || character == null || character.IsIdle() == false)
            return false;

        return IsUpdateTerm();
    }

    public override void Process()
    {
        if (target == null || character == null)
            return;

        Vector3 diff = target.cached_transform.position - this.transform.position;
        character.Rotation(diff, false, true);
    }
}

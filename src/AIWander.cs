/*
 * Circles a target that lies between MinDistance and MaxDistance. Process rotates the character's
 * offset from the target by Angle degrees about Y and moves to that point, so repeated calls step
 * around the target.
 */
using UnityEngine;

public class AIWander : AIBase
{
    public float    MaxDistance, MinDistance, JitterDistance, Angle;

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    public override bool IsPossible()
    {
        if (base.IsPossible() == false || target == null || character == null || character.IsMovePossible(character.cached_transform.forward))
            return false;

        Vector3 diff = target.cached_transform.position - cached_transform.position;
        if (MinDistance < diff.magnitude && diff.magnitude < MaxDistance)
            return true;
        
        return false;
    }

    public override void Process()
    {
        if (target == null || character == null || character.nav_agent == null)
            return;

        Vector3 diff = cached_transform.position - target.cached_transform.position;
        MathUtil.RotateY(ref diff, Angle * Mathf.Deg2Rad);
        Vector3 move_position = target.cached_transform.position + diff;
        character.Move(move_position);
    }
}

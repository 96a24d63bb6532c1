/*
 * Makes a character wander in random horizontal steps, one per update term, stopping short at
 * walls along its facing.
 */
using UnityEngine;

public class AIPanic : AIBase
{
    // Use this for initialization
    void Start()
    {
        Init();
    }

    public override bool IsPossible()
    {
        return this.enabled;
    }

    public override void Process()
    {
        if (IsUpdateTerm() == false)
            return;

        // The larger of current and original speed is used, so a slowed character still plans a
        // full step covering one update term plus its variator.
        float speed = Mathf.Max(character.info.move_speed, character.info.move_speed_origin);
        float dist = speed * (m_UpdateTerm + m_UpdateTermVariator);
        Vector3 forward = character.cached_transform.forward;
        Vector3 charpos = character.cached_transform.position;
        Vector3 randomAngle = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        Vector3 pos = charpos + (randomAngle.normalized * dist);

        RaycastHit hit;
        // The ray follows the facing, not the random heading: a wall within step distance ahead
        // replaces the target with the hit point.
        if (Physics.Raycast(charpos + Vector3.up, forward, out hit, dist, SingletonBase<LayerMaskNumber>.Inst.physics_Col_Wall))
        {
            pos = hit.point;
        }
        character.Move(pos, false, true, false, true);
    }
}

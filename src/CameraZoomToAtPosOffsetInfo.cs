/*
 * Serializable table of look-at offsets keyed by zoom, where each value entry carries an offset in
 * x and y and its zoom in w. Update picks or blends entries for the current zoom. Focus rewrites
 * the y offsets in the CameraMng controller's table from a character's head and spine slots.
 * RatioSync derives x and y from Frustum widths at each entry's zoom.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraZoomToAtPosOffsetInfo
{
    public bool enabled;

    // (x, y, w)에서 w는 줌 사이즈
    public Vector4[] value;

    public bool focused_head;
    public bool focused_spine;

    public void Focus(Character character)
    {
        if (character == null || enabled == false)
            return;

        Vector3 character_position = character.transform.position;
        if (focused_head)
        {
            if (value.Length > 0)
            {
                Vector3 head_position = character.slots.GetPosition(Slots.Type.Head, character_position);
                // Entry 0 gets the head's height above the character root. The remaining entries
                // get the spine's height, or 1.2 when focused_spine is off.
                SingletonBase<CameraMng>.Inst.controller.zoom_to_at_pos_offset_info.value[0].y = head_position.y - character_position.y;
            }
        }

        if (value.Length > 1)
        {
            Vector3 spine_position = character.slots.GetPosition(Slots.Type.Spine, character_position);
            float spine_position_y = (focused_spine ? spine_position.y - character_position.y : 1.2f);

            for (int i = 1, count = value.Length; i < count; ++i)
            {
                SingletonBase<CameraMng>.Inst.controller.zoom_to_at_pos_offset_info.value[i].y = spine_position_y;
            }
        }
    }

    public void RatioSync(Vector3 ratio)
    {
        Frustum frustum = SingletonBase<CameraMng>.Inst.frustum;
        if (frustum == null)
            return;

        int n = value.Length;
        for (int i = 0; i < n; ++i)
        {
            value[i].x = frustum.GetWidth(value[i].w) * ratio.x;
            value[i].y = frustum.GetWidth(value[i].w) * ratio.y;
        }
    }

    public Vector3 Update(float fZoom)
    {
        if (enabled)
        {
            int count = value.Length;
            if (count > 1)
            {
                for (int i = 0; i < count - 1; i++)
                {
                    Vector4 offset_value1 = value[i];
                    Vector4 offset_value2 = value[i + 1];

                    // Entries must be sorted by ascending w; below the first or above the last,
                    // the end entry is returned. The Vector4 to Vector3 conversion drops w from
                    // every result. When disabled, or with fewer than two entries, the result is
                    // zero.
                    if (offset_value1.w > fZoom)
                    {
                        return offset_value1;
                    }

                    if (offset_value1.w <= fZoom && fZoom <= offset_value2.w)
                    {
                        return Vector3.Slerp(offset_value1, offset_value2, (fZoom - offset_value1.w) / (offset_value2.w - offset_value1.w));
                    }

                    if (offset_value2.w < fZoom && i == count - 2)
                    {
                        return offset_value2;
                    }
                }
            }
        }
        return Vector3.zero;
    }
}

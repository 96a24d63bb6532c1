/*
 * Serializable settings that turn a target direction into a camera yaw and a distance into a zoom
 * value. UpdateAngleY computes a yaw from the flattened direction and returns a target yaw kept
 * within angle_limit of it. UpdateZoom reads a piecewise-linear distance_to_zoom table. Both
 * return their pass-through or zero results when enabled is false.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraTargetsInfo
{
    public bool enabled;

    public float enable_limit = 3.0f;
    public float angle_limit = 20.0f;

    public bool direction_angle;
    public float angle_base;

    [Serializable]
    public class DISTANCE_TO_ZOOM
    {
        public float distance;
        public float zoom;
    }
    public DISTANCE_TO_ZOOM[] distance_to_zoom;



    public float UpdateAngleY(Vector3 direction, float angle_y, float angle_target_y)
    {
        if (this.enabled)
        {
            direction.y = 0.0f;
            // Only the horizontal length counts. Directions no longer than enable_limit leave
            // angle_target_y as passed in.
            if (direction.magnitude > this.enable_limit)
            {
                if (angle_base != 0)
                    MathUtil.RotateY(ref direction, angle_base * Mathf.Deg2Rad);

                float old_angle_y = angle_y;

                if (direction_angle)
                {
                    #region UP
                    var rot = Quaternion.FromToRotation(Vector3.forward, direction.normalized).eulerAngles;
                    angle_y = rot.y;
                    angle_y = MathUtil.GetNearAngle(old_angle_y, angle_y);

                    #endregion
                }
                else
                {
                    #region Resource.boss
                    var rot1 = Quaternion.FromToRotation(Vector3.forward, direction.normalized).eulerAngles;
                    float angle_temp1 = rot1.y;

                    var rot2 = Quaternion.FromToRotation(Vector3.forward, -direction.normalized).eulerAngles;
                    float angle_temp2 = rot2.y;

                    angle_temp1 = MathUtil.GetNearAngle(old_angle_y, angle_temp1);
                    angle_temp2 = MathUtil.GetNearAngle(old_angle_y, angle_temp2);

                    // angle_y still equals old_angle_y here, so this picks whichever of the
                    // direction and its opposite needs the smaller turn from the current yaw.
                    if (Mathf.Abs(angle_y - angle_temp1) < Mathf.Abs(angle_y - angle_temp2))
                        angle_y = angle_temp1;
                    else
                        angle_y = angle_temp2;

                    #endregion
                }


                #region 한계값 제어
                // The passed-in target is replaced only when the current yaw lies beyond
                // angle_limit of the computed yaw. For example, computed 90, current 130 and limit
                // 20 gives 130 > 110, so the target becomes 110.
                if (old_angle_y > angle_y + this.angle_limit)
                {
                    angle_target_y = angle_y + this.angle_limit;
                }
                else if (old_angle_y < angle_y - this.angle_limit)
                {
                    angle_target_y = angle_y - this.angle_limit;
                }
                #endregion
            }
        }

        return angle_target_y;
    }

    public float UpdateZoom(float distance)
    {
        if (this.enabled)
        {
            // Entries must be sorted by ascending distance. With (10, 5) and (20, 9), distance 15
            // lerps to 7, distance 4 returns 5 and distance 30 returns 9. Fewer than two entries
            // returns 0.
            var count = distance_to_zoom.Length;
            if (count > 1)
            {
                for (int i = 0; i < count - 1; i++)
                {
                    var d2z1 = distance_to_zoom[i];
                    var d2z2 = distance_to_zoom[i + 1];

                    if (d2z1.distance > distance)
                    {
                        return d2z1.zoom;
                    }

                    if (d2z1.distance <= distance && distance <= d2z2.distance)
                    {
                        return Mathf.Lerp(d2z1.zoom, d2z2.zoom, ( distance - d2z1.distance) / ( d2z2.distance - d2z1.distance));
                    }

                    if (d2z2.distance < distance && i == count - 2)
                    {
                        return d2z2.zoom; 
                    }
                }
            }
        }
        return 0.0f;
    }


}

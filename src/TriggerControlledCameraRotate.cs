/*
 * Turns the follow camera to set angles when the current player enters or stays in the trigger.
 * Apply always writes the new angle to m_vAngle_Origin. Unless the player info has
 * is_trigger_rotate set, it also applies the angle to the camera. It eases toward the angle only
 * when immediate is false and the spring camera is on; otherwise it sets the angle and
 * recalculates direction at once.
 */
using UnityEngine;

public class TriggerControlledCameraRotate : TriggerControlledBase
{
    /// <summary>
    /// angle_x and angle_y become the x and y components of the camera angle vector; z is always 0.
    /// </summary>
    public float angle_y = 0;
    public float angle_x = 40;
    public bool immediate = true;

    void OnTriggerEnter(Collider other)
    {
        Contact(other);
    }

    void OnTriggerStay(Collider other)      // 이건 Contact() 함수가 중복 불릴 가능성이 있네..
    {
        Contact(other);
    }

    private void Contact(Collider other)
    {
       if (IsPossible(other) == false)
        {
            return;
        }

        if (IsCurPlayer(other) == false)
        {
            return;
        }

        OnTrigger();
    }

    protected override void Apply()
    {
        if (SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.controller)
        {
            CameraControl controller = SingletonBase<CameraMng>.Get.controller;
            if (immediate == false && controller.spring_camera_info.enabled)
            {
                // 현재 비율을 찾아서 부드럽게 카메라 변경.
                float angle_x_last = controller.m_vAngle.x;
                float angle_y_last = controller.m_vAngle.y;

                // Each target component is passed through GetNearAngle with the camera's current
                // component as the reference.
                Vector3 vAngle = new Vector3(MathUtil.GetNearAngle(angle_x_last, angle_x), MathUtil.GetNearAngle(angle_y_last, angle_y), 0);
                controller.m_vAngle_Origin = vAngle;
                // With no player info, or with is_trigger_rotate set, only the origin angle
                // changes.
                if (PlayerControllerMng.Get.info != null && PlayerControllerMng.Get.info.is_trigger_rotate == false)
                {
                    controller.AngleChangeInit();
                    controller.SetAngleTarget(vAngle);
                }
            }
            else
            {
                // Both components are passed through Angle0360 before use.
                Vector3 vAngle = new Vector3(MathUtil.Angle0360(angle_x), MathUtil.Angle0360(angle_y), 0);
                controller.m_vAngle_Origin = vAngle;
                if (PlayerControllerMng.Get.info != null && PlayerControllerMng.Get.info.is_trigger_rotate == false)
                {
                    controller.AngleChangeInit();
                    controller.SetAngle(vAngle);
                    controller.CalcDir();
                }
            }
        }
    }
}

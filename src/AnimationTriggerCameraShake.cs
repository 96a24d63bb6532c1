using UnityEngine;

// 마치 각을 돌리는 것 처럼 카메라 움직임이 발생
public class AnimationTriggerCameraShake : AnimationTriggerBase
{
    // 카메라 움직임 발생 횟수
    public int count = 6;

    // 카메라 움직임 속도
    public float speed = 40;

    // 카메라 움직임이 서서히 줄어드는 정도, 클 수록 빠르게 줄어든다.
    public float decrese = 0.3f;

    // 카메라 움직임의 강도, 클수록 카메라 이동이 크게 발생
    public float power = 0.1f;

    // 카메라가 움직이는 방향
    public Vector3 direction = new Vector3(0, 0, 1);

    public AnimationTriggerCameraShake()
    {
        type = AnimationTriggerMng.TYPE.CAMERA_SHAKE;
        triggerName = "Camera Shake";
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;

        // Only the current player's animations or a boss's animations shake the camera.
        // character.enemy is read only for non-players. direction is rotated by the character's
        // rotation, so (0,0,1) shakes along its facing.
        if (character.info.is_cur_player || (!(bool)character.info.is_player && character.enemy.boss))
            character.CameraShaking(count, speed, decrese, power, (character.cached_transform.rotation * this.direction));
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+count:" + this.count +
            "+speed:" + this.speed +
            "+decrese:" + this.decrese +
            "+power:" + this.power +
            "+direction:" + this.direction;
    }
}

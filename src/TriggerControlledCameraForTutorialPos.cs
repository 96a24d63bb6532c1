/*
 * When an accepted collider enters while a current player exists, broadcasts the trigger and hands
 * a target and its distance from the main camera to TutorialMng. The target is the current cut
 * scene info's target; in the intro stage, the current player is used if that target is null.
 * Nothing is recorded without a target or a main camera.
 */
using UnityEngine;

public class TriggerControlledCameraForTutorialPos : TriggerControlledBase
{
    void OnTriggerEnter(Collider other)
    {
        if (IsPossible(other) == false || null == SingletonBase<PlayerControllerMng>.Get ||
           null == SingletonBase<PlayerControllerMng>.Get.cur || null == SingletonBase<PlayerControllerMng>.Get.cur.player)
        {
            return;
        }

        OnTrigger(true);
    }

    protected override void Apply()
    {
        if (SingletonBase<CameraMng>.Inst)
        {
            CameraForCutScene cutscene = SingletonBase<CameraMng>.Inst.cutscene;
            if (cutscene != null)
            {
                GameObject target = cutscene.info.target;
                if (target == null && SingletonBase<GameDataMng>.Inst.intro_stage_in &&
                    SingletonBase<PlayerControllerMng>.Inst && SingletonBase<PlayerControllerMng>.Inst.cur &&
                    SingletonBase<PlayerControllerMng>.Inst.cur.player)
                {
                    target = SingletonBase<PlayerControllerMng>.Inst.cur.player.gameObject;
                }

                if (null != target && null != SingletonBase<CameraMng>.Inst.main)
                {
                    // For example, a target at (0, 0, 10) with the camera at the origin gives a
                    // distance of 10.
                    float distance = Vector3.Distance(target.transform.position, SingletonBase<CameraMng>.Inst.main.transform.position);

                    SingletonBase<TutorialMng>.Inst.target = target;
                    SingletonBase<TutorialMng>.Inst.distance = distance;
                }
            }
        }
    }
}

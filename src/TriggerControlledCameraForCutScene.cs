/*
 * Starts a camera cut scene when an accepted collider enters or stays while the cut-scene camera
 * exists and character loading is complete; the trigger is broadcast. Apply copies the inspector
 * fields into a new INFO. The static CutScene, which the sequence trigger also uses, installs that
 * INFO, resolves its target and animation, and then activates the cut-scene object or restarts it
 * if it is already active.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerControlledCameraForCutScene : TriggerControlledBase
{
    public AnimationClip animation_clip;
    public Vector3 localPosition;
    public Vector3 localRotation;
    public GameObject target;
    public CameraForCutScene.Target_Type target_type;
    public float keep_time = 1.0f;
    public CameraForCutScene.BOSS_EFFECT_INFO boss_effect_info = new CameraForCutScene.BOSS_EFFECT_INFO();
    public bool boss_ui = true;
    public List<CameraForCutScene.CHARACTER_ANIMATION_INFO> character_animation_infos = new List<CameraForCutScene.CHARACTER_ANIMATION_INFO>();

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
        if (IsPossible(other) == false || SingletonBase<CameraMng>.Get == null ||
            SingletonBase<CameraMng>.Get.cutscene == null || SingletonBase<CharacterMng>.Get == null ||
            SingletonBase<CharacterMng>.Get.LoadingComplete() == false)
        {
            return;
        }

        OnTrigger(true);
    }

    protected override void Apply()
    {
        CameraForCutScene.INFO info = new CameraForCutScene.INFO();
        info.camera_animation_clip = animation_clip;
        info.target_type = target_type;
        info.localPosition = localPosition;
        info.localRotation = localRotation;
        info.keep_time = keep_time;
        info.boss_effect_info = boss_effect_info;
        info.boss_ui = boss_ui;
        // The list is assigned by reference, so the cut scene reads this trigger's own list.
        info.character_animation_infos = character_animation_infos;

        CutScene(info);
    }

    public static void CutScene(CameraForCutScene.INFO info)
    {
        CameraForCutScene cutscene = SingletonBase<CameraMng>.Inst.cutscene;
        cutscene.info = info;
        cutscene.info.SetTarget();
        cutscene.SetAnimation();

        if (!cutscene.gameObject.activeSelf)
        {
            cutscene.gameObject.SetActive(true);
        }
        else
        {
            cutscene.CutSceneStart(); // 이미 켜져 있으면 cutscene 을 다시 시작한다
        }
    }
}

/*
 * Plays a chain of camera cut scenes and then fires follow-up triggers. After a contact outside
 * loading, Apply starts SequenceStart. SequenceStart opens the skip UI, builds sequence_infos from
 * the cut-scene table, preloads animator controllers, subscribes to the cut scene's On_End and
 * plays the first entry. Each On_End plays the next entry until none remain. Then SequenceEnd
 * unsubscribes, ends the cut scene, releases the loaded data and enables and fires each finished
 * trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerControlledCameraForCutSceneSequence : TriggerControlledBase
{
    /// <summary>
    /// Indices into TABLE_CUT_SCENE. When the list is non-empty, they replace sequence_infos at
    /// init; when it is empty, the inspector-set sequence_infos are used as they are.
    /// </summary>
    public List<int>				cut_scene_indexs		            = new List<int>();
    public List<CameraForCutScene.INFO> sequence_infos = new List<CameraForCutScene.INFO>();
    public List<TriggerControlledBase> finishd_triggers = new List<TriggerControlledBase>(); // extend에서 resource 파일 수정으로 데이타 할당
    public bool                     is_skip_possible;

    /// <summary>
    /// Index of the next entry to play; Sequence increments it after each use.
    /// </summary>
    private int sequence_index;
    /// <summary>
    /// Stops SequenceInfoInit from rebuilding the entries until Clear resets it.
    /// </summary>
    private bool is_init;
    /// <summary>
    /// A child Animator used only to load controllers ahead of the cut scenes.
    /// </summary>
    private Animator animator_pre_load;

    protected override void Awake()
    {
        base.Awake();
    }

    void SequenceInfoInit()
    {
        if (is_init)
            return;

        Util.BeginTick("CutSceneSequence Init Time");

        is_init = true;

        int nSize = cut_scene_indexs.Count;
        if (nSize > 0)
        {
            // Table misses are skipped, so the list can be shorter than cut_scene_indexs.
            sequence_infos.Clear();

            for (int i = 0; i < nSize; ++i)
            {
                _TABLE_CUT_SCENE table = TableManager.Inst.m_TABLE_CUT_SCENE.Find(cut_scene_indexs[i]);
                if (table != null)
                {
                    sequence_infos.Add(table.Create());
                }
            }
        }

        AnimatorInitilizeImmediate();

        Util.EndTick("CutSceneSequence Init Time");
    }

    void AnimatorInitilizeImmediate()
    {
        // Created once under this transform and reused on later runs.
        if (animator_pre_load == null)
        {
            GameObject go = new GameObject("Animator_Pre_Load");
            go.transform.parent = transform;
            animator_pre_load = go.AddComponent<Animator>();
        }

        for (int i = 0, count = sequence_infos.Count; i < count; ++i)
        {
            CameraForCutScene.INFO info = sequence_infos[i];
            for (int k = 0, count2 = info.character_animation_infos.Count; k < count2; ++k)
            {
                SingletonBase<CharacterMng>.Inst.AnimatorSetting(animator_pre_load, info.character_animation_infos[k].animator_controller,
                    true);
                SingletonBase<CharacterMng>.Inst.AnimatorSetting(animator_pre_load, info.character_animation_infos[k].animator_cloak_controller,
                    true);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (SingletonBase<CameraMng>.Get)
        {
            // Removes the handler in case the object is destroyed in the middle of a sequence.
            SingletonBase<CameraMng>.Get.cutscene.On_End -= On_End_CameraForCutScene;
        }
    }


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
            SingletonBase<CameraMng>.Get.cutscene == null || UILoading.Get == null ||
            UILoading.Get.is_loading)
        {
            return;
        }

        OnTrigger(true);
    }

    protected override void Apply()
    {
        // If the fade target colour is not black, the coroutine calls FadeOut and waits 0.2
        // seconds; otherwise it starts without a delay.
        if (SingletonBase<UIFadeInOut>.Get &&
           SingletonBase<UIFadeInOut>.Get.color_to != Color.black)
        {
            SingletonBase<UIFadeInOut>.Get.FadeOut(0, 0);
            StartCoroutine(SequenceStart(0.2f));
        }
        else StartCoroutine(SequenceStart(0.0f));
    }

    System.Collections.IEnumerator SequenceStart(float delay)
    {
        // The indicator covers setup and is hidden at the end of this coroutine.
        SingletonBase<NativeManager>.Inst.ShowIndicator();
        yield return new WaitForSeconds(delay);

        if (SingletonBase<UIFadeInOut>.Get)
        {
            SingletonBase<UIFadeInOut>.Get.FadeOut(0, 0);
        }

        yield return null;

        if (is_skip_possible)
        {
            UITriggerSkip ui_trigger_skip = SingletonBase<UIMng>.Inst.OpenUI<UITriggerSkip>(UIMng.UIID.TRIGGER_SKIP, true, true);
            if (ui_trigger_skip)
            {
                ui_trigger_skip.Add(this);
            }
        }

        SequenceInfoInit();

        // Subscribing before the first Sequence call makes the end of each cut scene advance the
        // chain.
        SingletonBase<CameraMng>.Inst.cutscene.On_End += On_End_CameraForCutScene;

        sequence_index = 0;
        // With three entries, indices 0, 1 and 2 play in turn, and the fourth On_End finds 3 equal
        // to Count and calls SequenceEnd.
        Sequence();

        if (SingletonBase<UIFadeInOut>.Get &&
            SingletonBase<UIFadeInOut>.Get.color_to == Color.black)
        {
            SingletonBase<UIFadeInOut>.Get.FadeIn(0.1f, 0);
        }

        SingletonBase<NativeManager>.Inst.HideIndicator();
    }

    void On_End_CameraForCutScene()
    {
        Sequence();
    }

    void Sequence()
    {
        if (sequence_infos.Count > sequence_index)
        {
            TriggerControlledCameraForCutScene.CutScene(sequence_infos[sequence_index++]);
        }
        else
        {
            SequenceEnd();
        }
    }

    void SequenceEnd()
    {
        if (is_skip_possible)
        {
            UITriggerSkip ui_trigger_skip = SingletonBase<UIMng>.Inst.GetUI<UITriggerSkip>(UIMng.UIID.TRIGGER_SKIP);
            if (ui_trigger_skip)
            {
                ui_trigger_skip.Del(this);
            }
        }

        SingletonBase<CameraMng>.Inst.cutscene.On_End -= On_End_CameraForCutScene;
        SingletonBase<CameraMng>.Inst.cutscene.End();

        // Loaded clips and controllers are released before the follow-up triggers run.
        Clear();

        int nSize = finishd_triggers.Count;
        for (int i = 0; i < nSize; ++i)
        {
            if (finishd_triggers[i])
            {
                // Enabling first lets one-shot triggers fire even if they have already fired or
                // were disabled by their flags.
                finishd_triggers[i].enabled = true;
                finishd_triggers[i].OnTrigger();
            }
        }
    }

    public override void Skip()
    {
        // Setting the index to Count makes the next Sequence call go to SequenceEnd instead of
        // another cut scene.
        sequence_index = sequence_infos.Count;
        SingletonBase<CameraMng>.Inst.cutscene.End();

        SingletonBase<CameraMng>.Inst.controller.SetSpringCameraEnable(false, true);    // bInit == false 상태에서 아래같이 스프링 카메라 enabled 토글 처리에 의존한다
        SingletonBase<CameraMng>.Inst.controller.SetSpringCameraEnable(true, false);
    }

    void Clear()
    {
        int nSize = sequence_infos.Count;
        for (int i = 0; i < nSize; ++i)
        {
            // References are nulled so StartGC can unload the assets, and is_init is reset so the
            // next run rebuilds the entries.
            sequence_infos[i].camera_animation_clip = null;
            int nSize2 = sequence_infos[i].character_animation_infos.Count;
            for (int j = 0; j < nSize2; ++j)
            {
                sequence_infos[i].character_animation_infos[j].animator_controller = null;
                sequence_infos[i].character_animation_infos[j].animator_cloak_controller = null;
            }
        }
        sequence_infos.Clear();

        if (animator_pre_load)
        {
            animator_pre_load.runtimeAnimatorController = null; // CharacterMng.AnimatorSetting() 참조
        }

        is_init = false;
        SingletonBase<ResourceManager>.Inst.StartGC();
    }
}

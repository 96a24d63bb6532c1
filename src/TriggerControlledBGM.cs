/*
 * Switches background music to m_BGMClip when the current player enters or stays in the trigger.
 * Stay keeps retrying while the loading screen is up, and a missing UILoading also blocks it. When
 * SoundMng reports music muted and OptionMng.Bgm is 1, Apply calls BGM_Mute_Deferred(false) after
 * starting the clip.
 */
using UnityEngine;

public class TriggerControlledBGM : TriggerControlledBase
{
    public AudioClip m_BGMClip;

    void OnTriggerEnter(Collider other)
    {
        Contact(other);
    }

    void OnTriggerStay(Collider other)      // 이건 Contact() 함수가 중복 불릴 가능성이 있네..
    {
        Contact(other);
    }

    protected void Contact(Collider other)
    {
        if (IsPossible(other) == false || m_BGMClip == null
            || null == UILoading.Get || UILoading.Get.is_loading)
        {
            return;
        }

        if (IsCurPlayer(other) == false)
        {
            return;
        }

        OnTrigger();
    }

    override protected void Apply()
    {
        SingletonBase<SoundMng>.Inst.PlayBGM(m_BGMClip, true);
        if (SingletonBase<SoundMng>.Inst.BGM_Mute && SingletonBase<OptionMng>.Inst.Bgm == 1)
        {
            SingletonBase<SoundMng>.Inst.BGM_Mute_Deferred(false);
        }
    }
}

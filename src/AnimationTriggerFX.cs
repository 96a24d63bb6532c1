using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns an effect pack at a bone of the firing character, aimed at its sight target when it has
/// one.
/// </summary>
[System.Serializable]
public class AnimationTriggerFX : AnimationTriggerBaseBoneRef
{
    // use resource path
    public string fxPath = string.Empty;

    // load 대상 설정
    public OptionMng.GRAPHICS_QUALITY quality = OptionMng.GRAPHICS_QUALITY.MEDIUM;

    // bone_name 기준 상대 position
    public Vector3 position;

    // 인스턴스화 후 적용 초기 세팅 값 (local rotation)
    public Vector3 rotation;

    // 인스턴스화된 후 fxPack scale 값
    public float scale;

    // 몇 초 동안 플레이 할지
    public float duration;

    // bone_name을 기준으로 붙임
    public bool childAdd;

    // loop fx 그룹
    public int group = 1;

    // parameter 전송 용도
    public csFxPack fxPack;

    public AnimationTriggerFX()
    {
        type = AnimationTriggerMng.TYPE.FX;
        triggerName = "FX";
    }

    //-------------------------------------------------------------------------------------------------------
    public override bool Build(List<AnimationTriggerMng.VALUE> list_name_parameter)
    {
        if (!base.Build(list_name_parameter))
            return false;

        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    public override bool FirePossible(Character character)
    {
        if (!base.FirePossible(character))
            return false;

        // In multiplayer, characters that are off camera spawn no effects.
        if (SingletonBase<GameDataMng>.Inst.multi_play_in && !(bool)character.info.is_camera_in)
            return false;

        // Outside the lobby, party members other than the current player only play effects whose
        // quality is HIGH or above. Everyone else plays an effect only when the option's
        // Graphics_quality is at most the trigger's quality, compared as integers.
        if (!SingletonBase<GameDataMng>.Inst.lobby_in && character.info.is_cur_party && !character.info.is_cur_player)
        {
            if (this.quality < OptionMng.GRAPHICS_QUALITY.HIGH)
                return false;
        }
        else if (SingletonBase<OptionMng>.Inst.Graphics_quality > (int)this.quality)
        {
            return false;
        }

        // Nothing spawns while FXMng.IsWarning(2) holds.
        if (FXMng.IsWarning(2))
            return false;

        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;
        
        float anim_speed = character.animator.speed;

        // 스킬 "점프/공격 떨어지는 중" 3레벨에서는 커지지 않고, 2레벨에서만 커실 회오리 연출이 나옴.
        // 디자인팀에서 이펙트 랩핑을 이용해서 연출 처리한다고 해서 추가
        float ls_height = character.cached_transform.localScale.y;

        float charge_percent = character.info.GetSkillChargePercent();

        // The position is scaled by the character's height only when the effect is not attached as
        // a child.
        Vector3 pos     = (this.childAdd == false) ? this.position * ls_height : this.position;
        
        Character target    = character.sight != null ? character.sight.Target : null;
        Transform delegator = character.slots[this.bone_name];
        Transform receiver  = target != null ? target.slots[Slots.Type.Spine] : null;

        // A bone_name that is missing or not found falls back to Pivot.
        if (delegator == null)
            delegator = character.slots[Slots.Type.Pivot];

        // The receiver is the target's Spine, then its Pivot, or null when there is no target.
        if (receiver == null && target != null)
            receiver = target.slots[Slots.Type.Pivot];

        // Scale example: a scale of 1, a local scale y of 1.5 and a charge percent of 0.5 give
        // 0.75. With no charge running the percent is 1, the full scale.
        csFxPack fx_pack = SingletonBase<FXMng>.Inst.FirePack(this.fxPath, delegator, receiver, pos, this.rotation, this.scale * ls_height * charge_percent, duration, anim_speed, this.childAdd);

        // Only packs with a duration of 0 or less are registered with the character's loop effects
        // under group.
        if (fx_pack != null && this.duration <= 0f)
            character.AddLoopFx(this.group, fx_pack);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+fxPath:" + this.fxPath +
            "+bone_name:" + this.bone_name +
            "+position:" + this.position +
            "+rotation:" + this.rotation +
            "+scale:" + this.scale +
            "+duration:" + this.duration +
            "+childAdd:" + this.childAdd +
            "+quality:" + (int)this.quality;
    }
}

/*
 * Plays a sound at a bone of the firing character, using the localized path when the localization
 * lookup of audioPath returns one. On top of the base filter, FirePossible adds a camera check
 * while field_in is set. It also checks the effect-sound or voice option, depending on whether a
 * sex filter is set, and matches the filter against the creature's sex type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationTriggerSound : AnimationTriggerBaseBoneRef
{
    public enum SEX_TYPE
    {
        NONE,
        MAN,
        WOMAN,
    }

    // use resource path
    public string audioPath = string.Empty;

    // use audio clip
    public AudioClip audioClip;

    // present 3d sound to bone
    public bool childAdd;

    // sex type filter
    public SEX_TYPE sex_type;

    //-------------------------------------------------------------------------------------------------------
    public AnimationTriggerSound()
    {
        type = AnimationTriggerMng.TYPE.SOUND;
        triggerName = "Sound";
    }

    //-------------------------------------------------------------------------------------------------------
    public string GetAudioPath()
    {
        // Example: when the lookup returns an empty string, the raw audioPath is played as
        // written.
        string path_value = I2.Loc.ScriptLocalization.Get(this.audioPath);

        if (!StringMng.IsEmpty(path_value))
            return path_value;

        return this.audioPath;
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

        if (SingletonBase<GameDataMng>.Inst.field_in && !(bool)character.info.is_camera_in)
            return false;

        // Sounds without a sex filter are gated by Fx_sound, and filtered ones by Voice.
        if (SingletonBase<OptionMng>.Inst.Fx_sound == 0 && this.sex_type == SEX_TYPE.NONE)
            return false;

        if (SingletonBase<OptionMng>.Inst.Voice == 0 && this.sex_type != SEX_TYPE.NONE)
            return false;

        // A creature sex type of 0 accepts any filter; MAN needs 1 and WOMAN needs 2.
        if (this.sex_type == SEX_TYPE.NONE || character.info.tb_creature.dwSexType == 0 || 
            (this.sex_type == SEX_TYPE.MAN && character.info.tb_creature.dwSexType == 1) || 
            (this.sex_type == SEX_TYPE.WOMAN && character.info.tb_creature.dwSexType == 2))
            return true;

        return false;
    }

    //-------------------------------------------------------------------------------------------------------
    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;

        // Falls back to the character's own transform when the bone slot yields null.
        Transform trans = character.slots[this.bone_name];

        if (trans == null)
            trans = character.cached_transform;
        
        // The transform is passed as the third argument only when childAdd is set; otherwise null
        // is passed.
        SingletonBase<SoundMng>.Inst.PlayDynamic(GetAudioPath(), trans, (this.childAdd == false) ? null : trans);
    }

    //-------------------------------------------------------------------------------------------------------
    public override string stringParameter()
    {
        return base.stringParameter() +
            "+audioPath:" + this.audioPath +
            "+bone_name:" + this.bone_name +
            "+sex_type:" + ((int)this.sex_type) +
            "+childAdd:" + this.childAdd;
    }
}

/*
 * Defines the shared shape of an animation trigger: a type, fire time, animation name, display
 * name, user filter and loop flag, with each subclass supplying Fire. A trigger travels as text.
 * stringParameter writes name:value pairs joined by '+', BuildTo puts that text into a Unity
 * AnimationEvent that calls TriggerFire, and Build reads such text back by setting public fields
 * of the runtime type through reflection. FirePossible is the gate each Fire calls before acting.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AnimationTriggerBase
{
    //-------------------------------------------------------------------------------------------------------
    public enum USER
    {
        /// <summary>
        /// NONE lets any character fire; PLAYER and ENEMY are checked against the character's
        /// is_player flag in FirePossible.
        /// </summary>
        NONE,
        PLAYER,
        ENEMY,
    };

    //-------------------------------------------------------------------------------------------------------
    public AnimationTriggerMng.TYPE type;

    // trigger 발동 시간
    public float time;

    // trigger에 참조된 애니메이션 name
    public string animationName = string.Empty;

    // 시각화에 사용되는 이름
    public string triggerName = string.Empty;

    // trigger를 발동해도 되는 케릭터를 식별하는데 사용
    public USER user = USER.NONE;
    
    // trigger를 반복할지 결정
    public bool loop = true;

    //-------------------------------------------------------------------------------------------------------
    public abstract void Fire(Character character);

    //-------------------------------------------------------------------------------------------------------
    public bool Build(string parameter)
    {
        List<AnimationTriggerMng.VALUE> list_name_parameter = new List<AnimationTriggerMng.VALUE>();

        // Example: "type:4+zoom:2" becomes the pairs {type, 4} and {zoom, 2} before they are
        // applied.
        AnimationTriggerMng.GetNameParameter(parameter, ref list_name_parameter);

        return Build(list_name_parameter);
    }

    //-------------------------------------------------------------------------------------------------------
    public virtual bool Build(List<AnimationTriggerMng.VALUE> list_name_parameter)
    {
        if (list_name_parameter == null)
            return false;

        int count = list_name_parameter.Count;

        // This is the runtime type, so fields declared in subclasses are found as well as the base
        // ones.
        System.Type type = base.GetType();

        for (int i = 0; i < count; i++)
        {
            AnimationTriggerMng.VALUE value = list_name_parameter[i];

            // Only public fields are found, and a pair whose name matches none is skipped without
            // failing the build.
            FieldInfo field_info = type.GetField(value.name);

            if (field_info != null)
            {
                var value_parameter = Util.GetValue(value.parameter, System.Type.GetTypeCode(field_info.FieldType), field_info.FieldType.FullName);

                field_info.SetValue(this, value_parameter);
            }
        }

        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    public virtual AnimationEvent BuildTo()
    {
        AnimationEvent animationEvent = new AnimationEvent();

        animationEvent.time = this.time;
        animationEvent.stringParameter = this.stringParameter();
        // The event's text is later read back by Build, so each key written by stringParameter
        // must match a public field name.
        animationEvent.functionName = "TriggerFire";
        // No error is raised when the animated object has no TriggerFire receiver.
        animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;

        return animationEvent;
    }

    //-------------------------------------------------------------------------------------------------------
    public virtual bool FirePossible(Character character)
    {
        if (character == null)
            return false;

        if (
            (this.user == USER.NONE) || 
            (this.user == USER.PLAYER && (bool)character.info.is_player) ||
            (this.user == USER.ENEMY && !(bool)character.info.is_player))
            return true;

        return false;
    }

    //-------------------------------------------------------------------------------------------------------
    public virtual string stringParameter()
    {
        // Enums are written as integers, and type comes first because AnimationTriggerMng.Create
        // reads the first pair to pick the subclass; a value holding '+' or ':' would be split
        // apart when parsed.
        return "type:" + ((int)type).ToString() + "+animationName:" + animationName.ToString() + "+triggerName:" + triggerName.ToString() + "+time:" + time.ToString() + "+loop:" + loop.ToString() + "+user:" + ((int)user).ToString();
    }
}

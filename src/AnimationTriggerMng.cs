/*
 * Turns trigger text into trigger objects and fires them. Create parses the '+' and ':' separated
 * pairs, reads the integer type from the first pair and builds the matching subclass. While
 * caching is on, it stores the result in a static dictionary keyed by the exact text, so one
 * instance is shared by every character that fires the same text. Fire(character, parameter)
 * checks that the character's current or next animation fits the trigger, and whether a
 * non-looping trigger's state has passed one cycle, before calling the trigger's Fire. The cache
 * is cleared on each scene change.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class AnimationTriggerMng : SingletonBase<AnimationTriggerMng>
{
    /// <summary>
    /// This cache is static, so all instances share it; only GarbageCollection clears it.
    /// </summary>
    static Dictionary<string, AnimationTriggerBase> triggers = new Dictionary<string, AnimationTriggerBase>();

    // Caching 여부 (false를 하면 Fire함수 호출 할 때마다 메모리 할당을 하여 garbage가 많이 생긴다. -> 성능 저하)
    public static bool caching = true;

    //-------------------------------------------------------------------------------------------------------
    public enum TYPE
    {
        /// <summary>
        /// Type 0 means no trigger: Create returns null for it and caches nothing.
        /// </summary>
        BASE = 0,
        SOUND = 1,
        FX = 2,
        FUNCTION_CALL = 3,          // obsolete

        CAMERA_ZOOM = 4,
        CAMERA_BLUR = 5,
        CAMERA_SHAKE = 6,
        CAMERA_ANGLE = 7,
        CAMERA_AT_POS_OFFSET = 8,
 
        COMMAND_MOVE = 20,
        COMMAND_SUPER_JUMP = 21,
        COMMAND_ATTACK = 22,
        COMMAND_SKILL = 23,

        /// <summary>
        /// There is no case for this in the factory switch, so text with this type yields null, as
        /// does any number not listed.
        /// </summary>
        MAX = 24,
    };

    //-------------------------------------------------------------------------------------------------------
    public class VALUE
    {
        public string name;
        public string parameter;
    };

    //-------------------------------------------------------------------------------------------------------
    public delegate void OnFire(Character character, string parameter, bool success);

    public OnFire On_Fire;

    //-------------------------------------------------------------------------------------------------------
    void Start()
    {
        // Subscribes the cache clear to scene changes; OnDestroy removes the subscription again.
        SingletonBase<ResourceManager>.Inst.sceneChange += GarbageCollection;
    }

    //-------------------------------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        // Uses Get with a null check, unlike Start, so unsubscribing is skipped when Get returns
        // null.
        if (SingletonBase<ResourceManager>.Get != null)
            SingletonBase<ResourceManager>.Get.sceneChange -= GarbageCollection;

        base.OnDestroy();
    }

    //-------------------------------------------------------------------------------------------------------
    public static string GetType(string parameter)
    {
        // Example: "type:4+zoom:2" splits into "type:4" and "zoom:2", and the first of these
        // splits to give "4".
        string[] type_parameter = parameter.Split('+');

        if (type_parameter.Length == 0)
            return string.Empty;

        string[] type_parameter_value = type_parameter[0].Split(':');

        // A first segment without ':' yields an empty string.
        if (type_parameter_value.Length < 2)
            return string.Empty;

        return type_parameter_value[1];
    }

    //-------------------------------------------------------------------------------------------------------
    public static string GetType(List<VALUE> list_name_parameter)
    {
        // Returns the first pair's value whatever that pair's name is, so the type pair must come
        // first.
        if (list_name_parameter.Count == 0)
            return string.Empty;

        return list_name_parameter[0].parameter;
    }

    //-------------------------------------------------------------------------------------------------------
    public static void GetNameParameter(string parameter, ref List<VALUE> list_name_parameter)
    {
        GetNameParameter(parameter, '+', ':', ref list_name_parameter);
    }

    //-------------------------------------------------------------------------------------------------------
    public static void GetNameParameter(string parameter, char separator_1, char separator_2, ref List<VALUE> list_name_parameter)
    {
        string[] spl_for_parameter = parameter.Split(separator_1);

        int count = spl_for_parameter.Length;

        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            string[] spl_for_value = spl_for_parameter[i].Split(separator_2);

            // Parsing stops at the first segment lacking ':' and keeps the pairs already added.
            // Only the first ':' separates name from value, so "a:b:c" gives name "a" and value
            // "b", and "c" is dropped.
            if (spl_for_value.Length < 2)
                return;

            VALUE value = new VALUE();

            value.name      = spl_for_value[0];
            value.parameter = spl_for_value[1];

            list_name_parameter.Add(value);
        }
    }

    //-------------------------------------------------------------------------------------------------------
    public static void GetNameParameter(string parameter, char separator_1, char separator_2, ref Dictionary<string, string> dic_name_parameter)
    {
        string[] spl_for_parameter = parameter.Split(separator_1);

        int count = spl_for_parameter.Length;

        if (count == 0)
            return;

        for (int i = 0; i < count; i++)
        {
            string[] spl_for_value = spl_for_parameter[i].Split(separator_2);

            if (spl_for_value.Length < 2)
                return;

            // Dictionary.Add throws on a repeated name, unlike the list version, which keeps
            // duplicates.
            dic_name_parameter.Add(spl_for_value[0], spl_for_value[1]);
        }
    }

    //-------------------------------------------------------------------------------------------------------
    public static AnimationTriggerBase Create(string parameter)
    {
        // A cache hit returns the shared instance without parsing, so changing its fields affects
        // every later fire of this text.
        if (caching && triggers.ContainsKey(parameter))
            return triggers[parameter];
        
        AnimationTriggerBase animationTriggerBase = null;

        List<VALUE> list_name_parameter = new List<VALUE>();

        GetNameParameter(parameter, ref list_name_parameter);

        // The first pair's value is converted to an integer and cast to TYPE; the name of that
        // pair is not checked.
        TYPE type = (TYPE)Util.GetValue(GetType(list_name_parameter), TypeCode.Int32, string.Empty);

        // Nothing is cached for type 0, so this text is parsed again on each call.
        if (type == TYPE.BASE)
            return animationTriggerBase;

        animationTriggerBase = Create(type, list_name_parameter);

        // Failed builds are not cached, so text that cannot be built is parsed again every time.
        if (caching && animationTriggerBase != null)
            triggers.Add(parameter, animationTriggerBase);

        return animationTriggerBase;
    }

    //-------------------------------------------------------------------------------------------------------
    static AnimationTriggerBase Create(TYPE type, List<VALUE> list_name_parameter)
    {
        AnimationTriggerBase animationTriggerBase = null;

        switch (type)
        {
            case TYPE.SOUND:                animationTriggerBase = new AnimationTriggerSound();             break;
            case TYPE.FX:                   animationTriggerBase = new AnimationTriggerFX();                break;
            case TYPE.FUNCTION_CALL:        animationTriggerBase = new AnimationTriggerFunctionCall();      break;

            case TYPE.CAMERA_ZOOM:          animationTriggerBase = new AnimationTriggerCameraZoom();        break;
            case TYPE.CAMERA_BLUR:          animationTriggerBase = new AnimationTriggerCameraBlur();        break;
            case TYPE.CAMERA_SHAKE:         animationTriggerBase = new AnimationTriggerCameraShake();       break;
            case TYPE.CAMERA_ANGLE:         animationTriggerBase = new AnimationTriggerCameraAngle();       break;
            case TYPE.CAMERA_AT_POS_OFFSET: animationTriggerBase = new AnimationTriggerCameraAtPosOffset(); break;

            case TYPE.COMMAND_MOVE:          animationTriggerBase = new AnimationTriggerCommandMove();       break;
            case TYPE.COMMAND_SUPER_JUMP:    animationTriggerBase = new AnimationTriggerCommandSuperJump();  break;
            case TYPE.COMMAND_ATTACK:        animationTriggerBase = new AnimationTriggerCommandAttack();     break;
            case TYPE.COMMAND_SKILL:         animationTriggerBase = new AnimationTriggerCommandSkill();      break;
        }
        
        // A Build that returns false discards the instance; the base Build fails only for a null
        // list.
        if (animationTriggerBase != null && !animationTriggerBase.Build(list_name_parameter))
        {
            animationTriggerBase = null;

            return animationTriggerBase;
        }

        return animationTriggerBase;
    }

    //-------------------------------------------------------------------------------------------------------
    public void Fire(string parameter)
    {
        AnimationTriggerBase animationTriggerBase = Create(parameter);
        
        if (animationTriggerBase == null)
            return;

        // No firing character is passed, so only command triggers whose target type looks a
        // character up can act; the others stop at FirePossible. The animation and loop checks
        // below are also skipped.
        animationTriggerBase.Fire(null);
    }

    //-------------------------------------------------------------------------------------------------------
    // 실제 트리거 발동
    public void Fire(Character character, string parameter)
    {
        AnimationTriggerBase animationTriggerBase = Create(parameter);

        if (animationTriggerBase == null)
            return;

        // This also rejects a null character, so character is not null past this point.
        if (!IsTriggerValid(character, animationTriggerBase))
            return;

        bool last_anim = false;

        // The next state is used whenever its length is positive, and the current state otherwise.
        // A normalizedTime above 1 means the state has run past its first cycle; for example, 1.3
        // sets last_anim.
        if (character.info.next_stateInfo.length > 0)
            last_anim = character.info.next_stateInfo.normalizedTime > 1.0f;
        else if (character.info.cur_stateInfo.length > 0)
            last_anim = character.info.cur_stateInfo.normalizedTime > 1.0f;
        
        // Non-looping triggers fire only during the first cycle, while looping ones fire on every
        // cycle.
        if (!animationTriggerBase.loop && last_anim)
            return;

        animationTriggerBase.Fire(character);
    }

    //-------------------------------------------------------------------------------------------------------
    private bool IsTriggerValid(Character character, AnimationTriggerBase animationTriggerBase)
    {
        if (character == null) return false;

        // When next animation infos exist, the trigger is rejected only if its animation name is
        // missing from them but present in the current infos; in every other case it passes.
        if (character.info.next_animationInfos != null && character.info.next_animationInfos.Length > 0)
        {
            bool is_valid_next_animationInfos = IsTriggerValid(ref character.info.next_animationInfos, animationTriggerBase);

            // The current infos are searched only when the next ones have no match.
            bool is_valid_cur_animationInfos = is_valid_next_animationInfos ? false : IsTriggerValid(ref character.info.cur_animationInfos, animationTriggerBase);

            if (!is_valid_next_animationInfos)
            {
                if (is_valid_cur_animationInfos)
                    return false;
            }
        }
        else if (!IsTriggerValid(ref character.info.cur_animationInfos, ref character.info.cur_stateInfo, animationTriggerBase))
        {
            // Without next infos, the current infos and state decide through the clip-length
            // comparison further down.
            return false;
        }

        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    private bool IsTriggerValid(ref AnimationInfo[] animationInfos, AnimationTriggerBase animationTriggerBase)
    {
        // A null or empty array counts as no match.
        if (animationInfos == null || animationInfos.Length <= 0)
            return false;
        else
        {
            for (int i = 0; i < animationInfos.Length; i++)
            {
                if (animationInfos[i].clip == null)
                    continue;

                // Names are compared through HashIDMng rather than by string equality, and null
                // clips are skipped.
                if (SingletonBase<HashIDMng>.Inst.Equals(animationInfos[i].clip.name, animationTriggerBase.animationName))
                    return true;
            }
        }

        return false;
    }

    //-------------------------------------------------------------------------------------------------------
    private bool IsTriggerValid(ref AnimationInfo[] animationInfos, ref AnimatorStateInfo stateInfo, AnimationTriggerBase animationTriggerBase)
    {
        if (animationInfos != null && animationInfos.Length > 0)
        {
            for (int i = 0; i < animationInfos.Length; i++)
            {
                if (animationInfos[i].clip == null)
                    continue;

                // A matching clip rejects the trigger when the first info's clip length differs
                // from the state length; no match, or an empty array, lets it pass.
                if (SingletonBase<HashIDMng>.Inst.Equals(animationInfos[i].clip.name, animationTriggerBase.animationName) && animationInfos[0].clip.length != stateInfo.length)
                {
                    return false;
                }
            }
        }

        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    public void GarbageCollection()
    {
        // Clears the static cache; instances handed out earlier stay usable, but later Create
        // calls build new ones.
        if (triggers != null)
            triggers.Clear();
    }
}

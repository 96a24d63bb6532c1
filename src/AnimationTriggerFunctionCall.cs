/*
 * Calls a named method on the firing character through Unity's SendMessage. An int, float or
 * string argument is chosen by param_type, and no argument is sent for any other type, including
 * null. An empty function name skips the call after the possibility check. The Build override adds
 * nothing to the base reflection build.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationTriggerFunctionCall : AnimationTriggerBase
{
    // 제약 false로 해당 name을 가진 no argument or argument 형태 function을 검색
    public string functionName = string.Empty;

    // param process
    public System.Type param_type;
    public string      param_string;
    public float       param_float;
    public int         param_int;

    // 검색된 함수 포인터 caching index
    private int function_index = 0;

    public AnimationTriggerFunctionCall()
    {
        type = AnimationTriggerMng.TYPE.FUNCTION_CALL;
        triggerName = "Fucntion Call";
    }

    public override bool Build(List<AnimationTriggerMng.VALUE> list_name_parameter)
    {
        if (!base.Build(list_name_parameter))
            return false;

        return true;
    }

    public override void Fire(Character character)
    {
        if (!FirePossible(character))
            return;

        if (StringMng.IsEmpty(this.functionName))
            return;

        // param_type selects which one of the three stored values is sent; the other two are
        // ignored.
        if (this.param_type == typeof(System.Int32))
        {
            character.SendMessage(functionName, param_int);
        }
        else if (this.param_type == typeof(System.Single))
        {
            character.SendMessage(functionName, param_float);
        }
        else if (this.param_type == typeof(System.String))
        {
            character.SendMessage(functionName, param_string);
        }
        else
        {
            // SendMessage without options requires a receiver by default.
            character.SendMessage(functionName);
        }
    }

    public override string stringParameter()
    {
        return base.stringParameter() +
            "+functionName:" + this.functionName +
            "+param_type:" + this.param_type +
            "+param_string:" + this.param_string +
            "+param_float:" + this.param_float +
            "+param_int:" + this.param_int;
    }

    /// <summary>
    /// Groups a function name with its parameter type and parameter name.
    /// </summary>
    public class Function_Info
    {
        public string functionName = string.Empty;

        // param process
        public System.Type param_type;
        public string paramName = string.Empty;
    }
}

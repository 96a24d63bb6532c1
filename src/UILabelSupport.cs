/*
 * Animates numbers shown in a UILabel. Set and SetSimple store a format and one or more start/end
 * pairs. The Begin coroutine interpolates every value over time seconds and writes them through
 * StringMng.Format each frame; End then writes the exact end values. STATE makes the animation
 * survive disabling: Execute only reserves a run while the component is disabled, OnEnable starts
 * a reserved run, and OnDisable turns a running animation back into a reservation, so it restarts
 * from its start values.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILabelSupport : MonoBehaviour
{
    public UILabel ui_label = null;

    string format;
    float time = 0;
    double[] values = null;
    object[] args = null;
    List<Value_Info> value_infos = new List<Value_Info>();

    public enum STATE
    {
        ENABLE, DISABLE, COROUTINE_RUN, COROUTINE_RESERVE
    }
    STATE state = STATE.DISABLE;


    
    void Awake()
    {
        if (ui_label == null)
            ui_label = GetComponent<UILabel>();

    }

    void OnEnable()
    {
        if (state == STATE.COROUTINE_RESERVE)
        {
            StartCoroutine( "Begin" );
        }
        else
        {
            state = STATE.ENABLE;
        }
    }

    void OnDisable()
    {
        if (state == STATE.COROUTINE_RUN)
        {
            state = STATE.COROUTINE_RESERVE;
            // The coroutine is started by name, so it must also be stopped by name.
            StopCoroutine("Begin");
        }
        else
        {
            state = STATE.DISABLE;
        }
    }

    


   




    public void Set(string _format, float _time, double _start_value, double _end_value)
    {
        // Returns early when the same format and a single unchanged pair are set again, so
        // repeated calls do not restart the count-up.
        if (format == _format && value_infos.Count == 1 )
        {
            if( value_infos[0].start_value == _start_value && value_infos[0].end_value == _end_value )
            {
                return;
            }
        }       

        Set(_format, _time, new Value_Info( _start_value, _end_value ) );
    }
    public void Set(string _format, float _time, Value_Info _value_info)
    {
        // 값을 설정합니다.
        format = _format;
        time = _time;
        value_infos.Clear();
        value_infos.Add(_value_info);

        CreateValues(value_infos.Count);
        // Equal start and end values skip the animation and write the final text directly.
        if (_value_info.start_value != _value_info.end_value)
        {
            Execute();
        }
        else
        {
            End();
        }
    }
    public void Set(string _format, float _time, List<Value_Info> _value_infos)
    {
        // 값을 설정합니다.
        format = _format;
        time = _time;
        // The caller's list is stored by reference, not copied.
        value_infos = _value_infos;

        CreateValues(value_infos.Count);
        for (int i = 0; i < value_infos.Count; i++)
        {
            if( value_infos[i].start_value != value_infos[i].end_value )
            {
                Execute();
                return;
            }
        }
        End();
    }
    
    public void SetSimple(string _format, float _time, params double[] _end_values)
    {
        // Uses the current displayed values as start points, so counting continues from where the
        // last animation left off. For example, showing 50 then calling SetSimple with 80 animates
        // 50 to 80. A change in value count resets the starts to 0.
        CreateValues(_end_values.Length);

        List<Value_Info> my_value_info = new List<Value_Info>();
        for (int i = 0; i < _end_values.Length; i++)
        {
            my_value_info.Add(new Value_Info(values[i], _end_values[i]));
        }

        Set(_format, _time, my_value_info);
    }
    
    public void SetText(string text)
    {
        if (ui_label)
        {
            ui_label.text = text;
        }
    }


    /// <summary>
    /// UILabel.text 값을 values로 설정합니다.
    /// </summary>
    void Set()
    {
        if (ui_label)
        {
            // A single value is passed directly. Several values are first boxed into the reused
            // args array.
            if (values.Length == 1)
            {
                ui_label.text = StringMng.Format(format, values[0]);
            }
            else
            {
                for (int i = 0; i < values.Length; i++)
                {
                    args[i] = values[i];
                }
                ui_label.text = StringMng.Format(format, args);
            }
        }
    }

    /// <summary>
    /// ContextMenu lets the animation be run from the inspector.
    /// </summary>
    [ContextMenu("Execute")]
    void Execute()
    {       
        if (state == STATE.ENABLE || state == STATE.COROUTINE_RUN)
        {
            // Stopping first restarts a running animation from its start instead of running two at
            // once.
            StopCoroutine("Begin");
            StartCoroutine("Begin");
        }
        else
        {
            // While disabled, the run is only reserved; OnEnable starts it.
            state = STATE.COROUTINE_RESERVE;
        }
    }

    IEnumerator Begin()
    {
        state = STATE.COROUTINE_RUN;

        int count = values.Length;
        // fixedTime is used for both ends. With time 0 the loop never runs and End writes the
        // final values at once.
        float start_time = Time.fixedTime;
        float end_time = start_time + time;

        while (end_time > Time.fixedTime)
        {
            for (int i = 0; i < count; i++)
            {
                // Example: over 2 seconds from 0 to 100, after 0.5 seconds the value is 25.
                values[i] = MathUtil.Lerp(value_infos[i].start_value, value_infos[i].end_value, (Time.fixedTime - start_time) / time);
            }
            Set();
            yield return null;
        }
        
        // Runs after the loop so the last frame shows the exact end values rather than a partly
        // interpolated one.
        End();
        state = STATE.ENABLE;
    }

    void End()
    {
        for( int i = 0, count = values.Length; i < count; i++ )
        {
            values[i] = value_infos[i].end_value;
        }
        Set();
    }

    public double GetStartValue()
    {
        if( value_infos != null && value_infos.Count > 0 )
        {
            return value_infos[ 0 ].start_value;
        }

        return 0;
    }

    public double GetEndValue()
    {
        if( value_infos != null && value_infos.Count > 0 )
        {
            return value_infos[ 0 ].end_value;
        }

        return 0;
    }

    public double GetCurValue()
    {
        if( values != null && values.Length > 0 )
        {
            return values[ 0 ];
        }

        return 0;
    }
    
    /// <summary>
    /// Returns the internal array itself, so callers see it change as the animation runs.
    /// </summary>
    public double[] GetCurValues()
    {
        return values;
    }

    public void CreateValues( int count )
    {
        // Reallocates only when the count changes; new arrays start every value at 0.
        if( values == null || values.Length != count )
        {
            values = new double[ count ];
            args = new object[ count ];
            for( var i = 0; i < count; ++i )
            {
                values[ i ] = 0;
            }
        }
    }

    public class Value_Info
    {
        public double start_value;
        public double end_value;

        public Value_Info(double _start_value, double _end_value)
        {
            start_value = _start_value;
            end_value = _end_value;
        }
    }


}

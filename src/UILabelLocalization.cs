/*
 * Keeps a UILabel's text in step with the current language. Text is held as a TEXT object: a key
 * or literal plus optional parameters that are themselves TEXT objects. These are resolved
 * recursively through ScriptLocalization and joined with StringMng.Format. Each Set overload
 * stores the text and refreshes the label at once, and LocalizationManager.OnLocalizeEvent
 * refreshes it again on every language change. SetAction replaces the TEXT with a delegate whose
 * result is shown instead.
 */
using UnityEngine;
using I2.Loc;
using System;

/// <summary>
/// 다국어 지원 Label
/// </summary>
[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class UILabelLocalization : MonoBehaviour {
    
    public UILabel ui_label = null;
    public Color label_color
    {
        get
        {
            // Returns Color.clear when no label is attached; the setter then does nothing.
            return ( ui_label == null ? Color.clear : ui_label.color );
        }
        set
        {
            if( ui_label != null )
            {
                ui_label.color = value;
            }
        }
    }
    public string label_text
    {
        get
        {
            return (ui_label == null ? string.Empty : ui_label.text);
        }
    }

    private TEXT text;

    // 액션시 text대신 사용..
    public System.Func<string> On_Localization;


    string font_name = string.Empty;

    
    // OnLocalizeEvent 처리
    void Awake()
    {
        if (ui_label == null)
            ui_label = GetComponent<UILabel>();

        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }

    void OnLocalizeEvent()
    {
        if (ui_label)
        {
            ui_label.text = Get();
        }
    }

    /// <summary>
    /// Order of precedence: the stored TEXT, then the delegate, then an empty string.
    /// </summary>
    public string Get()
    {
        if (text == null)
        {
            if (On_Localization != null)
            {
                return On_Localization();
            }
            return string.Empty;
        }
        return text.Get();
    }

    /// <summary>
    /// The string is treated as a localization key, because TEXT.Set(string) turns is_localization
    /// on.
    /// </summary>
    public void Set(string _text)
    {
        if (text == null)
        {
            text = new TEXT(_text);
        }
        else
        {
            text.Set(_text);
        }
        
        OnLocalizeEvent();
    }

    public void Set(string _text, bool _is_localization)
    {
        if (text == null)
        {
            text = new TEXT(_text, _is_localization);
        }
        else
        {
            text.Set(_text, _is_localization);
        }
        
        OnLocalizeEvent();
    }

    public void Set(string _text, bool _is_localization, bool _is_localization_param, params string[] _param)
    {
        if (text == null)
        {
            text = new TEXT(_text, _is_localization, _is_localization_param, _param);
        }
        else
        {
            text.Set(_text, _is_localization, _is_localization_param, _param);
        }

        OnLocalizeEvent();
    }

    /// <summary>
    /// Keeps the caller's object, not a copy, so later changes to it appear on the next refresh.
    /// </summary>
    public void Set(TEXT _text)
    {
        text = _text;
        OnLocalizeEvent();
    }
    
    public void SetAction( System.Func<string> other )
    {
        text = null;
        On_Localization = other;
        OnLocalizeEvent();
    }

    /// <summary>
    /// Meant as an NGUI toggle callback. It runs only for the toggle being switched on and uses the
    /// child label's displayed text as a localization key.
    /// </summary>
    public void SetCurrentToggle()
    {
        UIToggle toggle = UIToggle.current;

        if (toggle == null || toggle.value == false)
            return;
        

        UILabel label = toggle.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            Set(label.text);
        }
    }
    /// <summary>
    /// Same as SetCurrentToggle, but takes the I2 Localize term from the toggle's child instead of
    /// the displayed text.
    /// </summary>
    public void SetCurrentToggleForLocalize()
    {
        UIToggle toggle = UIToggle.current;

        if (toggle == null)
            return;

        if (toggle.value == false)
            return;

        I2.Loc.Localize localize = toggle.GetComponentInChildren<I2.Loc.Localize>();
        if (localize != null)
        {
            Set( localize.Term );
        }
    }

    /// <summary>
    /// One node of localizable text. Get resolves text as a key when is_localization is true and
    /// resolves each param recursively to fill the format placeholders.
    /// </summary>
    public class TEXT
    {
        public string text;

        // 문자결합
        public TEXT[] param;

        /// <summary>
        /// Resolved parameter strings, reused across Get calls and reallocated only when the
        /// parameter count changes.
        /// </summary>
        private string[] param_final;

        // 현재 언어로 출력이 필요하면 true (일반 문자는 사용X, SCRIPT Key Code는 true)
        public bool is_localization = true;


        #region Create 
        public TEXT()
        {

        }

        public TEXT(string _text)
        {
            Set(_text);
        }

        public TEXT(string _text, bool _is_localization)
        {
            Set( _text, _is_localization );
        }

        public TEXT(string _text, bool _is_localization, bool _is_localization_param, params string[] _param)
        {
            Set(_text, _is_localization, _is_localization_param, _param);
        }
        #endregion


        /// <summary>
        /// Each new parameter starts with is_localization true and null text. The caller fills in
        /// text afterwards.
        /// </summary>
        public void CreateParam(int count)
        {
            param = null;
            param = new TEXT[count];
            for (int i = 0; i < count; i++)
            {
                param[i] = new TEXT();
            }
        }

        /// <summary>
        /// Clears the parameters, so the text is shown without formatting.
        /// </summary>
        public void Set(string _text)
        {
            // Script 파일에 해당 Key가 없을 시 본인 text 출력
            is_localization = true;

            text = _text;
            param = null;
            param_final = null;
        }
        public void Set(string _text, bool _is_localization)
        {
            // Script 파일에 해당 Key가 없을 시 본인 text 출력
            is_localization = _is_localization;

            text = _text;
            param = null;
            param_final = null;
        }
        /// <summary>
        /// Keeps the caller's TEXT array as the parameters. The param_final cache is resized in Get
        /// if the count differs.
        /// </summary>
        public void Set(string _text, bool _is_localization, params TEXT[] _params )
        {
            // Script 파일에 해당 Key가 없을 시 본인 text 출력
            is_localization = _is_localization;

            text = _text;
            param = _params;
        }

        /// <summary>
        /// All string parameters share one localization flag. A null or empty array leaves the text
        /// without parameters.
        /// </summary>
        public void Set(string _text, bool _is_localization, bool _is_localization_param, params string[] _param)
        {
            // Script 파일에 해당 Key가 없을 시 본인 text 출력
            is_localization = _is_localization;

            text = _text;
            if (_param == null || _param.Length == 0)
            {
                param = null;
                param_final = null;
            }
            else
            {
                CreateParam(_param.Length);
                for (int i = 0; i < param.Length; i++)
                {
                    param[i].is_localization = _is_localization_param;
                    param[i].text = _param[i];
                }
            }
        } 

        /// <summary>
        /// Example: text "KEY" with params "3" and "Bob", both with is_localization false. The
        /// translation of KEY is used as the format string, filled with "3" and "Bob".
        /// </summary>
        public string Get()
        {
            string format_text = (is_localization ? ScriptLocalization.Get(text) : text);
            if (param != null && param.Length > 0)
            {
                if (param_final == null || param_final.Length != param.Length)
                {
                    param_final = new string[param.Length];
                }
                for (int i = 0; i < param.Length; i++)
                {
                    param_final[i] = param[i].Get();
                }

                return StringMng.Format( format_text, param_final);
            }
            else  
            {
                return format_text;
            }
        }
    }
}

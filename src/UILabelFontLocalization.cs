/*
 * Swaps a UILabel's font for a language-specific one. The static FontLocalization reads the
 * label's current font name and looks it up as a localization term. It then loads a Font, or a
 * UIFont if no Font is found, under the translated name: from ResourceManager when PatchManager is
 * active, otherwise from Resources. The component itself subscribes to
 * LocalizationManager.OnLocalizeEvent in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using I2.Loc;

/// <summary>
/// Font Localization을 위한 스크립트
/// 
/// Unity에서 폰트를 찾지 못하면 출력이 불가능한 Label에 적용할 것을 권장함
/// 
/// 폰트 관리 방식
/// DOC : 사용하지 않음. 기존 폰트가 더 나음
/// </summary>
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class UILabelFontLocalization : MonoBehaviour {
    public UILabel ui_label = null;

    string font_name = string.Empty;

    // OnLocalizeEvent 처리
    void Awake()
    {
        if (ui_label == null)
            ui_label = GetComponent<UILabel>();
        
        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
    }

    // 콤포넌트가 붙은 오브젝트 SetActive(false)였다가, SetActive(true)하게되면, OnEnable이 호출됨.
    void OnEnable()
    {
        OnLocalizeEvent();
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }
    
    void OnLocalizeEvent()
    {
        // Language events that arrive while this component or its object is inactive are ignored.
        // OnEnable re-runs this method when the object is shown again.
        if ( !enabled || !gameObject.activeInHierarchy )
            return;

        if( string.IsNullOrEmpty( LocalizationManager.CurrentLanguage ) == true )
        {
            return;
        }
    }

    #region Static
    /// <summary>
    /// 스크립트에서 사용
    /// </summary>
    public static void FontLocalization( UILabel ui_label_other, ref string font_name_other )
    {
        if (ui_label_other == null)
        {
            return;
        }

        // The caller's ref string stores the label's original font name on the first call. Later
        // calls then translate from that name rather than from the font already swapped in.
        if (string.IsNullOrEmpty(font_name_other))
        {
            font_name_other = ui_label_other.ambigiousFont.name;
        }

        if (string.IsNullOrEmpty(font_name_other))
        {
            return;
        }

        // 언어별 폰트로 변환
        string value = ScriptLocalization.Get(font_name_other);

        // An empty translation leaves the label's font untouched.
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        // A dynamic Font is tried first. A UIFont is loaded only when no Font exists under that
        // name.
        Font create_font = GetFont<Font>(value);
        if (create_font != null)
        {
            if (create_font != null && create_font != ui_label_other.ambigiousFont)
            {
                ui_label_other.ambigiousFont = create_font;
            }
        }
        else
        {
            UIFont create_u_font = GetFont<UIFont>(value);
            if (create_u_font != null && ui_label_other.ambigiousFont != create_u_font)
            {
                ui_label_other.ambigiousFont = create_u_font;
            }
        }
    }
    static T GetFont<T>(string value) where T : UnityEngine.Object
    {
        T result = default(T);
        // Loads from patched asset bundles through ResourceManager when patching is active.
        // Otherwise it strips the extension, because Resources.Load takes paths without one.
        if (PatchManager.activeState)
        {
            result = SingletonBase<ResourceManager>.Inst.Load<T>(value);
        }
        else
        {
            string path = AssetBundleCommon.GetFilePathWithoutExtension(value);
            result = Resources.Load<T>(path);
        }
        return result;
    }
    #endregion
}

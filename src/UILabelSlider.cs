/*
 * Scrolling ticker label. Set fills the text with a VIP progress message while the current VIP id
 * is under 1010, otherwise with a random entry from the string table, and runs again on each
 * language change. Update waits for NGUI to measure the label. Once the plain text has a width,
 * SetTextWidth sizes the background sprite, sets the tween duration and appends padding. When that
 * padded width is measured, SetTweenX sets the tween distance and doubles the text so the scroll
 * loops without a gap.
 */
using UnityEngine;
using I2.Loc;


public class UILabelSlider : MonoBehaviour
{

    int                 m_nAddSize          = 20;
    int                 m_nBeforeWidth;
    string              m_strText;
    public UILabel      ui_label;
    public TweenPosition m_Tween;
    public UISprite     ui_sprite;
    public int          m_nMaxWidth         = 505;
    public int          m_nStringStartIndex = 20000;  
    public int          m_nStringEndIndex   = 20000; 
    public float        m_fMoveSpeed        = 16f;

    void Awake()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
        Set();
    }

    void OnLocalizeEvent()
    {
        Set();
    }
    void Init()
    {
        if ( ui_label)
        {
            // Resetting the width to 0 makes Update's width checks wait for the new text to be
            // laid out.
            ui_label.text       = string.Empty;
            ui_label.SetWidth(0);
        }
    }

    void Set()
    {
        Init();
        if( SingletonBase<GameDataMng>.Inst.cur_vip_info.dwID < 1010u )
        {
            _TABLE_VIP my_vip = SingletonBase<GameDataMng>.Inst.cur_vip_info;
            _TABLE_VIP my_next_vip = null;

            // The next level is looked up by id plus one, falling back to the current level when
            // the table has no entry.
            my_next_vip = TableManager.Inst.m_TABLE_VIP[my_vip.dwID+1];
            if( my_next_vip == null )
                my_next_vip = my_vip;
             

            m_strText = StringMng.Format(ScriptLocalization.Get("VIPCondition"), my_vip.dwVippoint_Max, my_next_vip.GetTitle() );
            ui_label.text = StringMng.Format(ScriptLocalization.Get("VIPCondition"), my_vip.dwVippoint_Max, my_next_vip.GetTitle());
        }
        else
        {
            // Unity's integer Random.Range excludes the maximum, except that equal bounds return
            // that value; the defaults of 20000 and 20000 always pick 20000.
            int rand_index      = UnityEngine.Random.Range(m_nStringStartIndex, m_nStringEndIndex);         
            _TABLE_STRING data  = TableManager.Inst.m_TABLE_STRING.Find(rand_index);
            if( data == null || !ui_label )
            {
                // With no matching string, or no label, the whole ticker is hidden.
                this.gameObject.SetActive(false);
                return;
            }

             m_strText = ScriptLocalization.Get(data.szText);
            ui_label.text = ScriptLocalization.Get(data.szText);
        }
    }
    void SetTextWidth()
    {
        if (string.IsNullOrEmpty(m_strText) || !ui_label || !ui_sprite || !m_Tween)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // The sprite is the label width plus 20, capped at m_nMaxWidth. A 600-wide label gives
        // 505; a 300-wide label gives 320.
        if( m_nAddSize + ui_label.width > m_nMaxWidth )
        {
            ui_sprite.width = m_nMaxWidth;
        }
        else
        {
            ui_sprite.width = m_nAddSize + ui_label.width;
        }

        // Duration is width divided by speed, so 320 units at 16 takes 20 seconds.
        m_Tween.duration    = ui_label.width / ((float)m_fMoveSpeed);
        ui_label.text       = StringMng.Format("{0}    ", m_strText);
    }

    void SetTweenX()
    {
        // The tween moves left by exactly one padded copy, so at its end the second copy sits
        // where the first started.
        m_Tween.to.x         = m_Tween.from.x - ui_label.width;
        ui_label.text        = StringMng.Format("{0}    {0}    ", m_strText);
    }

    void Update()
    {
        if ( ui_label )
        {
            // The label's current text tells the two layout stages apart: plain text first, then
            // the text with padding.
            if( object.Equals( ui_label.text , m_strText ) && ui_label.width > 0 )
            {
                m_nBeforeWidth  = ui_label.width;
                SetTextWidth();
            }
            if( object.Equals(ui_label.text, StringMng.Format("{0}    " , m_strText )) && m_nBeforeWidth < ui_label.width)
            {
                m_nBeforeWidth  = ui_label.width;
                SetTweenX();
            }
        }
    }

    void OnDestroy()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }
}

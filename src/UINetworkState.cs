/*
 * Animates a network status widget and shows a sent-packet count. Set(true) tweens the colour from
 * red to white and fades the widget out after a one-second delay; Set(false) tweens white to red
 * and fades it back in.
 */
using UnityEngine;

public class UINetworkState : UIBase
{
    public TweenAlpha   tween_alpha;
    public TweenColor   tween_color;

    public UILabel      txt_send_packet_count;

    void Awake()
    {
        m_UIID = UIMng.UIID.NETWORK_STATE;
    }

    public void Set(bool state)
    {
        if (tween_alpha == null || tween_color == null)
            return;

        if(state)
        {
            tween_color.from    = Color.red;
            tween_color.to      = Color.white;

            tween_alpha.delay   = 1.0f;
            // Both branches start the fade from the widget's current alpha, so switching mid-fade
            // continues from where the widget is instead of jumping.
            tween_alpha.from    = GetComponent<UIWidget>().alpha;
            tween_alpha.to      = 0.0f;
        }
        else
        {
            tween_color.from    = Color.white;
            tween_color.to      = Color.red;

            tween_alpha.delay   = 1.0f;
            tween_alpha.from    = GetComponent<UIWidget>().alpha;
            tween_alpha.to      = 1.0f;
        }

        tween_color.style           = UITweener.Style.Once;
        tween_color.ResetToBeginning();
        tween_color.enabled         = true;

        tween_alpha.style           = UITweener.Style.Once;
        tween_alpha.ResetToBeginning();
        tween_alpha.enabled         = true;
    }

    public void SetCount(int count)
    {
        if(txt_send_packet_count)
        {
            // A count of zero clears the label rather than showing 0.
            if (count == 0)
                txt_send_packet_count.text = string.Empty;
            else
                txt_send_packet_count.text = count.ToString();
        }
    }
}

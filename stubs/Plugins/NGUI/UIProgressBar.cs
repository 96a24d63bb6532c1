// Stand-in for NGUI: value controls (UIProgressBar, UISlider, UIScrollBar), UIInput and UIPopupList.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected float mValue = 1f;

    // The value, snapped to numberOfSteps when there are steps; a change runs onChange with current set.
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            float after = this.value;
            ForceUpdate();
            if (before != after && current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    // Shows the value on the foreground: the fill of a filled sprite, otherwise the drawn part of the widget.
    public virtual void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        float v = value;
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) { sprite.fillAmount = v; return; }
        switch (fillDirection)
        {
            case FillDirection.RightToLeft: foregroundWidget.drawRegion = new Vector4(1f - v, 0f, 1f, 1f); break;
            case FillDirection.BottomToTop: foregroundWidget.drawRegion = new Vector4(0f, 0f, 1f, v); break;
            case FillDirection.TopToBottom: foregroundWidget.drawRegion = new Vector4(0f, 1f - v, 1f, 1f); break;
            default: foregroundWidget.drawRegion = new Vector4(0f, 0f, v, 1f); break;
        }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
    [SerializeField] float mSize = 1f;
    public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); ForceUpdate(); } }

    public override void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        float start = (1f - mSize) * value;
        bool vertical = fillDirection == FillDirection.BottomToTop || fillDirection == FillDirection.TopToBottom;
        foregroundWidget.drawRegion = vertical ? new Vector4(0f, start, 1f, start + mSize) : new Vector4(start, 0f, start + mSize, 1f);
    }
}

public class UIInput : MonoBehaviour
{
    public delegate void AddKeyBoardMessage(bool bOpen);
    public event AddKeyBoardMessage On_AddKeyBoardMessage;

    public static UIInput current;
    public static UIInput selection;
    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";

    /// <summary>
    /// Text changes only through this setter in this stub, whereas NGUI's UIInput also takes typed
    /// keys while it is selected.
    /// </summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value == isSelected) return;
            selection = value ? this : null;
            On_AddKeyBoardMessage?.Invoke(value);
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    protected virtual void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text;
    }
}

/// <summary>
/// Nothing opens on click in this stub, whereas in NGUI a click shows the items as a list to pick
/// from; here a choice is made only by setting value.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelected;

    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

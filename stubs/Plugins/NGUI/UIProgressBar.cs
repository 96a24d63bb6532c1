// Stand-in for NGUI: value controls (UIProgressBar, UISlider, UIScrollBar), UIInput and UIPopupList.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public Transform thumb;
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

    public float alpha
    {
        get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
        set
        {
            if (foregroundWidget != null) foregroundWidget.alpha = value;
            if (backgroundWidget != null) backgroundWidget.alpha = value;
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

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UIProgressBar
{
    [SerializeField] float mSize = 1f;
    public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); ForceUpdate(); } }
    public float scrollValue { get { return value; } set { this.value = value; } }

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
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum OnReturnKey { Default, Submit, NewLine }

    public delegate void AddKeyBoardMessage(bool bOpen);
    public event AddKeyBoardMessage On_AddKeyBoardMessage;

    public static UIInput current;
    public static UIInput selection;
    public UILabel label;
    public InputType inputType = InputType.Standard;
    public Validation validation = Validation.None;
    public KeyboardType keyboardType = KeyboardType.Default;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public int characterLimit;
    public string savedAs;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText = "";

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? ""; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = Validate(value ?? "");
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            Execute(onChange);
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

    string Validate(string s)
    {
        if (validation == Validation.Integer)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char c in s) if (char.IsDigit(c) || (c == '-' && sb.Length == 0)) sb.Append(c);
            s = sb.ToString();
        }
        if (characterLimit > 0 && s.Length > characterLimit) s = s.Substring(0, characterLimit);
        return s;
    }

    void UpdateLabel()
    {
        if (label == null) return;
        string shown = string.IsNullOrEmpty(mValue) ? mDefaultText : inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
        label.text = shown;
    }

    void Execute(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }

    protected virtual void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text;
    }

    public void OnSelect(bool isSelected) { this.isSelected = isSelected; }
    public void Submit() { Execute(onSubmit); }
    public void RemoveFocus() { isSelected = false; }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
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

    public object data
    {
        get { int i = items.IndexOf(mSelected); return i >= 0 && i < itemData.Count ? itemData[i] : null; }
    }

    public void AddItem(string text) { items.Add(text); itemData.Add(null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
    public void RemoveItem(string text) { int i = items.IndexOf(text); if (i < 0) return; items.RemoveAt(i); if (i < itemData.Count) itemData.RemoveAt(i); }
    public void Clear() { items.Clear(); itemData.Clear(); }
}

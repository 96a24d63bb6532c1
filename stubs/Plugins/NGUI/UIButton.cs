// Stand-in for NGUI: buttons and toggles (UIButtonColor, UIButton, UIToggle, UIToggledObjects, UIPlaySound).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    protected Color mDefaultColor;
    protected bool mInitDone;
    protected State mState = State.Normal;

    public State state { get { return mState; } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        mDefaultColor = w != null ? w.color : Color.white;
    }

    protected virtual void Awake() { Init(); }

    // Shows the colour of the state on the target widget; there is no fade here, so instant or not the colour is set at once.
    public virtual void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        if (w == null) return;
        switch (state)
        {
            case State.Hover: w.color = hover; break;
            case State.Pressed: w.color = pressed; break;
            case State.Disabled: w.color = disabledColor; break;
            default: w.color = mDefaultColor; break;
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // The click message (the host sends "OnClick" to click a button): runs onClick with current set to this button.
    public virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle t in list)
            if (t != null && t.group == group && t.mIsActive) return t;
        return null;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    public void OnClick()
    {
        Collider c = GetComponent<Collider>();
        if (enabled && (c == null || c.enabled)) value = !value;
    }

    // Turns the toggle on or off; turning one on turns the others of its group off. onChange runs with current set.
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false, notify);
        }
        mIsActive = state;
        // The active sprite's alpha is set at once in this stub, whereas NGUI fades it with a
        // tween unless the toggle asks for an instant change.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            UIToggle prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

// Shows the objects in activate while the toggle on this object is on, and those in deactivate while it is off.
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    protected virtual void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        UIToggle t = UIToggle.current != null ? UIToggle.current : GetComponent<UIToggle>();
        if (t == null || !enabled) return;
        bool val = t.value;
        foreach (GameObject go in activate) if (go != null) NGUITools.SetActive(go, val);
        foreach (GameObject go in deactivate) if (go != null) NGUITools.SetActive(go, !val);
    }
}

/// <summary>
/// Sound plays only when Play is called in this stub, whereas NGUI's UIPlaySound also plays on its
/// trigger event, a click by default; NGUITools.PlaySound here plays nothing.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;

    public void Play() { NGUITools.PlaySound(audioClip, volume, pitch); }
}

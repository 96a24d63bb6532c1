/*
 * Drives an NGUI progress bar whose value range is split into stacked layers of interval_depth
 * units each. The bar shows the fraction inside the current layer, and the layer index picks the
 * foreground and background colors. AddValue moves the target and restarts a timed blend. Update
 * then steps the shown value toward it through Apply and ValueChange, which also sizes the gray
 * overlays marking the changing part. With ExecuteInEditMode it runs in the editor too, where
 * ticking calc applies add_value once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIProgressSupport : MonoBehaviour
{
    /// <summary>
    /// HP clamps the layer index to max_depth - 1, ENCHANT to max_depth.
    /// </summary>
    public enum ProgressType
    {
        HP = 0,
        ENCHANT = 1,
    }

    public UILabel uiLabel;
    public UIProgressBar uiProgressbar;
    public UISprite foregroundGray;
    public UISprite backgroundGray;
    public TweenColor foregroundTweenColor;
    public TweenColor backgroundTweenColor;

    public ProgressType type = ProgressType.HP;
    public float value = 0;
    public float min_value = 0;
    public float max_value;
    float interval_value;
    public float to_value = 0;
    float from_value = 0;
    /// <summary>
    /// Length of the blend in seconds; CalcValue uses it as the span from start_time to end_time.
    /// </summary>
    public float delay = 0;
    float start_time = 0;
    float end_time = 0;
    float interval_time = 0;

    int depth = 0;
    int to_depth = 0;
    int max_depth = 0;
    public int interval_depth;

    public Color[] depth_color;

    public float add_value = 0;
    public bool calc = false;
    bool apply = false;

	public delegate void DepthChange ( int depth );
    public DepthChange OnDepthChange;

    void Awake()
    {
        if (null == uiProgressbar)
        {
            uiProgressbar = GetComponent<UIProgressBar>();
        }

        Init();
    }

    public void Init()
    {
        // -1 matches no real layer, so the first ValueChange counts as a layer change and applies
        // colors and OnDepthChange.
        depth = -1;
        CalcDepth();
        CalcValue();
        ValueChange();

        if (foregroundGray)
            foregroundGray.drawRegion = new Vector4(0, 0, 0, 1);

        if (backgroundGray)
            backgroundGray.drawRegion = new Vector4(0, 0, 0, 1);
    }

    void Update()
    {
        if (calc)
        {
            CalcDepth();
            AddValue(add_value);
        }

        if (apply)
        {
            Apply();
        }
    }

    public void AddValue(float fDamage)
    {
        to_value = Mathf.Clamp(to_value + fDamage, min_value, max_value);

        // Restarts the blend from the shown value, so a new change made mid-blend continues from
        // where the bar is.
        CalcValue();

        if (foregroundTweenColor)
        {
            foregroundTweenColor.enabled = true;
            foregroundTweenColor.ResetToBeginning();
        }

        if (backgroundTweenColor)
        {
            backgroundTweenColor.enabled = true;
            backgroundTweenColor.ResetToBeginning();
        }

        calc = false;
        apply = true;
    }

    void Apply()
    {
        if (null == uiProgressbar)
        {
            return;
        }

        // With delay 0, end_time equals start_time and the first Apply snaps to the target.
        if (end_time > Time.fixedTime)
        {
            value = Mathf.Lerp(from_value, to_value, (Time.fixedTime - start_time) / interval_time);
        }
        else
        {
            value = to_value;
            apply = false;
        }

        ValueChange();
    }

    /// <summary>
    /// Fraction inside the current layer: with interval_depth 100, 250 gives 0.5. Exactly max_value
    /// on a layer boundary returns 1 so a full bar is not drawn empty, while 200 under a max of 300
    /// still gives 0.
    /// </summary>
    float ValueToPercent(float _value)
    {
        float result = _value % interval_depth;
        if (_value == max_value && result == 0)
            return 1f;
        return (result / interval_depth);
    }

    int ValutToDepth(float _value)
    {
        // Truncates to the layer index, so 250 / 100 gives 2. With range 0..300, 300 gives 3,
        // which HP clamps to 2 so a full bar stays on the top layer.
        int result = (int)(_value / interval_depth);

        if (type == ProgressType.HP)
        {
            result = Mathf.Clamp(result, 0, max_depth - 1);
        }
        else if (type == ProgressType.ENCHANT)
        {
            result = Mathf.Clamp(result, 0, max_depth);
        }

        return result;
    }

    void ValueChange()
    {
        value = Mathf.Clamp(value, min_value, max_value);

        float ui_value = ValueToPercent(value);
        float ui_value_to = ValueToPercent(to_value);

        // 라벨은 퍼센트값을 넣어줍니다
        if (uiLabel)
        {
            // Truncates to one decimal: 0.4567 becomes floor(456.7) / 10 = 45.6%.
            string text = StringMng.Format("{0:0.0}%", Mathf.Floor(ui_value * 1000f) / 10f);
            uiLabel.text = text;
        }

        uiProgressbar.value = ui_value;

        int _depth = depth;
        depth = ValutToDepth(value);
        to_depth = ValutToDepth(to_value);

        // The foreground takes its own layer's color and the background the layer below, cycling
        // through depth_color; with 3 colors, layer 4 uses colors 1 and 0, and layer 0 gets a
        // black background.
        if (_depth != depth)
        {
            if (null != depth_color && depth_color.Length > 0 )
            {
                int i = depth % depth_color.Length;
                uiProgressbar.foregroundWidget.color = depth_color[i];

                if (depth-1 >= 0)
                {
                    i = (depth-1) % depth_color.Length;
                    uiProgressbar.backgroundWidget.color = depth_color[i];
                }
                else
                {
                    uiProgressbar.backgroundWidget.color = Color.black;
                }
            }

            if (OnDepthChange != null)
            {
                OnDepthChange(depth);
            }
        }

        // drawRegion x and z are the horizontal start and end fractions. Within one layer the
        // foreground gray spans between the current and target fractions. Across layers it covers
        // the part of the current layer being lost: 0 to current when falling, current to 1 when
        // rising.
        float fMin = Mathf.Min(ui_value, ui_value_to);
        float fMax = Mathf.Max(ui_value, ui_value_to);

        if (foregroundGray)
        {
            if (depth == to_depth)
            {
                foregroundGray.drawRegion = new Vector4(fMin, 0, fMax, 1);
            }
            else
            {
                if (value > to_value)
                    foregroundGray.drawRegion = new Vector4(0, 0, ui_value, 1);
                else
                    foregroundGray.drawRegion = new Vector4(ui_value, 0, 1, 1);
            }
        }

        if (backgroundGray)
        {
            if (depth == to_depth)
            {
                backgroundGray.drawRegion = new Vector4(1, 0, 1, 1);
            }
            else
            {
                if (value > to_value)
                {
                    // When the layers are exactly one apart the gray edge is the target fraction;
                    // otherwise the current fraction is used.
                    if (Mathf.Abs(depth - to_depth) == 1)
                    {
                        backgroundGray.drawRegion = new Vector4(ui_value_to, 0, 1, 1);
                    }
                    else
                    {
                        backgroundGray.drawRegion = new Vector4(ui_value, 0, 1, 1);
                    }
                }
                else
                {
                    if (Mathf.Abs(depth - to_depth) == 1)
                    {
                        backgroundGray.drawRegion = new Vector4(0, 0, ui_value_to, 1);
                    }
                    else
                    {
                        backgroundGray.drawRegion = new Vector4(0, 0, ui_value, 1);
                    }
                }
            }
        }
    }

    void CalcDepth()
    {
        // Range 0..250 with interval_depth 100 gives ceil(2.5) = 3 layers; an empty range gives 1.
        interval_value = max_value - min_value;
        if (interval_value <= float.Epsilon)
        {
            max_depth = 1;
        }
        else
        {
            max_depth = (int)Mathf.Ceil(interval_value / interval_depth);
        }
    }

    void CalcValue()
    {
        from_value = value;
        start_time = Time.fixedTime;
        end_time = start_time + delay;
        interval_time = end_time - start_time;
    }
}

// Stand-in for NGUI: layout and scrolling (UITable, UIScrollView, UITextList).
using System;
using System.Collections.Generic;
using UnityEngine;

// Lays its active children out in rows of `columns` cells (0 = one row), each cell as big as the widest
// child of its column and the tallest of its row, plus padding on every side, growing down (or up).
public class UITable : MonoBehaviour
{
    /// <summary>
    /// UITable gathers its children (filtered by active state, then sorted and reversed as set) and
    /// places them in a grid sized from their measured widget bounds. This happens whenever
    /// Reposition runs, which is at Start, or in LateUpdate after repositionNow is set.
    /// UIScrollView scrolls by moving its transform against its panel's clip offset, and keeps its
    /// scroll bars and edge restriction in step with bounds it measures on every call. UITextList
    /// trims its paragraphs to the history size and writes them, joined by newlines, into its
    /// label.
    /// </summary>
    public delegate void OnReposition();
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    public bool sorting_reverse;
    public bool repositionEventIgnore;
    protected bool mReposition;
    protected List<Transform> mChildren = new List<Transform>();

    public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> children { get { return mChildren.Count > 0 ? mChildren : GetChildList(); } }

    public virtual List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || (c != null && c.gameObject.activeSelf)) list.Add(c);
        }
        if (sorting != Sorting.None) Sort(list);
        if (sorting_reverse) list.Reverse();
        return list;
    }

    // Stable sort: children that compare equal keep their sibling order.
    protected virtual void Sort(List<Transform> list)
    {
        Comparison<Transform> cmp;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = (a, b) => string.CompareOrdinal(a.name, b.name); break;
            case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
            case Sorting.Custom: cmp = onCustomSort; break;
            default: cmp = null; break;
        }
        if (cmp == null) return;
        var order = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; i++) order[list[i]] = i;
        list.Sort((a, b) => { int r = cmp(a, b); return r != 0 ? r : order[a].CompareTo(order[b]); });
    }

    protected virtual void Start() { Reposition(); }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
    }

    public virtual void Reposition()
    {
        mReposition = false;
        mChildren = GetChildList();
        RepositionVariableSize(mChildren);
        if (onReposition != null && !repositionEventIgnore) onReposition();
    }

    protected void RepositionVariableSize(List<Transform> list)
    {
        int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
        int rows = (list.Count + cols - 1) / cols;
        var bounds = new Bounds[list.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[Mathf.Max(1, rows)];
        for (int i = 0; i < list.Count; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
            bounds[i].min = Vector3.Scale(bounds[i].min, list[i].localScale);
            bounds[i].max = Vector3.Scale(bounds[i].max, list[i].localScale);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < list.Count; c++)
            {
                int i = r * cols + c;
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                pos.x = x + padding.x - bounds[i].min.x;
                pos.y = direction == Direction.Down ? -(y + padding.y) - bounds[i].max.y : y + padding.y - bounds[i].min.y;
                t.localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
    }
}

// Moves its content inside the clipped UIPanel on the same object: the transform moves one way and the
// panel's clipOffset the other, so the content scrolls under a fixed view.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    protected bool mPressed;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    public virtual bool shouldMoveVertically
    {
        get
        {
            UIPanel p = panel;
            if (p == null) return false;
            float view = p.finalClipRegion.w;
            if (p.clipping == UIPanel.Clipping.SoftClip) view -= p.clipSoftness.y * 2f;
            return bounds.size.y > view;
        }
    }

    // Bounds are measured on every read, so there is no cached value to drop.
    public void InvalidateBounds() { }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    // x: 0 = left edge, 1 = right edge; y: 0 = top edge, 1 = bottom edge of the content shown in the view.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        Vector2 soft = p.clipping == UIPanel.Clipping.SoftClip ? p.clipSoftness : Vector2.zero;
        float left = b.min.x + clip.z * 0.5f - soft.x, right = b.max.x - clip.z * 0.5f + soft.x;
        float bottom = b.min.y + clip.w * 0.5f - soft.y, top = b.max.y - clip.w * 0.5f + soft.y;
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = clip.x - Mathf.Lerp(left, right, x);
        if (canMoveVertically) rel.y = clip.y - Mathf.Lerp(top, bottom, y);
        MoveRelative(rel);
        if (updateScrollbars) UpdateScrollbars();
    }

    public void ResetPosition() { SetDragAmount(0f, 0f, true); }
    public void EndPosition() { SetDragAmount(1f, 1f, true); }

    // Moves the content back inside the view when it has been pulled past an edge; returns whether it moved.
    public bool RestrictWithinBounds(bool instant)
    {
        // The instant argument is never read here, so the content always jumps straight back.
        // NGUI's UIScrollView can instead spring it back over time when instant is false.
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = Offset(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (canMoveVertically) rel.y = Offset(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
        if (rel.sqrMagnitude <= 0.001f) return false;
        MoveRelative(rel);
        UpdateScrollbars();
        return true;
    }

    static float Offset(float min, float max, float viewMin, float viewMax, bool topFirst)
    {
        if (max - min <= viewMax - viewMin) return topFirst ? viewMax - max : viewMin - min;
        if (min > viewMin) return viewMin - min;
        if (max < viewMax) return viewMax - max;
        return 0f;
    }

    public void UpdateScrollbars()
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        if (horizontalScrollBar != null && b.size.x > clip.z)
            horizontalScrollBar.value = Mathf.Clamp01((clip.x - clip.z * 0.5f - b.min.x) / (b.size.x - clip.z));
        if (verticalScrollBar != null && b.size.y > clip.w)
            verticalScrollBar.value = Mathf.Clamp01((b.max.y - (clip.y + clip.w * 0.5f)) / (b.size.y - clip.w));
    }

    // Releasing a press pulls the content back inside the view.
    public void Press(bool pressed)
    {
        if (mPressed == pressed) return;
        mPressed = pressed;
        if (!pressed && restrictWithinPanel) RestrictWithinBounds(false);
    }
}

// Keeps the last paragraphHistory paragraphs and shows them, newest last, in its label.
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    protected List<string> mParagraphs = new List<string>();
    protected float mScroll;

    /// <summary>
    /// Here the value is only clamped and stored, and it never changes what the label shows,
    /// whereas NGUI's UITextList scrolls its visible lines by it.
    /// </summary>
    public float scrollValue
    {
        get { return mScroll; }
        set { mScroll = Mathf.Clamp01(value); }
    }

    protected virtual void Awake()
    {
        if (textLabel == null) textLabel = GetComponentInChildren<UILabel>();
    }

    public void Clear()
    {
        mParagraphs.Clear();
        mScroll = 0f;
        UpdateVisibleText();
    }

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        if (paragraphHistory > 0)
            while (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        UpdateVisibleText();
    }

    protected void UpdateVisibleText()
    {
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}

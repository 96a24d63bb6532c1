// Stand-in for NGUI: layout and scrolling (UITable, UIScrollView, UITextList).
using System;
using System.Collections.Generic;
using UnityEngine;

// Lays its active children out in rows of `columns` cells (0 = one row), each cell as big as the widest
// child of its column and the tallest of its row, plus padding on every side, growing down (or up).
public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public bool keepWithinPanel;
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
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
    public delegate void OnDragNotification();

    public static List<UIScrollView> list = new List<UIScrollView>();
    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;
    protected bool mPressed;
    protected bool mDragStarted;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public bool isDragging { get { return mPressed && mDragStarted; } }
    public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public virtual bool shouldMoveHorizontally
    {
        get
        {
            UIPanel p = panel;
            if (p == null) return false;
            float view = p.finalClipRegion.z;
            if (p.clipping == UIPanel.Clipping.SoftClip) view -= p.clipSoftness.x * 2f;
            return bounds.size.x > view;
        }
    }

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

    protected virtual void OnEnable() { list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    // Bounds are measured on every read, so there is no cached value to drop.
    public void InvalidateBounds() { }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
        UpdateScrollbars();
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    // x: 0 = left edge, 1 = right edge; y: 0 = top edge, 1 = bottom edge of the content shown in the view.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (p.clipping == UIPanel.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x; right += p.clipSoftness.x; bottom -= p.clipSoftness.y; top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = clip.x - ox;
        if (canMoveVertically) rel.y = clip.y - oy;
        transform.localPosition += rel;
        p.clipOffset = new Vector2(p.clipOffset.x - rel.x, p.clipOffset.y - rel.y);
        if (updateScrollbars) UpdateScrollbars();
    }

    public void ResetPosition()
    {
        InvalidateBounds();
        SetDragAmount(0f, 0f, false);
        SetDragAmount(0f, 0f, true);
    }

    public void EndPosition()
    {
        InvalidateBounds();
        SetDragAmount(1f, 1f, false);
        SetDragAmount(1f, 1f, true);
    }

    public void UpdatePosition()
    {
        SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f, false);
    }

    // Moves the content back inside the view when it has been pulled past an edge; returns whether it moved.
    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        Vector3 rel = Vector3.zero;
        if (horizontal && canMoveHorizontally) rel.x = Offset(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (vertical && canMoveVertically) rel.y = Offset(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
        if (rel.sqrMagnitude <= 0.001f) return false;
        MoveRelative(rel);
        return true;
    }

    static float Offset(float min, float max, float viewMin, float viewMax, bool topFirst)
    {
        if (max - min <= viewMax - viewMin) return topFirst ? viewMax - max : viewMin - min;
        if (min > viewMin) return viewMin - min;
        if (max < viewMax) return viewMax - max;
        return 0f;
    }

    public void UpdateScrollbars() { UpdateScrollbars(true); }

    public virtual void UpdateScrollbars(bool recalculateBounds)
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

    public void Scroll(float delta)
    {
        if (!enabled || delta == 0f) return;
        float step = delta * scrollWheelFactor * 100f;
        MoveRelative(canMoveVertically ? new Vector3(0f, -step, 0f) : new Vector3(step, 0f, 0f));
        if (restrictWithinPanel) RestrictWithinBounds(true);
    }

    // A press starts a drag; a release ends it, pulls the content back inside the view and reports it.
    public void Press(bool pressed)
    {
        if (mPressed == pressed) return;
        mPressed = pressed;
        if (pressed)
        {
            mDragStarted = false;
            return;
        }
        if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
        if (mDragStarted && onDragFinished != null) onDragFinished();
        mDragStarted = false;
        if (onStoppedMoving != null) onStoppedMoving();
    }

    public void Drag(Vector2 delta)
    {
        if (!mPressed || !enabled) return;
        if (!mDragStarted) { mDragStarted = true; if (onDragStarted != null) onDragStarted(); }
        Vector3 rel = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        if (movement == Movement.Custom) rel = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f);
        MoveRelative(rel);
    }
}

// Keeps the last paragraphHistory paragraphs and shows them, newest last, in its label.
public class UITextList : MonoBehaviour
{
    public enum Style { Text, Chat }

    public UILabel textLabel;
    public UIProgressBar scrollBar;
    public Style style = Style.Text;
    public int paragraphHistory = 100;
    protected List<string> mParagraphs = new List<string>();
    protected float mScroll;

    public bool isValid { get { return textLabel != null; } }
    public int paragraphCount { get { return mParagraphs.Count; } }

    public float scrollValue
    {
        get { return mScroll; }
        set
        {
            mScroll = Mathf.Clamp01(value);
            if (scrollBar != null) scrollBar.value = mScroll;
        }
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

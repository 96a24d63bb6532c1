// Stand-in for NGUI: the widget base classes (UIRect, UIWidget) and the panel/root/anchor containers.
using UnityEngine;

/// <summary>
/// UIRect subclasses mark themselves changed through isChanged from their property setters.
/// UIWidget derives its corners and box collider from its size and pivot. UIPanel reports its
/// visible region from its clip settings and clipOffset. UIRoot picks the working UI height from
/// the screen size and its scaling settings.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
    public bool isChanged { get; protected set; }

    public virtual void Invalidate(bool includeChildren)
    {
        isChanged = true;
        if (includeChildren)
            foreach (UIRect r in GetComponentsInChildren<UIRect>(true))
                r.isChanged = true;
    }

    public void UpdateChildren() { Invalidate(true); }
    public virtual void ParentHasChanged() { isChanged = true; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    public bool autoResizeBoxCollider;
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    public Color color { get { return mColor; } set { mColor = value; isChanged = true; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; isChanged = true; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; isChanged = true; } }
    public int depth { get { return mDepth; } set { mDepth = value; isChanged = true; } }
    public virtual int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
    public virtual int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
    public bool hasBoxCollider { get { return GetComponent<BoxCollider>() != null; } }

    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    // Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    public virtual void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(w, 0);
        mHeight = Mathf.Max(h, 0);
        isChanged = true;
        if (autoResizeBoxCollider) ResizeCollider();
    }

    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3[] c = localCorners;
        box.center = (c[0] + c[2]) * 0.5f;
        box.size = new Vector3(mWidth, mHeight, box.size.z);
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }
}

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    [SerializeField] float mAlpha = 1f;
    public int depth;
    public Clipping clipping = Clipping.None;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    public Vector2 clipSoftness = new Vector2(4f, 4f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); isChanged = true; } }

    // Centre and size of the visible region in the panel's space; unclipped panels see the whole screen.
    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    public float width { get { return finalClipRegion.z; } }
    public float height { get { return finalClipRegion.w; } }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth;
    public bool fitHeight = true;

    public int activeHeight
    {
        get
        {
            int sw = Mathf.Max(2, Screen.width), sh = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(sh, minimumHeight, maximumHeight);
            if (fitWidth && !fitHeight) return Mathf.RoundToInt(manualWidth * (float)sh / sw);
            if (fitWidth && (float)sw / sh < (float)manualWidth / manualHeight) return Mathf.RoundToInt(manualWidth * (float)sh / sw);
            return manualHeight;
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

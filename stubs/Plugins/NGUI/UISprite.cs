// Stand-in for NGUI: sprite widgets (UIBasicSprite, UISprite, UITexture), atlases and UISpriteAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UISprite takes its material, texture and sprite data from its atlas, looking the sprite up by
/// name. UITexture uses its own texture, or else its material's. Either can size itself from that
/// data in MakePixelPerfect after the base class rounds its position. UISpriteAnimation collects
/// the atlas names that match its prefix, in ordinal order, and writes one per frame into a
/// UISprite on its own object.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] protected float mFillAmount = 1f;
    public Type type = Type.Simple;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); isChanged = true; } }
    public virtual Texture mainTexture { get; set; }
    public virtual Material material { get; set; }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Material spriteMaterial;
    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return spriteList.Find(s => s.name == name);
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; isChanged = true; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; isChanged = true; } }
    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } set { } }

    public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (type == Type.Simple || type == Type.Filled))
            SetDimensions(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
        set { mTexture = value; isChanged = true; }
    }

    public override Material material { get { return mMat; } set { mMat = value; isChanged = true; } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex != null) SetDimensions(tex.width, tex.height);
    }
}

// Steps a UISprite on the same object through the atlas sprites whose names start with namePrefix.
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;
    public bool rewind;
    protected UISprite mSprite;
    protected List<string> mSpriteNames = new List<string>();
    protected int mIndex;
    protected float mDelta;
    protected bool mActive = true;

    public int frames { get { return mSpriteNames.Count; } }

    protected virtual void Start() { RebuildSpriteList(); }

    protected virtual void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            int next = mIndex + (rewind ? -1 : 1);
            if (next < 0 || next >= mSpriteNames.Count)
            {
                if (!loop) { mActive = false; break; }
                next = rewind ? mSpriteNames.Count - 1 : 0;
            }
            mIndex = next;
            ShowFrame();
        }
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UISpriteData sd in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(namePrefix) || sd.name.StartsWith(namePrefix, StringComparison.Ordinal))
                mSpriteNames.Add(sd.name);
        mSpriteNames.Sort(StringComparer.Ordinal);
        mIndex = Mathf.Clamp(mIndex, 0, Mathf.Max(0, mSpriteNames.Count - 1));
    }

    void ShowFrame()
    {
        if (mSprite != null && mIndex >= 0 && mIndex < mSpriteNames.Count) mSprite.spriteName = mSpriteNames[mIndex];
    }

    public void Stop(int frame)
    {
        mActive = false;
        mDelta = 0f;
        mIndex = Mathf.Clamp(frame, 0, Mathf.Max(0, mSpriteNames.Count - 1));
        ShowFrame();
    }

    // Plays again from the first frame (the last one when rewinding).
    public void Reset()
    {
        mActive = true;
        mDelta = 0f;
        mIndex = rewind ? Mathf.Max(0, mSpriteNames.Count - 1) : 0;
        ShowFrame();
    }
}

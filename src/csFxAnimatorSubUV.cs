/*
 * Plays a flipbook across a TileX × TileY grid by moving the main texture's offset and scale.
 * RESET picks the start frame, either fixed or random. UPDATEANIMATION maps the elapsed time to a
 * frame index, shifted by that start frame. Calls made before INIT do nothing.
 */
using UnityEngine;

public class csFxAnimatorSubUV : csFxAnimator<csFxSettingSubUV>
{
    private csFxSettingSubUV _InitialSetting;
    private float _fTimeElapsed;
    private int _iStartFrame;
    private bool bInitialized;

    /// <summary>
    /// Tile counts below 1 count as 1, so FrameCount is at least 1 and the modulo never divides by
    /// zero.
    /// </summary>
    private int FrameCount { get { return Mathf.Max(1, _InitialSetting.TileX) * Mathf.Max(1, _InitialSetting.TileY); } }

    override public void INIT(csFxSettingSubUV InitialSetting)
    {
        _InitialSetting = InitialSetting;
        bInitialized = true;
        RESET();
    }

    public void INITIALSETTING_UPDATE(csFxSettingSubUV InitialSetting)
    {
        _InitialSetting = InitialSetting;
    }

    override public void RESET()
    {
        if (!bInitialized) return;
        _fTimeElapsed = 0f;
        _iStartFrame = _InitialSetting.RandomStartFrame ? Random.Range(0, FrameCount) : _InitialSetting.StartFrame;
        APPLY(_iStartFrame);
    }

    override public void UPDATEANIMATION(float DeltaTime)
    {
        if (!bInitialized) return;
        _fTimeElapsed += DeltaTime;
        float duration = _InitialSetting.Duration;
        // With no positive duration the flipbook stays on the frame RESET applied.
        if (duration <= 0f) return;
        int loops = Mathf.Max(1, _InitialSetting.LoopCount);
        int frame;
        // Past the duration the last frame holds, still shifted by the start frame.
        if (_fTimeElapsed >= duration) frame = FrameCount - 1;
        else frame = (int)(_fTimeElapsed / duration * loops * FrameCount) % FrameCount;
        APPLY((frame + _iStartFrame) % FrameCount);
    }

    private void APPLY(int frame)
    {
        if (_InitialSetting.renderer == null) return;
        int tile_x = Mathf.Max(1, _InitialSetting.TileX);
        int tile_y = Mathf.Max(1, _InitialSetting.TileY);
        Material material = _InitialSetting.renderer.material;
        material.mainTextureScale = new Vector2(1f / tile_x, 1f / tile_y);
        // Rows count down from the top of the texture. With tile_x 4 and tile_y 2, frame 5 gives
        // an offset of (0.25, 0).
        material.mainTextureOffset = new Vector2((float)(frame % tile_x) / tile_x, 1f - (float)(frame / tile_x + 1) / tile_y);
    }
}

/*
 * Serializable flipbook settings: timing, a tile grid (1×1 by default), the start frame and the
 * target renderer.
 */
using UnityEngine;

[System.Serializable]
public class csFxSettingSubUV
{
    public float Duration;
    public int LoopCount;
    public int TileX = 1;
    public int TileY = 1;
    public int StartFrame;
    public bool RandomStartFrame;
    public Renderer renderer;
}

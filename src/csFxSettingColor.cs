/*
 * Serializable color-animation settings: timing, color and alpha-test gradients, and the target
 * renderer.
 */
using UnityEngine;

[System.Serializable]
public class csFxSettingColor
{
    public float Duration;
    public int LoopCount;
    public Gradient colorGradient = new Gradient();
    public Gradient alphaTestGradient = new Gradient();
    public Renderer renderer;
}

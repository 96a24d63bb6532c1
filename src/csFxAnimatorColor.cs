/*
 * Animates a renderer's material color, and optionally its alpha-test cutoff, by sampling
 * gradients at a normalized time. INIT stores the setting and shows the gradients' start.
 * UPDATEANIMATION advances the clock and maps it to a time from 0 to 1. Every call before INIT
 * does nothing.
 */
using UnityEngine;

public class csFxAnimatorColor : csFxAnimator<csFxSettingColor>
{
    private csFxSettingColor _InitialSetting;
    private float _fTimeElapsed;
    private bool bInitialized;

    override public void INIT(csFxSettingColor InitialSetting)
    {
        _InitialSetting = InitialSetting;
        _fTimeElapsed = 0f;
        bInitialized = true;
        APPLY(0f);
    }

    public void INITIALSETTING_UPDATE(csFxSettingColor InitialSetting)
    {
        _InitialSetting = InitialSetting;
    }

    override public void RESET()
    {
        if (!bInitialized) return;
        _fTimeElapsed = 0f;
        APPLY(0f);
    }

    override public void UPDATEANIMATION(float DeltaTime)
    {
        if (!bInitialized) return;
        _fTimeElapsed += DeltaTime;
        float duration = _InitialSetting.Duration;
        if (duration <= 0f)
        {
            APPLY(0f);
            return;
        }
        // LoopCount splits the duration into equal cycles. For Duration 2 and LoopCount 4 the
        // cycle is 0.5, so an elapsed time of 1.3 gives t = 0.6; a LoopCount of 0 plays one cycle
        // over the whole duration.
        float cycle = _InitialSetting.LoopCount > 0 ? duration / _InitialSetting.LoopCount : duration;
        // Once the full duration has passed, t stays at 1, so the last gradient value holds.
        float t = _fTimeElapsed >= duration ? 1f : (_fTimeElapsed % cycle) / cycle;
        APPLY(t);
    }

    public void HIDE()
    {
        Material material = GetMaterial();
        if (material == null) return;
        Color color = material.GetColor(csFxUTIL.GetColorPropertyName(material));
        color.a = 0f;
        material.SetColor(csFxUTIL.GetColorPropertyName(material), color);
    }

    private Material GetMaterial()
    {
        return _InitialSetting == null || _InitialSetting.renderer == null ? null : _InitialSetting.renderer.material;
    }

    private void APPLY(float t)
    {
        Material material = GetMaterial();
        if (material == null) return;
        if (_InitialSetting.colorGradient != null)
            material.SetColor(csFxUTIL.GetColorPropertyName(material), _InitialSetting.colorGradient.Evaluate(t));
        // The cutoff is the inverse of the gradient's alpha: an alpha of 0.25 gives a cutoff of
        // 0.75.
        if (_InitialSetting.alphaTestGradient != null && csFxUTIL.IsAlphaTestShader(material))
            material.SetFloat(SingletonBase<HashIDMng>.Inst._Cutoff, 1f - _InitialSetting.alphaTestGradient.Evaluate(t).a);
    }
}

/*
 * Renders the character camera, and the UI camera when set, into a pooled RenderTexture and hands
 * that texture to a UITexture after each render. Start creates the texture, sets up bloom on the
 * character camera and subscribes to graphics-quality changes. OnEnable recreates the texture only
 * after Start has run, and OnDisable and OnDestroy return it to the RenderTextureMng pool. The
 * static bloom settings are shared by all instances and copied into whichever bloom component is
 * enabled. A quality change re-applies bloom and rebuilds the texture only when its size or
 * anti-aliasing no longer match.
 */
using UnityEngine;
using Newtonsoft.Json;
using Kino;

// Render model to RenderTexture at run time
public class UICharacterRenderTexture : MonoBehaviour
{
    public Camera character_camera;
    [JsonIgnore]
    public Camera ui_camera;
    [JsonIgnore]
    public RenderTexture render_texture;

    public UITexture uiTexture;
    public Bloom bloom;
    public FastBloom fast_bloom;
    public static ColorGradingSimple cgs;
    public static ColorGradingSimpleByMakeLUT2D cgsbm;

    /// <summary>
    /// These static values are shared by every instance; SetFastBloom copies them into both bloom
    /// components, so a change takes effect only at the next SetFastBloom call.
    /// </summary>
    public static float threshhold = 0.9f;
    public static float intensity = 0.5f;
    public static float blurSize = 4.0f;
    public static int blurIterations = 2;

    /// <summary>
    /// Picks which bloom component runs while bloom is on: true enables FastBloom, false enables
    /// Bloom.
    /// </summary>
    public static bool enable_fast_bloom = false;

    /// <summary>
    /// Set at the end of Start, because Unity calls OnEnable before Start on first activation, and
    /// Start already creates the texture.
    /// </summary>
    bool is_started = false;

    void Start()
    {
        Vector2 size = GetRenderTextureSize();
        CreateRenderTexture((int)size.x,(int)size.y);
        CreateFastBloom(SingletonBase<OptionMng>.Inst.Graphics_quality);
        SingletonBase<OptionMng>.Inst.On_Graphics_Quality_Change += On_Graphics_Quality_Change;
        is_started = true;
    }

    void OnEnable()
    {
        if(is_started)
        {
            Vector2 size = GetRenderTextureSize();
            CreateRenderTexture((int)size.x,(int)size.y);
        }
    }

    void OnDisable()
    {
        ReleaseRenderTexture();
    }

    /// <summary>
    /// Picks a colour-grading LUT by substring match on the lower-cased device model. The component
    /// stays disabled unless both the shader and a LUT loaded, so an unmatched device gets no
    /// grading.
    /// </summary>
    void SetLUT2DbyVander()
    {
        if(character_camera == null)
        {
            return;
        }
        
        cgs =character_camera.gameObject.GetComponent<ColorGradingSimple>();
        if (cgs == null)
        {
            cgs =character_camera.gameObject.AddComponent<ColorGradingSimple>();
        }

        if (cgs)
        {
            cgs.shader = SingletonBase<ResourceManager>.Inst.LoadShader("Hidden/ColorGradingSimple");

            if (cgs.shader != null)
            {
                string device = SystemInfo.deviceModel.ToLower();
                if (device.IndexOf("lg") > -1)
                {
                    cgs.LUT2D = SingletonBase<ResourceManager>.Inst.Load<Texture>("PostEffectRes/Lg_CC.png", false);
                }
                else if (device.IndexOf("samsung") > -1)
                {
                	cgs.LUT2D = SingletonBase<ResourceManager>.Inst.Load<Texture>("PostEffectRes/Samsung_CC.png", false);
                }
                else if (device.IndexOf("ip") > -1)
                {

                	cgs.LUT2D = SingletonBase<ResourceManager>.Inst.Load<Texture>("PostEffectRes/Iphone_CC.png", false);
		
                }
            }
        
            if (cgs.shader == null || cgs.LUT2D == null)
            {
                cgs.enabled = false;
            }
            else
            {
                cgs.enabled = true;
            }
        }
        
        
        cgsbm = character_camera.gameObject.GetComponent<ColorGradingSimpleByMakeLUT2D>();
        if (cgsbm == null)
        {
            cgsbm = character_camera.gameObject.AddComponent<ColorGradingSimpleByMakeLUT2D>();
        }
        
    }
    
    /// <summary>
    /// Scales the UI screen size by the Screen_Weight option and truncates each axis; for example,
    /// a 1920x1080 screen with weight 0.5 gives 960x540.
    /// </summary>
    Vector2 GetRenderTextureSize()
    {
        Vector2 size = Vector2.zero;
        float weight = SingletonBase<OptionMng>.Inst.Screen_Weight;
        size.x = (int)(SingletonBase<UIMng>.Inst.ScreenSize.x * weight);
        size.y = (int)(SingletonBase<UIMng>.Inst.ScreenSize.y * weight);

        return size;
    }

    /// <summary>
    /// On_Graphics_Quality_Change compares this with the texture's antiAliasing, so a texture whose
    /// antiAliasing is not 1 is rebuilt.
    /// </summary>
    int GetAntiAliasing()
    {
        return 1;
    }

    void CreateRenderTexture(int size_x, int size_y)
    {
        // Returning any existing texture first means repeated calls hold at most one pooled
        // texture.
        ReleaseRenderTexture();

        render_texture = SingletonBase<RenderTextureMng>.Inst.CreateRenderTexture(size_x, size_y, 16, RenderTextureFormat.ARGB32);
        if(render_texture == null)
        {
            // Falls back to 512x512 when the requested size fails; if that also fails, the cameras
            // keep their previous targets.
            render_texture = SingletonBase<RenderTextureMng>.Inst.CreateRenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
            if(render_texture == null)
            {
                return;
            }
        }

        render_texture.useMipMap = false;
        render_texture.name = "UICharacterRenderTexture";
        // Quality levels above 1 use bilinear filtering; lower levels use point filtering.
        render_texture.filterMode = (SingletonBase<OptionMng>.Inst.Graphics_quality > 1) ?FilterMode.Bilinear:FilterMode.Point;

        // Clears colour and depth to transparent, so earlier pool contents don't show before the
        // first render.
        Graphics.SetRenderTarget(render_texture);
        GL.Clear(true, true, Color.clear);
        Graphics.SetRenderTarget(null);

        if(character_camera)
        {
            character_camera.targetTexture = render_texture;
            character_camera.enabled = true;
        }

        if(ui_camera)
        {
            ui_camera.targetTexture = render_texture;
            ui_camera.enabled = true;
        }
    }

    void ReleaseRenderTexture()
    {
        // When the manager is gone, nothing is returned and the field keeps its reference.
        if(SingletonBase<RenderTextureMng>.Get &&  render_texture != null)
        {
            SingletonBase<RenderTextureMng>.Get.Collection(render_texture);
            render_texture = null;
        }
    }

    void CreateFastBloom(int graphics_quality)
    {
        if(character_camera == null)
        {
            return;
        }

        // Bloom is on only when the Fast_Bloom option is positive, and the same flag switches HDR
        // on the character camera.
        bool enable = SingletonBase<OptionMng>.Inst.Fast_Bloom > 0;

        bloom = character_camera.gameObject.GetComponent<Bloom>();
        if(bloom == null)
        {
            bloom = character_camera.gameObject.AddComponent<Bloom>();
        }

        fast_bloom = character_camera.gameObject.GetComponent<FastBloom>();
        if(fast_bloom == null)
        {
            fast_bloom = character_camera.gameObject.AddComponent<FastBloom>();
            // The shader is assigned only when the component is newly added, so an existing
            // FastBloom keeps whatever shader it has.
            fast_bloom.fastBloomShader = SingletonBase<ResourceManager>.Inst.LoadShader("Hidden/FastBloom");
        }

        SetFastBloom(enable);
        character_camera.hdr = enable;
    }

    void SetFastBloom(bool enable)
    {
        if (fast_bloom != null)
        {
            fast_bloom.threshhold = threshhold;
            fast_bloom.intensity = intensity;
            fast_bloom.blurSize = blurSize;
            fast_bloom.blurIterations = blurIterations;
            // Through enable_fast_bloom, the two enabled flags can't both be true, so at most one
            // bloom effect runs.
            fast_bloom.enabled = enable && enable_fast_bloom;
        }

        if(bloom != null)
        {
            bloom.threshold     = threshhold;
            bloom.intensity     = intensity;
            bloom.radius        = blurSize;
            bloom.highQuality   = false;
            bloom.antiFlicker   = true;
            bloom.enabled       = enable && !enable_fast_bloom;
        }
    }

    void OnDestroy()
    {
        ReleaseRenderTexture();

        if(SingletonBase<OptionMng>.Get)
        {
            SingletonBase<OptionMng>.Get.On_Graphics_Quality_Change -= On_Graphics_Quality_Change;
        }
    }

    /// <summary>
    /// Reassigns the texture after every render, because CreateRenderTexture may have replaced it
    /// since the last frame.
    /// </summary>
    void OnPostRender()
    {
        if(render_texture == null || character_camera == null)
        {
            return;
        }

        if(uiTexture)
        {
            if(uiTexture.material != null)
            {
                uiTexture.material.mainTexture = render_texture;
            }
            uiTexture.mainTexture   = render_texture;
        }
    }

    void On_Graphics_Quality_Change(int graphics_quality)
    {
        // A null texture means the component was disabled or creation failed, so the change is
        // ignored; OnEnable builds a new texture from the current settings.
        if (render_texture == null)
        {
            return;
        }

        CreateFastBloom(graphics_quality);

        Vector2 size = GetRenderTextureSize();
        // Rebuilding only on a mismatch avoids releasing and re-clearing a texture that already
        // fits.
        if ((int)size.x != render_texture.width || (int)size.y != render_texture.height || 
            render_texture.antiAliasing != GetAntiAliasing())
        {
            CreateRenderTexture((int)size.x, (int)size.y);
        }

        return;
    }
}

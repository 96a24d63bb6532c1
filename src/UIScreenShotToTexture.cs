/*
 * Captures one frame from a chosen camera into a texture and can save it as a PNG. Setting apply
 * triggers Apply on the next LateUpdate, also in the editor because of ExecuteInEditMode, and
 * Apply clears the flag when done. Apply sets player and enemy visibility for the shot, then
 * renders the camera with layer_mask into render_texture. It copies the pixels into a readable
 * Texture2D and finishes with a white flash and an optional sound.
 */
using UnityEngine;
using System.IO;

[ExecuteInEditMode]
public class UIScreenShotToTexture : UIBase 
{
    public enum CAMERA_TYPE
    { 
        MAIN,
        UI,
    }

    Texture2D texture;
    public LayerMask layer_mask;
    public CAMERA_TYPE camera_type;
    public RenderTexture render_texture;
    public UIPlaySound play_sound;
    public bool players_active;
    public bool enemys_active;
	public bool save_texture;
    public bool apply;
    
    
    /// <summary>
    /// MAIN picks the first active, enabled camera that has no UICamera component, or null if none
    /// qualifies; UI uses the UI manager's main camera.
    /// </summary>
    public Camera target_camera
    {
        get
        {
            Camera cam = null;

            switch (camera_type)
            {
                case CAMERA_TYPE.MAIN:
                    for (int i = 0; i < Camera.allCameras.Length; i++)
                    {
                        if (Camera.allCameras[i].isActiveAndEnabled && Camera.allCameras[i].GetComponent<UICamera>() == null)
                        {
                            cam = Camera.allCameras[i];
                            break;
                        }
                    }
                    break;

                case CAMERA_TYPE.UI:
                    cam = SingletonBase<UIMng>.Inst.mainCamera.camera;
                    break;
            }
            return cam;
        }
    }
    
    void Awake()
    {
        m_UIID = UIMng.UIID.SCREEN_SHOOT;
    }

    void LateUpdate()
    {
        if (apply)
        {
            Apply();
        }
    }

    void Apply()
    {
        // Both textures are created lazily at screen size when first needed and reused afterwards;
        // the render texture has a 16-bit depth buffer.
        if (render_texture == null)
        {
            render_texture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        }

        if (texture == null)
        {
            texture = new Texture2D(render_texture.width, render_texture.height, TextureFormat.ARGB32, true);
        }

        if (SingletonBase<PlayerRegister>.Get)
        {
            SingletonBase<PlayerRegister>.Get.SetActive(players_active);
        }

        if (SingletonBase<EnemyMng>.Get)
        {
            SingletonBase<EnemyMng>.Get.SetActiveAll(enemys_active);
        }

        Camera cam = target_camera;
        if (cam != null && cam.isActiveAndEnabled)
        {
            // The camera's culling mask and target texture are saved and restored around the
            // render, so only this one render uses layer_mask and the offscreen target.
            int culling_mask = cam.cullingMask;
            RenderTexture rt = cam.targetTexture;

            cam.cullingMask = layer_mask.value;
            cam.targetTexture = render_texture;
            cam.Render();
            cam.targetTexture = rt;

            cam.cullingMask = culling_mask;
        }

        // Afterwards players and enemies are set active regardless of the state they had before
        // the capture.
        if (SingletonBase<PlayerRegister>.Get)
        {
            SingletonBase<PlayerRegister>.Get.SetActive(true);
        }

        if (SingletonBase<EnemyMng>.Get)
        {
            SingletonBase<EnemyMng>.Get.SetActiveAll(true);
        }



        // ReadPixels reads from the active render texture, so render_texture is made active first
        // and reset to null after the copy.
        RenderTexture.active = render_texture;
        texture.ReadPixels(new Rect(0, 0, render_texture.width, render_texture.height), 0, 0);
        texture.Apply();

		if(save_texture)
		{
            // File names use local time to the second, and the file goes to persistent data
            // storage.
            string filename = System.DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".png";
            string filePath = Application.persistentDataPath + "/" + filename;
            
            byte[] bytes = texture.EncodeToPNG();

            Util.FileWriteAllBytes(filePath, bytes, "ScreenShotSaveFail");
            Debug.Log("ScreenShot File : " + filePath);

           // On Android the PNG is also written to a folder under shared storage, created if
           // missing, and a media scanner broadcast is sent so gallery apps list it.
           if (Application.platform == RuntimePlatform.Android)
           {
            string phoneScreenShotDir = "/storage/emulated/0/DCIM/CrazyDragon";
            string phoneImagePath = phoneScreenShotDir + "/" + filename;

            if (!System.IO.Directory.Exists(phoneScreenShotDir))
            {
                System.IO.Directory.CreateDirectory(phoneScreenShotDir);
            }
            
            Util.FileWriteAllBytes(phoneImagePath, bytes, "ScreenShotSaveFail");

           AndroidJavaClass androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
           AndroidJavaObject activity = androidClass.GetStatic<AndroidJavaObject>("currentActivity");
           AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		   AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.MEDIA_SCANNER_SCAN_FILE", uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + phoneImagePath));
		   activity.Call("sendBroadcast", intent);
           }

		}

		// Flashes from opaque white to transparent over 0.3 seconds with no delay.
		SingletonBase<UIFadeInOut>.Inst.color_from = Color.white;
		SingletonBase<UIFadeInOut>.Inst.color_to = new Color(1,1,1,0);
		SingletonBase<UIFadeInOut>.Inst.m_fadeTime = 0.3f;
		SingletonBase<UIFadeInOut>.Inst.m_delayTime = 0;
		SingletonBase<UIFadeInOut>.Inst.Effect();

        RenderTexture.active = null;

        // The sound only plays in play mode, not during edit-mode captures.
        if ( Application.isPlaying && play_sound)
        {
            play_sound.Play();
        }

        apply = false;
    }
}

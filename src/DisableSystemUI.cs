/*
 * Shows or hides Android's navigation and status bars on this singleton. SetNavUI schedules
 * EnableNavUI or DisableNavUI half a second later. Each of these fetches the current activity's
 * decor view through JNI, stores it in the static fields, and posts Enable or Disable to the
 * Android UI thread, where setSystemUiVisibility is applied. Pausing or losing focus shows the
 * bars, and regaining focus hides them.
 */
using UnityEngine;

	public class DisableSystemUI : SingletonBase<DisableSystemUI> {
	 
	    /// <summary>
	    /// These values match Android's View.SYSTEM_UI_FLAG constants and are combined as a bit
	    /// mask.
	    /// </summary>
	    private const int SYSTEM_UI_FLAG_VISIBLE = 0;
	    private const int SYSTEM_UI_FLAG_LOW_PROFILE = 1;
	    private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
	    private const int SYSTEM_UI_FLAG_FULLSCREEN= 4;
	    private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;
	    private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
	    private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;
	    private const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;
	    private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY  = 4096;
	    
	    private static AndroidJavaObject activityInstance;
	    private static AndroidJavaObject windowInstance;
	    private static AndroidJavaObject viewInstance;
	
	    public delegate void RunPtr();
	 
	    private void Enable()
	    {
	        if (viewInstance != null)
	        {  viewInstance.Call("setSystemUiVisibility", SYSTEM_UI_FLAG_VISIBLE);}
	    }
	 
	    private void Disable()
	    {
	        // The combined mask is 256 | 512 | 1024 | 2 | 4 | 4096 = 5894, a sticky immersive
	        // full-screen layout.
	        if (viewInstance != null)
	        {viewInstance.Call("setSystemUiVisibility", SYSTEM_UI_FLAG_LAYOUT_STABLE | SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN | SYSTEM_UI_FLAG_HIDE_NAVIGATION | SYSTEM_UI_FLAG_FULLSCREEN | SYSTEM_UI_FLAG_IMMERSIVE_STICKY);}
	    }
	
		void Awake()
		{
			// Awake shows the bars at once, without the delay that SetNavUI adds.
			EnableNavUI();
		}
	
	    public void SetNavUI(bool enable)
	    {
	        // Both pending calls are cancelled first, so only the last request made within the 0.5
	        // second window runs.
	        CancelInvoke("EnableNavUI");
	        CancelInvoke("DisableNavUI");
	 
	        if (enable)
	            Invoke("EnableNavUI", 0.5F);
	        else
	            Invoke("DisableNavUI", 0.5F);
	    }
	 
	    private void EnableNavUI()
	    {
	        // On other platforms nothing happens and viewInstance stays null, so Enable and
	        // Disable do nothing.
	        if (Application.platform != RuntimePlatform.Android)
	            return;
	 
	        using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            activityInstance = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
	            windowInstance = activityInstance.Call<AndroidJavaObject>("getWindow");
	            viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");
	            
	            AndroidJavaRunnable javaRunnable = new AndroidJavaRunnable(Enable);
	            // The change is posted with runOnUiThread because Android views may only be
	            // changed from their UI thread.
	            activityInstance.Call("runOnUiThread", javaRunnable);
	        }
	    }
	 
	    private void DisableNavUI()
	    {
	        if (Application.platform != RuntimePlatform.Android)
	            return;
	        
	        using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            activityInstance = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
	            windowInstance = activityInstance.Call<AndroidJavaObject>("getWindow");
	            viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");
	            
	            AndroidJavaRunnable javaRunnable = new AndroidJavaRunnable(Disable);
	            activityInstance.Call("runOnUiThread", javaRunnable);
	        }
	    }
	 
	    private void OnApplicationPause(bool pauseStatus)
	    {
	        // Pausing (true) asks to show the bars, and resuming asks to hide them.
	        SetNavUI(pauseStatus);
	    }
	 
	    private void OnApplicationFocus(bool focusStatus)
	    {
	        // The value is inverted: losing focus shows the bars, and gaining focus hides them.
	        SetNavUI(!focusStatus);
	    }
	}

/*
 * Plays a video into a UI texture through a media player and turns off every character
 * render-texture camera while the panel is shown. Load starts playback. When the video ends or
 * fails, OnEnd unloads it, fires the one-shot On_Stop callback and hides the panel. Hiding the
 * panel stops playback and restores the cameras in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( AudioSource ) )]
public class UIMovie : UIBase
{	
	public MediaPlayerCtrl media ;
	public UITexture ui_texture;

	public delegate void OnStopHandler();
	public OnStopHandler On_Stop;

	bool is_click_close ;
	List<Camera> list_camera_disabled = new List<Camera>();
	void Awake()
	{
		m_UIID = UIMng.UIID.MOVIE ;

		// When no target is set in the inspector, the UI texture's object becomes the render
		// target.
		if( media && media.m_TargetMaterial == null && ui_texture )
		{
			media.m_TargetMaterial = ui_texture.gameObject;
		}

		if(media)
		{
			media.m_bAutoPlay = true;
			media.OnEnd += OnEnd;
			media.OnVideoError += OnVideoError;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy() ;

		if(media)
		{
			media.OnEnd -= OnEnd;
			media.OnVideoError -= OnVideoError;
		}
	}

	void Update()
	{
	}

	protected override void OnEnable()
	{
		if(ui_texture)
		{
			ui_texture.mainTexture = null ;
		}

		// The cameras are remembered so that OnDisable re-enables exactly the ones turned off
		// here.
		UICharacterRenderTexture[] cameras = FindObjectsOfType<UICharacterRenderTexture>();
		for( int i = 0 ; i < cameras.Length ; i++)
		{
			list_camera_disabled.Add( cameras[i].character_camera );
		}

		for( int i = 0 ; i < list_camera_disabled.Count ; i++)
		{
			list_camera_disabled[i].enabled = false ;
		}
		
	}

	protected override void OnDisable()
	{
		base.OnDisable() ;

		this.Stop();		

		for( int i = 0 ; i < list_camera_disabled.Count ; i++)
		{
			list_camera_disabled[i].enabled = true ;
		}

		list_camera_disabled.Clear();
	}

	public void OnClick()
	{
		if( is_click_close )
		{			
			this.OnClickClose();
		}
	}

	[ContextMenu("LoadTest")]
	private void LoadTest()
	{
		gameObject.SetActive( true );
		Load( "Movie/rewardbox.mp4" );
	}


	public void Load( string path , bool click_close = false )
	{ 
		if( media )
		{
			// 경로 바꾸기
			string file_path = SingletonBase<ResourceManager>.Inst.GetAssetPath( path );
			// A resolved asset path is loaded as a local file URL; otherwise the raw path is
			// passed through unchanged.
			string load_path = !string.IsNullOrEmpty(file_path)? "file://" + file_path: path ;
			
			if( StringMng.IsEmpty( load_path ) )
			{
				load_path = path ;
			}
			
			media.Load( load_path );



			media.Play();
		}

		// Because this is set on each load, a click closes the movie only for loads that asked for
		// it.
		this.is_click_close = click_close;

	}

	void Play()
	{
		if( media )
		{
			media.Play();
		}
	}
	void Stop()
	{
		if( media )
		{
			media.Stop();
		}
	}



	/// <summary>
	/// Errors take the same exit as a normal end, so callers still receive On_Stop.
	/// </summary>
	void OnVideoError( MediaPlayerCtrl.MEDIAPLAYER_ERROR iCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR iCodeExtra )
	{
		OnEnd();
	}

	void OnEnd()
	{
		if( media )
		{
			media.UnLoad();
		}

		if( On_Stop != null )
		{
			On_Stop() ;
		}

		// The callback is cleared after it is invoked, so a handler runs at most once per load.
		On_Stop = null;

		if(gameObject.activeSelf)
		{
			gameObject.SetActive( false );
		}		
	}
}

/*
 * Shows a player's face as a downloaded profile texture when one is available, and otherwise as a
 * creature icon. Set picks the URLs from the social profile for the local player or from the
 * friend list for others. SetFace resets the view to the icon and starts a download. The download
 * callback swaps in the texture only if the URL is still current.
 */
using UnityEngine;


[ExecuteInEditMode]
public class UIUserFace : MonoBehaviour
{
	public UIIcon		icon_face;
	public UITexture	texture_face;

	public bool			pixelSnap = false;
	public bool			texture_display = true;
	
	private string		texture_url;
	private string		texture_big_url;
	private uint		creature_id;
	
	void Awake()
	{
		if ( icon_face == null )
			icon_face = GetComponentInChildren<UIIcon>();
		
		if ( texture_face == null )
			texture_face = GetComponentInChildren<UITexture>();
	}
	
	/// <summary>
	/// An empty URL is passed on when no profile or friend texture is found, so only the creature
	/// icon is shown.
	/// </summary>
	public void Set(uint _player_id, uint _creature_id)
	{
		string url = string.Empty;
		string url_big = string.Empty;
		
		if ( SingletonBase<GameDataMng>.Inst.my_player_id == _player_id )
		{
			MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial();
			if ( social != null && !string.IsNullOrEmpty( social.Profile ) )
			{
				url = social.Profile;
				url_big = social.Profile_Big;
			}
		}
		else
		{
			JsonStruct.SimpleFriendInfo info = SingletonBase<GameDataMng>.Inst.mFriendInfoMng.GetFriend( FriendInfoMng.FriendType.FT_GAME, _player_id );
			if ( info != null && !StringMng.IsEmpty( info.GetTextureUrl() ) )
			{
				url = info.GetTextureUrl();
				url_big = info.GetTextureBigUrl();
			}
		}
		
		Set( _creature_id, url, url_big );
	}
	
	/// <summary>
	/// Returns early when nothing changed, so repeated calls do not restart the download.
	/// </summary>
	public void Set(uint _creature_id, string _texture_url, string _texture_big_url)
	{
		if ( creature_id == _creature_id && texture_url == _texture_url && texture_big_url == _texture_big_url )
			return;

		texture_big_url = _texture_big_url;
		texture_url = _texture_url;
		creature_id = _creature_id;
		SetFace();
	}
	
	/// <summary>
	/// Clears the creature id to 0 but keeps the big URL, so the popup still opens with the last
	/// big image.
	/// </summary>
	public void SetTexture(string _texture_url)
	{
		if ( texture_url == _texture_url )
			return;
		
		texture_url = _texture_url;
		creature_id = 0;
		SetFace();
	}
	
	public void SetIcon(int _creature_id)
	{
		SetIcon( (uint)_creature_id );
	}
	
	public void SetIcon(uint _creature_id)
	{
		if ( creature_id == _creature_id )
			return;
		
		texture_url = string.Empty;
		creature_id = _creature_id;
		SetFace();
	}
	
	/// <summary>
	/// Calling the callback with a null texture first hides the texture and shows the icon. A
	/// download starts only when texture display is on and the URL is not empty.
	/// </summary>
	void SetFace()
	{
		if ( icon_face )
		{
			icon_face.SetTextureFromCreatureIndex( creature_id );
		}

		if ( texture_face != null )
		{
			texture_face.mainTexture = null;
		}


		TextureDownloadComplete( texture_url, null );

		if ( texture_display && !StringMng.IsEmpty( texture_url ) )
		{
			SingletonBase<GameDataMng>.Inst.mTextureMng.GetTexture( texture_url, texture_url, TextureDownloadComplete );
		}
	}
	
	/// <summary>
	/// A late callback for an earlier URL is dropped. The texture and the icon are always shown
	/// alternately, and pixel snapping resizes whichever one is visible.
	/// </summary>
	void TextureDownloadComplete(string url, Texture texture)
	{
		if ( texture_url != url )
			return;

		bool enable = ( texture_face != null && texture != null );
		
		if ( texture_face )
		{
			texture_face.mainTexture = texture;
		}

		if ( texture_face && texture_face.gameObject.activeSelf != enable )
		{
			texture_face.gameObject.SetActive( enable );
		}
		if ( icon_face && icon_face.gameObject.activeSelf == enable )
		{			
			icon_face.gameObject.SetActive( !enable );
		}

		if ( pixelSnap )
		{
			if ( texture_face )
			{
				if ( enable )
				{
					texture_face.MakePixelPerfect();
				}
			}
			if ( icon_face && icon_face.ui_sprite && !enable )
			{
				icon_face.ui_sprite.MakePixelPerfect();
			}
		}
	}
	
	/// <summary>
	/// Opens the enlarged popup only when a big image URL exists.
	/// </summary>
	public void OnClick()
	{
		if ( string.IsNullOrEmpty( texture_big_url ) )
			return;
		
		UIUserFacePopup popup = SingletonBase<UIMng>.Inst.OpenUI<UIUserFacePopup>( UIMng.UIID.USER_FACE_POPUP, true, true );
		if ( popup )
		{
			popup.Set( creature_id, texture_big_url );
		}
	}
	
	/// <summary>
	/// Editor helper: gives the texture widget a collider and a button that calls OnClick. A widget
	/// that already has a box collider is skipped, so it is not set up twice.
	/// </summary>
	[ContextMenu("PopupSetting")]
	void PopupSetting()
	{
		PopupSetting( texture_face );
	}
	void PopupSetting(UIWidget widget)
	{
		if ( widget && !widget.hasBoxCollider )
		{
			widget.gameObject.AddComponent<BoxCollider>();
			widget.autoResizeBoxCollider = true;
			widget.ResizeCollider();
			
			UIButton button = widget.gameObject.AddComponent<UIButton>();
			if ( button )
			{
				EventDelegate ed = new EventDelegate();
				ed.Set( this, "OnClick" );
				button.onClick.Add( ed );
			}
		}
	}
}

using UnityEngine;

public class UIFxAgent : MonoBehaviour
{
	[HideInInspector]
	public csFxPack	fx_instant;			
	public csFxPack	fx_original;

	public string fx_instant_path;
	public float enable_delay = 0f;			// display delay time when up-fired
	public bool is_enable_fire;				// fire automatically when started or enabled

	private bool is_started = false;

	private void Awake()
	{
		fx_instant = Util.InstantiateComponent< csFxPack >(fx_original);					// make an instance
		if ( (bool)fx_instant ){
			// The copy starts hidden and is shown only by Fire or Show.
			fx_instant.gameObject.SetActive(false);
			NGUITools.SetChild(gameObject, fx_instant.gameObject );			// set parent's object
		}
	}

	void Start()
	{
		is_started = true;

		PixelSizeAdjustment( true );

		if ( is_enable_fire ){ FireWithDelay(); }
	}

	void OnEnable()
	{
		// OnEnable runs before Start on the first enable, so this guard leaves the first fire to
		// Start.
		if ( is_started ){	// initial images which is independent of UI are not revoked here
			if ( is_enable_fire ){ FireWithDelay(); }
		}
	}

	void OnDisable()
	{
		Hide();
	}

	private void PixelSizeAdjustment(bool active)
	{
		if (fx_instant == null)
			return;
		if (SingletonBase<LayerMaskNumber>.Get == null || !active)
			return;
		if (gameObject != null && gameObject.transform != null && gameObject.transform.root != null)
		{
			if (gameObject.layer == SingletonBase<LayerMaskNumber>.Get.UI_3D
				|| gameObject.layer == SingletonBase<LayerMaskNumber>.Get.UI_2D
				|| gameObject.layer == SingletonBase<LayerMaskNumber>.Get.UI_2D_Popup)
			{
				// calculate
				UIRoot root = gameObject.transform.root.gameObject.GetComponent<UIRoot>();
				if (root != null)
				{
					// case of 720
					float current_height = 2 / (float)root.activeHeight;
					float fx_height = 2/(float)720;
					// Effects are sized for a 720-pixel-high root, so scale is 720 / activeHeight;
					// at 1080 that is about 0.67.
					float reverse_scale = current_height / fx_height;

					fx_instant.SCALE(reverse_scale);
					fx_instant.transform.position = transform.position;
				}
			}
		}
	}

	// following functions are only for up responses
	public void SetActive( bool active )
	{
		if ( fx_instant != null )
			fx_instant.gameObject.SetActive( active );
	}

	public void Show()
	{
		SetActive( true );
	}

	public void Hide()
	{
		SetActive( false );
	}

	public void FireWithDelay()
	{
		// Without a copy, the effect is spawned from the path instead; with neither, nothing
		// fires.
		if ( fx_instant != null )
			Invoke( "Fire", enable_delay );
		else
		{
			if ( !StringMng.IsEmpty( fx_instant_path ) )
				Invoke( "FireInstant", enable_delay );
		}
	}

	public void Fire() // fire when the object is awakened from non-awakened state
	{
		// Turning the effect off before on restarts it even when it is already showing.
		Hide();
		Show();
	}
	
	public void FireInstant()
	{
		SingletonBase<FXMng>.Inst.FirePack(fx_instant_path, transform, null, Vector3.zero, Vector3.zero, 1f, -1, 1, true);
	}
}

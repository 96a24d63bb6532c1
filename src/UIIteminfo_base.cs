/*
 * Base for inventory item-info panels. OpenUI hides the part object of the previously opened type,
 * shows the one for the new type, picks the normal or compare background and activates the panel.
 * Subclasses can override opening, closing and the position hook.
 */
using UnityEngine;

public class UIIteminfo_base : MonoBehaviour
{
	public UISprite     bg_Normal;
	public UISprite     bg_Compare;

    /// <summary>
    /// Type shown by the last OpenUI call; it starts at the enum's default value.
    /// </summary>
    UIInventoryItemInfo.TYPE type;

    /// <summary>
    /// Indexed by the TYPE value, so it needs an entry for each TYPE passed in.
    /// </summary>
    public GameObject[] go_info_part = new GameObject[3];

    public virtual bool OpenUI(UIInventoryItemInfo.TYPE new_type, UIInventoryItemInfo.BGTYPE bg_type)
    {
        if (null == gameObject) return false;

        // 파츠는 TYPE 정보에 맞는 타입만 열어준다
        if (go_info_part[(int)type]) go_info_part[(int)type].SetActive(false);
        // Showing after hiding keeps the part visible when new_type equals the previous type.
        if (go_info_part[(int)new_type]) go_info_part[(int)new_type].SetActive(true);

		if( null != bg_Normal ) bg_Normal.gameObject.SetActive( bg_type == UIInventoryItemInfo.BGTYPE.NORMAL );
		if( null != bg_Compare ) bg_Compare.gameObject.SetActive( bg_type == UIInventoryItemInfo.BGTYPE.COMPARE );
		
	    gameObject.SetActive(true);

        type = new_type;

		return true;
	}
	
	public virtual void CloseUI()
	{
	    gameObject.SetActive(false);
	}

	/// <summary>
	/// Empty by default, so ItemPos is left unchanged unless a subclass overrides this.
	/// </summary>
	public virtual void getInfoPosition(ref Vector3 ItemPos, Transform Inventransform)
	{
		
	}
}

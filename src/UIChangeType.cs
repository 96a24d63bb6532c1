/*
 * Shows a creature's change-type text and sprite, and hides both when the creature is null or is a
 * trap, guard, ordnance or servant. The color setter tints whichever of the two widgets is
 * assigned.
 */
using UnityEngine;

// 크리처를 전달 받아 교체 타입 텍스트, 이미지 설정
public class UIChangeType : MonoBehaviour
{
	public UILabelLocalization txt_type;
	public UISprite img_type;

	private _TABLE_CREATURE m_tb_creature = null;

	#region property
	public Color color
	{
		set
		{
			if(txt_type)
			{
				this.txt_type.label_color = value;
			}

			if(img_type)
			{
				this.img_type.color = value;
			}
		}
	}
	#endregion

	public void Set(_TABLE_CREATURE tb_creature)
	{
		if (tb_creature == null || tb_creature.IsTrap() || tb_creature.IsGuard() || tb_creature.IsOrdnance() || tb_creature.IsServant())
		{
			if (txt_type)
			{
				txt_type.gameObject.SetActive(false);
			}

			if (img_type)
			{
				img_type.gameObject.SetActive(false);
			}

			return;
		}

		this.m_tb_creature = tb_creature;
		if (txt_type)
		{
			this.txt_type.Set(tb_creature.GetChangeTypeText());
			this.txt_type.gameObject.SetActive(true);
		}

		if (img_type)
		{
			this.img_type.spriteName = tb_creature.GetChangeTypeSpriteName();
			this.img_type.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Editor context-menu action that fills txt_type from a component on the same object, but only
	/// when it is unassigned.
	/// </summary>
	[ContextMenu("FindLocalization")]
	public void FindLocalization()
	{
		if(this.txt_type == null)
		{
			this.txt_type = GetComponent<UILabelLocalization>();
		}
	}
}

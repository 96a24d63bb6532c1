/*
 * Shows a character's auras as icons in a table. Set walks every aura list and skips auras without
 * a positive icon index or with a type outside aura_type_start to aura_type_end inclusive. It
 * writes each remaining aura into the next icon. icon_auras[0] serves as a template: the list
 * grows by clones when there are more auras than icons and never shrinks, and icons left unused
 * are reset with Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIAurasDisplay : MonoBehaviour
{
	public int							aura_type_start = 1000;
	public int							aura_type_end = 1999;
	//------------------------------------------------------------------

	public UITable						table;
	public List<UIIcon>					icon_auras;

	public void Set(Character character)
	{
		if(character == null)
		{
			return;
		}

		Set(character.info.aura_list);
	}

	public void Set(Aura_List aura_list)
	{
		if(icon_auras == null || icon_auras.Count <= 0)
		{
			return;
		}
		
		int idx = 0;
		if(aura_list != null)
		{
			foreach(List<Aura> list_auras in aura_list.dictionary_aura.Values)
			{
				for(int i = 0; i < list_auras.Count; i++)
				{
					Aura aura = list_auras[i];
					if(aura == null || aura.tb_aura == null || aura.tb_aura.dwIcon_index <= 0 || ((int)aura.type < aura_type_start || aura_type_end < (int)aura.type))
					{
						continue;
					}
					
					if(Util.IsOutOfIndex(icon_auras.Count, idx))
					{
						UIIcon icon = UnityEngine.Object.Instantiate(icon_auras[0]) as UIIcon;
						if(icon != null)
						{
							NGUITools.SetChild(table.gameObject, icon.gameObject);
							icon.Init();
							// Clones are named after the template plus the list size before
							// adding, so the fourth icon is suffixed _3.
							icon.name = StringMng.Format("{0}_{1}", icon_auras[0].name, icon_auras.Count);
							icon.transform.localScale = icon_auras[0].transform.localScale;
							
							icon_auras.Add(icon);
						}
					}
					
					icon_auras[idx].SetTexture(aura);
					// The slot is consumed only if the icon ends up shown, so an aura whose icon
					// stays hidden is overwritten by the next one.
					if(icon_auras[idx].IsShowSelf())
					{
						++idx;
					}
				}
			}
		}
		
		for(int i = idx; i < icon_auras.Count; i++)
		{
			icon_auras[i].Init();
		}
		
		if(table)
		{
			table.repositionNow = true;
		}
	}
	
}

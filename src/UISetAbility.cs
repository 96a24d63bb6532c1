/*
 * Shows a set-item bonus: one icon per set piece and a localized line listing each nonzero ability
 * value. Set first resets to the no-effect text with all icons hidden, so a null set or a failed
 * lookup leaves that state showing.
 */
using UnityEngine;

public class UISetAbility : MonoBehaviour {

    public UILabel txt_ability;
    public UIIcon[] ui_icons;
    
    public void Init()
    {
        if (txt_ability)
        {
            txt_ability.text = I2.Loc.ScriptLocalization.Get("NoEffect");
        }

        for (int i = 0; i < ui_icons.Length; i++)
        {
            if (ui_icons[i])
            {
                NGUITools.SetActive(ui_icons[i].gameObject, false);
            }
        }
    }

    public void Set(uint key, Ability.SetItemInfo set_item_info)
    {
        Init();

        if (set_item_info == null)
            return;

        // ids is read at each icon index, so it must hold at least as many entries as ui_icons; an
        // id of 0 keeps that icon hidden.
        for (int i = 0; i < ui_icons.Length; i++)
        {
            if (ui_icons[i] && set_item_info.ids[i] != 0)
            {
                NGUITools.SetActive(ui_icons[i].gameObject, true);
                ui_icons[i].SetTextureFromItemIndex(set_item_info.ids[i]);
            }
        }
        
        // A pooled info object is filled by Ability.GetSetAbility and returned to the pool at the
        // end, whether or not the lookup succeeded.
        _TABLE_ABILITY_INFO info = SingletonBase<ObjectPoolsMng>.Inst.ability_info.GetObject();

        if (Ability.GetSetAbility(ref info, key, set_item_info))
        {
            string ability = string.Empty;

            for (int i = 0; i < info.value.Length; i++)
            {
                if (info.value[i] != 0)
                {
					// Each nonzero value adds its localized title, a plus sign and the value
					// formatted by info.ToString(i); the combined text is then inserted into the
					// localized EffectText pattern.
					ability += StringMng.Format("{0}+{1}      ", I2.Loc.ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[i]), info.ToString(i));
                }
            }

            if (txt_ability)
            {
				txt_ability.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("EffectText"), ability);
            }
        }

        SingletonBase<ObjectPoolsMng>.Inst.ability_info.PutObject(ref info);
    }
}

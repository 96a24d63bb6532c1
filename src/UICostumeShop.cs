/*
 * Costume shop window. Awake registers three tabs (weapons, clothes and wings at indices 0 to 2).
 * When hidden, it asks the character info UI to revert the costume preview, then forces a garbage
 * collection and unloads unused assets.
 */
using System.Collections;
using System;
using UnityEngine;

public class UICostumeShop : UIShop {
    void Awake() {
        m_UIID = UIMng.UIID.COSTUME_SHOP;
        AddShopItems( 0, ( int )_TABLE_SHOP.SHOP_TYPE.COSTUME_WEAPONS );
        AddShopItems( 1, ( int )_TABLE_SHOP.SHOP_TYPE.COSTUME_CLOTHES );
        AddShopItems( 2, ( int )_TABLE_SHOP.SHOP_TYPE.COSTUME_WINGS );
    }
    IEnumerator StartDelay() {
        yield return null;
        ChangeGroupType( 0 );
    }

    protected override void OnDisable() {
        base.OnDisable();
        // Get is checked for null so that nothing is looked up once the UI manager is gone.
        if( SingletonBase<UIMng>.Get == null )
            return;

        UICharacterInfo ui_character_info = SingletonBase<UIMng>.Get.GetUI<UICharacterInfo>( UIMng.UIID.CHARACTER_INFO );
        if( ui_character_info ) {
            ui_character_info.OnClickCostumeRevert();
        }
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}

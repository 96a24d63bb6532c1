/*
 * Shows a row of picked items or monsters, one per slot, and reveals them one at a time or all
 * together. Awake builds an item UI per slot, and Set resets the reveal state and fills each
 * slot's icon, grade effect and localized name from the current player's data. Slots open either
 * through their own buttons, where ClickBtn checks whether every slot button is hidden, or through
 * the OpenCard coroutine, which works through the UIActiver's paired lists. Each route ends by
 * enabling the enchant effect UI's OK button, and OnDisable does the same if the reveal is cut
 * short.
 */
using UnityEngine;
using System.Collections;
using JalbeRix;

public class UIContinuityPick : MonoBehaviour {

    /// <summary>
    /// Threshold shared by monsters (creature dwGrade) and items (dwReqSoul). A value of 4 or more
    /// lights the slot effect and 3 does not.
    /// </summary>
    const int OPEN_FX_GRADE = 4;

    public GameObject[]		obj_slots_pos;
    public GameObject[]		obj_fx;

    [Tooltip("슬롯 뒤 슬롯버튼 배열")]
    public UIButton[]		ui_btns;

    [Tooltip("슬롯 아이템 배열")]
    public UIItem[]			ui_items;
    public UILabel[]		txt_items_name;

    [Tooltip("애니메이션 없이 카드가 다 보이는 상태")]
    public GameObject		obj_init_btn;

    public UIActiver		ui_all_btn;

    void Awake() {
        for( int i = 0; i < ui_items.Length; ++i ) {
            // Replaces any item UI assigned in the inspector. obj_slots_pos is read with the same
            // index, so it needs at least as many entries as ui_items.
            ui_items[i] = Item.CreateUI();
            if( obj_slots_pos[i] ) {
                NGUITools.SetChild( obj_slots_pos[i], ui_items[i].gameObject );
            }
        }
    }

    void OnDisable() {
        // The string form stops only a coroutine started by name, which matches
        // StartCoroutine("OpenCard") in OnClickAll.
        StopCoroutine( "OpenCard" );
        UIEnchantEffect ui = SingletonBase<UIMng>.Inst.GetUI<UIEnchantEffect>( UIMng.UIID.ENCHANT_EFFECT );
        if( ui ) ui.SetOKButtonEnabled();
    }

    void Initialize() {
        // The object is switched on and then off in the same call, so it always ends inactive.
        if( obj_init_btn ) obj_init_btn.SetActive( true );
        if( obj_init_btn ) obj_init_btn.SetActive( false );

        // Hides every grade effect so a reused panel does not keep effects from the previous set.
        // SetIcon turns them back on per slot.
        for( int i = 0; i < obj_fx.Length; ++i ) {
            if( obj_fx[i] ) obj_fx[i].SetActive( false );
        }
    }

    public void Set( JalbeRix.Struct._ITEM_DATA[] items_data ) {
        // A null array returns before Initialize, so the slots keep whatever they showed before.
        if( items_data == null ) return;
        Initialize();

        uint char_serial = ( uint )SingletonBase<GameDataMng>.Inst.cur_player_id;
        for( int i = 0; i < items_data.Length; ++i ) {
            // Slot i shows entry i, looked up by the current player id and the entry's serial. A
            // null lookup leaves that slot as it was.
            Item item = SingletonBase<ItemMng>.Inst.GetItem( char_serial, items_data[i].nSerial );
            SetIcon( item, i );
        }
    }

    public void Set( JalbeRix.Struct._MONSTER_DATA[] monsters_data ) {
        if( monsters_data == null ) return;
        Initialize();

        uint char_serial = ( uint )SingletonBase<GameDataMng>.Inst.cur_player_id;
        for( int i = 0; i < monsters_data.Length; ++i ) {
            Item monster = SingletonBase<ItemMng>.Inst.GetMonster( char_serial, monsters_data[i].nSerial );
            SetIcon( monster, i );
        }
    }

    void SetIcon( Item item, int index ) {
        if( item == null )
            return;

        // Each part (icon, effect, name) is checked against its own array length, so an index past
        // one array skips only that part.
        if( index < ui_items.Length && ui_items[index] ) {
            ui_items[index].item = item;
            ui_items[index].Init( item.tb_item );
        }

        if( index < obj_fx.Length && obj_fx[index] ) {
            if( item.Is_Monster && item.tb_creature.dwGrade >= OPEN_FX_GRADE )
                obj_fx[index].SetActive( true );

            else if( item.Is_Item && item.tb_item.dwReqSoul >= OPEN_FX_GRADE )
                obj_fx[index].SetActive( true );
        }

        if( index < txt_items_name.Length && txt_items_name[index] ) {
			string item_name = string.Empty;
			// The creature name wins over the item name. When neither table is set, the label is
			// cleared.
			if( item.tb_creature != null ) {
				item_name = I2.Loc.ScriptLocalization.Get( item.tb_creature.szName );
			} else if( item.tb_item != null ) {
				item_name = I2.Loc.ScriptLocalization.Get( item.tb_item.szItemName );
			}
            txt_items_name[index].text = item_name;
        }
    }

    public void OnClickBtn() {
        // Clicks within 0.01 s collapse into one ClickBtn run, which reads the slot buttons'
        // states after that delay.
        CancelInvoke( "ClickBtn" );
        Invoke( "ClickBtn", 0.01f );
    }

    public void ClickBtn() {
        // The OK button is enabled only when no slot button is still active. Null entries count as
        // finished.
        bool isFinish = true;
        for( int i = 0; i < ui_btns.Length; ++i ) {
            if( ui_btns[i] && ui_btns[i].gameObject.activeSelf ) {
                isFinish = false;
            }
        }

        if( isFinish ) {
            UIEnchantEffect ui = SingletonBase<UIMng>.Inst.GetUI<UIEnchantEffect>( UIMng.UIID.ENCHANT_EFFECT );
            if( ui ) ui.SetOKButtonEnabled();
        }
    }

    //UI activer를 이용한 카드 오픈 변경으로 인해서, 코루틴을 이용하여 카드 오픈
    public void OnClickAll() {
        StartCoroutine( "OpenCard" );
    }

    IEnumerator OpenCard() {
        yield return null;
        for( int i = 0; i < ui_all_btn.active_list.Count; i++ ) {
            // Pairs are matched by index, so the shorter of the two lists limits the loop.
            if( i >= ui_all_btn.inactive_list.Count ) break;
            // An already-open card hits continue and skips the 0.25 s wait. For example, with
            // cards 0 and 2 opened by hand, only card 1 adds a delay.
            if( ui_all_btn.active_list[i] ) {
                if( ui_all_btn.active_list[i].activeSelf == false )
                    ui_all_btn.active_list[i].SetActive( true );
                else
                    continue;
            }

            if( ui_all_btn.inactive_list[i] ) {
                if( ui_all_btn.inactive_list[i].activeSelf == true )
                    ui_all_btn.inactive_list[i].SetActive( false );
                else
                    continue;
            }

            yield return new WaitForSeconds( 0.25f );
        }

        // Reached after the loop ends, whether all cards were opened here or earlier.
        UIEnchantEffect ui_enchant_effect = SingletonBase<UIMng>.Inst.GetUI<UIEnchantEffect>( UIMng.UIID.ENCHANT_EFFECT );
        if( ui_enchant_effect ) ui_enchant_effect.SetOKButtonEnabled();
    }
}

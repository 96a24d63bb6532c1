/*
 * Shows a stage's localized name. On a start click it stores the stage id as the selected stage,
 * stops and hides the sibling stage list, and opens the lobby item shop.
 */
using UnityEngine;
using static JalbeRix.Enum;
using JalbeRix.Struct;
using GameDataStruct;

public class UIStageInfo : MonoBehaviour {
    private _TABLE_STAGE tb_stage;

    // Sibling
    public UIStageList ui_stage_list;

    // LocalChild
    public UILabel  txt_stage_name;

    private void Start(){
        // Do Nothing
    }

    public void SetData( _TABLE_STAGE _tb_stage ){
        tb_stage = _tb_stage;

        if( tb_stage != null && txt_stage_name != null ){
            txt_stage_name.text = I2.Loc.ScriptLocalization.Get(tb_stage.szStageName);
        }
    }

    // 스테이지 정보창을 통한 스테이지 선택
    public void OnClickStart(){
        // Does nothing without stage data. The id is stored even when ui_stage_list is null, but
        // the shop opens only when the list is present.
        if( tb_stage == null ) return;

        SingletonBase<GameDataMng>.Inst.stage_table_index = tb_stage.dwID;

        if( ui_stage_list != null ){
            ui_stage_list.StopAutoSelect();
            ui_stage_list.gameObject.SetActive( false );

            UILobbyTop _ui = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            if(_ui){
                _ui.OnClickGameItemShop();
            }
        }
    }
}

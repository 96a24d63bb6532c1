/*
 * Drives the character-creation screen. The class and sex tabs call SetCharacter, which maps the
 * checked class through creature_indexs to a creature table row. It then swaps the preview model
 * loaded through the lobby UI, hands that model to the rotater and fills the name, comment and
 * stat labels from the creature and ability tables. creature_table_index holds the shown creature
 * and is what OnClickCreate sends.
 */
using UnityEngine;

public class UICharacterCreator : UIBase
{
    public UIToggleTab toggle_tab_class;
    public UIToggleTab toggle_tab_sex;

    public UILabel txt_name;
    public UILabel txt_comment;
    public UILabel txt_level_max;
    public UILabel txt_attack;
    public UILabel txt_defence;
    public UILabel txt_hp;

    public UIButton btn_cancel;
    public UITexture ui_character_texture;
    public UICharacterRotater ui_character_rotater;
    public Character character = null;

    public int[] creature_indexs;
    /// <summary>
    /// ID of the creature now previewed; 0 means none yet, and SetCharacter(table) skips any row
    /// whose ID equals it.
    /// </summary>
    int creature_table_index = 0;

    void Awake()
    {
        m_UIID = UIMng.UIID.CHARACTER_CREATOR;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // With no avatars the cancel button is hidden; OnClickCreate later reads this same
        // visibility.
        if (GameDataMng.Inst.cur_player.avatars.Count == 0)
            SetActiveCancelButton(false);
        else
            SetActiveCancelButton(true);

        UILobbyCharacter uiLobbyCharacter = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
        if (uiLobbyCharacter)
            uiLobbyCharacter.FocusPosition(UILobbyCharacter.CAMERA_POSITION.CHARACTER_CREATOR, ui_character_texture);

        // A stored ID with no model left would make the same-ID check block reloading, so the ID
        // is cleared before rebuilding from the current tabs.
        if (creature_table_index > 0 && character == null)
        {
            creature_table_index = 0;
            SetCharacter();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UICharacterInfo characterInfo = UIMng.Inst.GetUI< UICharacterInfo>(UIMng.UIID.CHARACTER_INFO);
        if (characterInfo )
        {
            if(characterInfo.gameObject.activeInHierarchy)
                characterInfo.OnReSelect();
        }
    }

    public void SetActiveCancelButton(bool active)
    {
        if(btn_cancel)
        {
            btn_cancel.gameObject.SetActive(active);
        }
    }

    void SetCharacter()
    {
        if (toggle_tab_sex == null || toggle_tab_class == null)
            return;

        int sex = toggle_tab_sex.GetUIToggleChecked(false);
        int _class = toggle_tab_class.GetUIToggleChecked(false);
        // A result of -1 from either tab leaves the current preview unchanged.
        if (sex == -1 || _class == -1)
            return;

        int index = creature_indexs[_class];
        SetCharacter(index);
    }

    void SetCharacter(int index)
    {
        _TABLE_CREATURE table = TableManager.Inst.m_TABLE_CREATURE.Find(index);
        SetCharacter(table);
    }

    void SetCharacter(_TABLE_CREATURE tb_creature)
    {
        if (tb_creature == null) return;
        if (creature_table_index == tb_creature.dwID) return;
        // Stored before the lobby UI lookup, so if that lookup fails the ID is still updated with
        // no model loaded.
        creature_table_index = (int)tb_creature.dwID;

        if(character != null)
            Destroy(character.gameObject);

        UILobbyCharacter uiLobbyCharacter = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
        if (uiLobbyCharacter == null)
            return;

        character = uiLobbyCharacter.LoadCharacterForCreator(creature_table_index, 1);
        if (ui_character_rotater != null)
            ui_character_rotater.SetCharacter(character);

        _TABLE_ABILITY tb_ability = TableManager.Inst.m_TABLE_ABILITY.Find(tb_creature.dwAbility_index);
        SetCharacterInfo(tb_creature, tb_ability);
    }

    void SetCharacterInfo(_TABLE_CREATURE tb_creature, _TABLE_ABILITY tb_ability)
    {
        if (tb_creature == null || tb_ability == null) return;

        if (txt_name)
            txt_name.text = I2.Loc.ScriptLocalization.Get(tb_creature.szName, false, true);

        if (txt_comment)
            txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_creature.szComment, false, true);

        if (txt_level_max)
            txt_level_max.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("MaxGrowthLevel", false, true), tb_creature.dwLevel_Max);

        // Ability values are read by position: 0 is HP, 1 attack, 2 defence.
        if (txt_attack)
            txt_attack.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("nAttackPower", false, true), tb_ability.info.value[1]);

        if (txt_defence)
            txt_defence.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("nDefensePower", false, true), tb_ability.info.value[2]);

        if (txt_hp)
            txt_hp.text = StringMng.Format(I2.Loc.ScriptLocalization.Get("nHP", false, true), tb_ability.info.value[0]);
    }

    public void OnChangeClassTab()
    {
        SetCharacter();
    }

    public void OnChangeSexTab()
    {
        SetCharacter();
    }

    public void OnClickCreate()
    {
        // A visible cancel button means the player already has avatars, so the creature is bought;
        // otherwise it is registered as the first avatar.
        if (btn_cancel.gameObject.activeInHierarchy)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Buy_Avatar(creature_table_index);
        else
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Regist_Avatar(creature_table_index);
    }
}

/*
 * Shows a detail popup for a skill combo: a left row of up to three skill infos for the chosen
 * combo table entry, a right row for a second entry, point and level labels, a learn button and a
 * rotating list of reasons the combo can't be learned. Callers pass the two combo entries to Set
 * and the level and point state to SetUI. SetUI rebuilds impossible_comments and shows the first
 * one, and each later OnImpossibleCommentFinish call advances to the next. ReSet raises
 * bSkillPointEffect only around the selected button's OnClickPlus, so only Set calls made during
 * it compute which slots play the learn effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkillComboInfo : UIBase
{
    [SerializeField]
    public UISkillInfo[] ui_left_skill_infos;

    [SerializeField]
    public UISkillInfo[] ui_right_skill_infos;

    [SerializeField]
    public UILabel txt_impossible_comment; // 스킬포인트 어째서 배울 수 없는지 설명

    [SerializeField]
    public UILabel txt_remain_point;       // 내가 가진 스킬포인트

    [SerializeField]
    public UILabel txt_point;              // 스킬배우기위해 필요한 스킬포인트

    [SerializeField]
    public UILabel txt_level;              // 스킬의 레벨

    [SerializeField]
    public UIButton btn_inventory;         // 아이템 상자에서 장착하기 버튼

    [SerializeField]
    public UIButton btn_add;               // 스킬포인트 올리기위한 버튼

    [SerializeField]
    public GameObject go_first_skill;      // 처음 배우는 스킬

    [SerializeField]
    public GameObject go_last_skill;       // 마지막 배우는 스킬

    [SerializeField]
    public GameObject skill_tutorial;      // 스킬 튜토리얼
    
    [HideInInspector]
    public UISkillComboButton ui_skill_combo_button = null; // 버튼을 누른 스킬

    public List<string> impossible_comments;                        // 배울 수 없는 이유
    /// <summary>
    /// Next entry of impossible_comments to show; SetUI resets it to 0 and
    /// OnImpossibleCommentFinish wraps it to 0 after the last entry.
    /// </summary>
    int impossible_comment_index = 0;                               // 인덱스

    /// <summary>
    /// Taken from the left combo in either public Set; OnClickAdd divides it by 100 to get the book
    /// number.
    /// </summary>
    int skill_combo_index = 0;                                      // 버튼을 누른 스킬 번호

    /// <summary>
    /// True only while ReSet's call into OnClickPlus runs; while false, Set leaves every learn
    /// effect off.
    /// </summary>
    bool bSkillPointEffect = false;                                 // 스킬포인트 조건 만족했을때 효과 여부

    void Awake()
    {
        m_UIID = UIMng.UIID.SKILL_COMBO_INFO;
    }

    /// <summary>
    /// The left row is the current combo (bCurrentSkill true), whose slots may also get the effect
    /// by comparing skill levels; the right row never compares levels.
    /// </summary>
    public void Set(int left_skill_combo_index, int right_skill_combo_index)
    {
        skill_combo_index = left_skill_combo_index;
        Set(ui_left_skill_infos, left_skill_combo_index, true);
        Set(ui_right_skill_infos, right_skill_combo_index, false);
    }

    /// <summary>
    /// tb_left_skill_combo must not be null here, since its dwID is read before the row is filled.
    /// </summary>
    public void Set(_TABLE_SKILL_COMBO tb_left_skill_combo, _TABLE_SKILL_COMBO tb_right_skill_combo)
    {
        skill_combo_index = (int)tb_left_skill_combo.dwID;
        Set(ui_left_skill_infos, tb_left_skill_combo, true);
        Set(ui_right_skill_infos, tb_right_skill_combo, false);
    }

    /// <summary>
    /// A failed table lookup goes on as null, which hides every slot in the row.
    /// </summary>
    void Set(UISkillInfo[] ui_skill_infos, int skill_combo_index, bool bCurrentSkill)
    {
        // skill_combo_index의 데이터
        _TABLE_SKILL_COMBO skill_combo = TableManager.Inst.m_TABLE_SKILL_COMBO.Find(skill_combo_index);
        Set(ui_skill_infos, skill_combo, bCurrentSkill);
    }

    /// <summary>
    /// Each of the three slots shows the skill at the matching dwSkill_index field; a slot whose
    /// index finds no skill hides itself in UISkillInfo.Set.
    /// </summary>
    void Set(UISkillInfo[] ui_skill_infos, _TABLE_SKILL_COMBO tb_skill_combo, bool bCurrentSkill)
    {
        //    조건     skill_first_lv       skill_second_lv       경우
        //  1. false    want   =   have    QQ
        //  2. true     want   >   have    UpGrade!!
        //  3. true     have   <   want    Learn?
        //  4. true     0      =   want    Learn!

        if (tb_skill_combo == null)
        {
            // Passing null to UISkillInfo.Set deactivates that slot, so an unknown combo blanks
            // the whole row.
            for (int i = 0; i < ui_skill_infos.Length; ++i)
            {
                UISkillInfo ui_skill_info = ui_skill_infos[i];
                if (ui_skill_info != null)
                    ui_skill_info.Set((_TABLE_SKILL)null, false);
            }
            return;
        }

        // One flag per slot; all three stay false unless ReSet has raised bSkillPointEffect.
        bool[] bEffect = new bool[3] { false, false, false };

        if (bSkillPointEffect)
            checkTableSkillCombo(bEffect, tb_skill_combo.dwID, bCurrentSkill);

        // skill_combo_index의 세가지 스킬 설정
        if (ui_skill_infos[0])
            ui_skill_infos[0].Set(tb_skill_combo.dwSkill_index_1, bEffect[0]);
        if (ui_skill_infos[1])
            ui_skill_infos[1].Set(tb_skill_combo.dwSkill_index_2, bEffect[1]);
        if (ui_skill_infos[2])
            ui_skill_infos[2].Set(tb_skill_combo.dwSkill_index_3, bEffect[2]);
    }

    
    /// <summary>
    /// Example: level 2, level_max 5, point 3, remain_point 1 gives is_valid_point false and
    /// is_valid_level_max true, so only NotEnoughSkillPoint is queued and btn_add is disabled.
    /// </summary>
    public void SetUI(int level, int level_max, int point, int remain_point
        , bool is_valid_prev_skill, bool is_valid_level, bool is_passive, bool is_air)
    {
        bool is_valid_point = remain_point >= point;               // 스킬포인트 충족?
        bool is_valid_level_max = level_max > level;                // 스킬레벨이 만렙이 아닌지 체크

        if (txt_remain_point)
            txt_remain_point.text = remain_point.ToString();

        if (txt_point)
            txt_point.text = point.ToString();

        if (txt_level)
            txt_level.text = StringMng.Format("{0}/{1}", level, level_max);


        // Cleared on each call so reasons from an earlier combo don't linger; the order of the
        // Adds below is the order the reasons rotate in.
        impossible_comments.Clear();

        // 조건이 충족하지 않을때 메시지 삽입
        if (is_valid_level == false)
        {
            impossible_comments.Add(I2.Loc.ScriptLocalization.Get("LowCharacterLevel"));
        }

        if (is_valid_point == false)
        {
            impossible_comments.Add(I2.Loc.ScriptLocalization.Get("NotEnoughSkillPoint"));
        }

        if (is_valid_prev_skill == false)
        {
            impossible_comments.Add(I2.Loc.ScriptLocalization.Get("RequirePrevSkill"));
        }

        if (is_valid_level_max == false)
        {
            impossible_comments.Add(I2.Loc.ScriptLocalization.Get("NoMoreLearnSkill"));
        }

        // The air-skill note is added only when every requirement passes, so it is a hint rather
        // than a blocker: btn_add stays enabled while it shows.
        if (is_valid_level && is_valid_point && is_valid_prev_skill && is_valid_level_max)
        {
            if (is_air && level == 0)
            {
                impossible_comments.Add(I2.Loc.ScriptLocalization.Get("FirstLearnAirSkill"));
            }
        }


        // Restarting at 0 and calling the rotation once shows the first reason at once, or hides
        // the label when the list is empty.
        impossible_comment_index = 0;
        OnImpossibleCommentFinish();


        if (btn_add)
            btn_add.isEnabled = is_valid_prev_skill && is_valid_level && is_valid_point && is_valid_level_max;

        if (btn_inventory)
            btn_inventory.gameObject.SetActive(is_passive == false);

        if (go_first_skill)
            go_first_skill.SetActive(level == 0);

        // When level_max is 0, level 0 shows both the first and the last marker.
        if (go_last_skill)
            go_last_skill.SetActive(level == level_max);
    }

    /// <summary>
    /// With no selected button nothing happens; the flag is lowered again right after OnClickPlus
    /// returns.
    /// </summary>
    public void ReSet(bool bEffect)
    {
        if (ui_skill_combo_button)
        {
            bSkillPointEffect = true;
            ui_skill_combo_button.OnClickPlus();
            bSkillPointEffect = false;
        }
    }

    
    /// <summary>
    /// Example: combo index 305 gives book 3. A zero avatar serial sends nothing.
    /// </summary>
    public void OnClickAdd()
    {
        // 현재 선택된 캐릭터의 시리얼
        int serial = SingletonBase<GameDataMng>.Inst.cur_team.nAvatar;

        // 스킬 book 번호
        int book_index = skill_combo_index / 100;

        if (serial == 0)
            return;

        // packet 송신
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Skill_Point(serial, book_index);
    }

    public override void OnClickClose()
    {
        base.OnClickClose();
    }

    /// <summary>
    /// Closes this popup and the skill list and marks the lobby top as on the inventory; the
    /// inventory switches to tab 4 only when it exists and an avatar is selected.
    /// </summary>
    public void OnClickSkillEquip() // 아이템 상자 버튼 눌렀을때 실행
    {
        OnClickClose();

        // 스킬 UI 닫기
        SingletonBase<UIMng>.Inst.CloseUI<UINewSkillList>(UIMng.UIID.SKILL_LIST);

        // 인벤토리 버튼 처럼 눌린 효과 줌
        UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);

        UIInventory ui_inven = SingletonBase<UIMng>.Inst.GetUI<UIInventory>(UIMng.UIID.INVENTORY);
        if (ui_inven && SingletonBase<GameDataMng>.Inst.cur_avatar != null)
            ui_inven.TabChange(4);
    }

    /// <summary>
    /// Shows one reason per call and advances the index, so repeated calls cycle through the list.
    /// </summary>
    public void OnImpossibleCommentFinish()
    {
        // 조건 충족여부에 대한 메시지가 없으면 갯수보여주는UI는 비활성화
        if (impossible_comments.Count == 0)
        {
            txt_impossible_comment.gameObject.SetActive(false);
            return;
        }


        if (txt_impossible_comment)
        {
            txt_impossible_comment.text = impossible_comments[impossible_comment_index++];
            // Turning the label object off and on gives its components OnEnable again on every new
            // reason.
            txt_impossible_comment.gameObject.SetActive(false);
            txt_impossible_comment.gameObject.SetActive(true);
        }

        // 2개일 경우 2번과 1번 번갈아가면서 재생한다는 의미
        if (impossible_comment_index >= impossible_comments.Count)
            impossible_comment_index = 0;
    }

    /// <summary>
    /// Hides the tutorial image when it shows, then turns off the tutorial trigger for the lobby
    /// top's current state.
    /// </summary>
    public void OnClickTutorialImg()
    {
        if (skill_tutorial != null && skill_tutorial.activeSelf)
            skill_tutorial.SetActive(false);

        UILobbyTop ui_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
        if (ui_top)
            SingletonBase<TutorialMng>.Inst.EnableTrigger(ui_top.lobby_state_curr, false);
    }

    public void SetTutorialImg()
    {
        if (skill_tutorial != null)
            skill_tutorial.SetActive(true);
    }

    /// <summary>
    /// Compares this combo entry with the entry whose ID is one lower, e.g. 302 with 301. With no
    /// such entry every slot holding a skill gets the effect; otherwise each slot is judged on its
    /// own by check_SkillcomboEffect.
    /// </summary>
    void checkTableSkillCombo(bool[] bEffect, uint skill_combo_index, bool bCurrentSkill)
    {
        //    조건     skill_first_lv     nBeforeSkill_second_lv       경우
        //  1. false     want   =   have    QQ
        //  2. true      want   >   have    UpGrade!!
        //  3. true      have   <   want    Learn?
        //  4. true      0      =   want    Learn!

        _TABLE_SKILL_COMBO tb_current = TableManager.Inst.m_TABLE_SKILL_COMBO.Find(skill_combo_index);
        _TABLE_SKILL_COMBO tb_prev = TableManager.Inst.m_TABLE_SKILL_COMBO.Find(skill_combo_index - 1);
    
        if (tb_current != null)
        {
            if (tb_prev == null)
            {
                if (tb_current.dwSkill_index_1 != 0)
                    bEffect[0] = true;
                if (tb_current.dwSkill_index_2 != 0)
                    bEffect[1] = true;
                if (tb_current.dwSkill_index_3 != 0)
                    bEffect[2] = true;
            }
            else
            {
                bEffect[0] = check_SkillcomboEffect(tb_current.dwSkill_index_1, tb_prev.dwSkill_index_1, bCurrentSkill);
                bEffect[1] = check_SkillcomboEffect(tb_current.dwSkill_index_2, tb_prev.dwSkill_index_2, bCurrentSkill);
                bEffect[2] = check_SkillcomboEffect(tb_current.dwSkill_index_3, tb_prev.dwSkill_index_3, bCurrentSkill);
            }
        }
    }

    /// <summary>
    /// A slot gets the effect when it holds a skill and the previous entry's same slot was empty,
    /// or, for the current row only, when its skill level is above the previous slot's level.
    /// Example: levels 3 against 2 give true on the left row but false on the right row.
    /// </summary>
    bool check_SkillcomboEffect(uint nCurSkillIndex, uint nBeforeSkillIndex, bool bCurrentSkill)
    {
        bool bEffect = false;

        if (nCurSkillIndex != 0)
        {
            if (nBeforeSkillIndex == 0)
            {
                bEffect = true;
            }
            else 
            {
                if (bCurrentSkill)
                {
                    _TABLE_SKILL tb_current = TableManager.Inst.m_TABLE_SKILL.Find(nCurSkillIndex);
                    _TABLE_SKILL tb_before = TableManager.Inst.m_TABLE_SKILL.Find(nBeforeSkillIndex);

                    if (tb_current != null && tb_before != null && tb_current.dwSkillLevel > tb_before.dwSkillLevel)
                        bEffect = true;
                }
            }
        }

        return bEffect;
    }
}

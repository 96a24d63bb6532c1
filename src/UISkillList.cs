/*
 * Shows a character's skill books: book tabs and icons, the selected book's level and name, a 10
 * by 5 grid of skill icons, details for the five slots of the selected combo, and the avatar's
 * skill point count. Init stores the character and book table, then fills points, tabs, the book
 * page and the combo details in that order. Tab changes call OnChangeSkillBook or OnChangeCombo,
 * which read the checked tab. SetComboInfo reuses the book_index left by the last SetSkillBook, so
 * the combo details follow the current book.
 */
using UnityEngine;

public class UISkillList : UIBase
{
    [SerializeField]
    public UIIcon icon_skill_book;

    [SerializeField]
    public UILabel txt_skill_book_level;

    [SerializeField]
    public UILabel txt_skill_book_name;

    [SerializeField]
    public UILabel txt_skill_book_comment;

    [SerializeField]
    public UILabelSupport txt_skill_point;

    [SerializeField]
    public UISkillInfo[] ui_skill_info;

    [SerializeField]
    public UIIcon[] icon_skill_books;

    [SerializeField]
    public UIIcon[] icon_skill;

    [SerializeField]
    public UIToggleTab ui_toggle_tab_skill_book;

    [SerializeField]
    public UIToggleTab ui_toggle_tab_skill_combo;


    _TABLE_SKILL_BOOK tb_skill_book;
    Character character;
    /// <summary>
    /// Changed only by SetSkillBook once the book is known to exist; SetComboInfo builds its skill
    /// keys from it.
    /// </summary>
    int book_index = 0;

    void Awake()
    {
        m_UIID = UIMng.UIID.SKILL_LIST;

        // When an avatar is selected and a lobby character exists, the list starts on that
        // character and its first book.
        if (SingletonBase<GameDataMng>.Inst.cur_avatar != null)
        {
            UILobbyCharacter ui_ch = SingletonBase<UIMng>.Get.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
            // 로비에서 시작했을때 에러 났으니 체크
            if (ui_ch != null && ui_ch.characters[0])
            {
                Character ch = ui_ch.characters[0];
                Init(ch, ch.info.skill_list.skill_books[0].tb_skill_book);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SetSkillPoint();
    }

    public void Init(Character _character, _TABLE_SKILL_BOOK _tb_skill_book)
    {
        character = _character;
        tb_skill_book = _tb_skill_book;

        SetSkillPoint();
        SetSkillBooks();
        OnChangeSkillBook();
        OnChangeCombo();
    }

    // 스킬 북 설정
    public void SetSkillBook(int _book_index)
    {
        if (character == null)
            return;

        // A missing book leaves book_index and the display as they were.
        if (character.info.skill_list.skill_books[_book_index] == null)
            return;

        book_index = _book_index;

        // 스킬 북 이미지 설정
        if (icon_skill_book)
            icon_skill_book.SetTexture(tb_skill_book, book_index);


        // 스킬북 레벨 설정
        // 정통검객술ⅠⅡ 이런식으로 출력...
        if (txt_skill_book_level)
            txt_skill_book_level.text = StringMng.GetSkillBookLevelString(character.info.skill_list.skill_books[book_index].book_level);

        // skill book 이름 설정
        if(txt_skill_book_name)
            txt_skill_book_name.text = I2.Loc.ScriptLocalization.Get(tb_skill_book.info[book_index].szName);


        // 스킬북 세부설명 없어짐
        if(txt_skill_book_comment)
            txt_skill_book_comment.text = string.Empty;


        // 50개의 스킬 이미지 설정
        for (int combo = 0; combo < 10; ++combo)
        {
            // The grid position is combo * 5 + slot, e.g. combo 2 slot 3 is icon 13; with combo
            // below 10 it stays below 50.
            for (int slot = 0; slot < 5; ++slot)
            {
                int key = Skill.Key(book_index, combo, slot);
                Skill skill = character.info.skill_list.Get(key);
                SetSkillImage(combo * 5 + slot, skill);
            }
        }
    }

    void SetSkillBooks()
    {
        if (tb_skill_book == null)
            return;

        for (int i = 0; i != 3; ++i)
        {
            if (icon_skill_books[i])
                icon_skill_books[i].SetTexture(tb_skill_book, i);

            if (ui_toggle_tab_skill_book)
                ui_toggle_tab_skill_book.ui_toggle[i].gameObject.SetActive(tb_skill_book.info[i].dwBook_index != 0);
        }
    }

    // 스킬 이미지 설정
    void SetSkillImage(int index, Skill skill)
    {
        if (icon_skill[index] == null)
            return;

        // Cells with no skill or no table entry are hidden so they don't keep an old icon.
        if (index >= 50 || skill == null || skill.tb_skill == null)
        {
            icon_skill[index].gameObject.SetActive(false);
            return;
        }

        icon_skill[index].SetTexture(skill.tb_skill);
        icon_skill[index].gameObject.SetActive(true);
    }

    void SetComboInfo(int combo_index)
    {
        if (character == null)
            return;

        // Fills at most five infos even if more are assigned; a missing skill passes null, which
        // hides that info.
        for (int i = 0, count = Mathf.Min(ui_skill_info.Length, 5); i != count; ++i)
        {
            int key = Skill.Key(book_index, combo_index, i);
            Skill skill = character.info.skill_list.Get(key);

            if (ui_skill_info[i])
                ui_skill_info[i].Set(skill == null ? null : skill.tb_skill, false);
        }
    }

    void SetSkillPoint()
    {
        int point = 0;

        // 캐릭터의 스킬포인트 설정
        if (SingletonBase<GameDataMng>.Inst.cur_avatar != null)
            point = SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint;

        if (txt_skill_point)
            txt_skill_point.Set("{0:#,##0}", 0.5f, txt_skill_point.GetCurValue(), point);
    }

    // 스킬 북 탭 바뀔때 실행
    public void OnChangeSkillBook()
    {
        int skill_book_index = 0;
        // Clamped to 0..4, so a negative result falls back to the first book.
        if (ui_toggle_tab_skill_book)
            skill_book_index = Mathf.Clamp(ui_toggle_tab_skill_book.GetUIToggleChecked(false), 0, 4);

        SetSkillBook(skill_book_index);
    }

    // 스킬 콤보 탭 바뀔때 실행
    public void OnChangeCombo()
    {
        int skill_combo_index = 0;

        if (ui_toggle_tab_skill_combo)
            skill_combo_index = Mathf.Clamp(ui_toggle_tab_skill_combo.GetUIToggleChecked(false), 0, 4);

        SetComboInfo(skill_combo_index);
    }

    // 스킬포인트 올리기 버튼 클릭시 실행
    public void OnClickSkillPointUse()
    {
        if (SingletonBase<GameDataMng>.Inst.cur_avatar == null)
            return;

        // 현재 선택된 아바타의 serial로 세팅
        int serial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;

        // 스킬북 번호
        int skill_book_index = ui_toggle_tab_skill_book.GetUIToggleChecked(false);

        // packet 송신
        if (skill_book_index >= 0)
            SingletonBase<SocketMng>.Inst.PacketManager.Send_Skill_Point(serial, skill_book_index);
    }
}

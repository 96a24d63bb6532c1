/*
 * Drives the on-screen skill buttons for one Character. Change moves the event subscriptions from
 * the old character to the new one and calls Init, which clears the slot maps, updates the
 * skill-book tabs and refills every button. Skill events from the character then redraw the
 * pressed button with its first and next combo skill, and fill the ComboSkills row with the chain
 * that follows the fired skill. key_to_indexs and index_to_book_combo_indexs are rebuilt on each
 * Init, so On_Skill can find the button for a fired skill and callers can ask for a slot's book
 * and combo data. An option value can swap the positions of button 5 and the skill-book window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static JalbeRix.Enum;
using JalbeRix.Struct;

/// <summary>
/// UI Skill Mng.
/// </summary>
public class UISkillMng : MonoBehaviour {

    /// <summary>
    /// Assign this through Change: writing it directly skips moving the event handlers and
    /// rebuilding the buttons.
    /// </summary>
    [HideInInspector]
    public Character character;

    public UISkillButton Attack;
    public GameObject go_skill_book;
    public List<UISkillButton> Skills;
    public List<UISkillButton> ComboSkills;    
    /// <summary>
    /// Holds one flag per Skills entry, appended as true in Awake, and read by index in SetSkill as
    /// the button's active flag.
    /// </summary>
    public List<bool> SkillActive = new List<bool>();
    /// <summary>
    /// Entry 0 is shown on the last slot bundle. Entry i (i of 1 or more) is shown only for bundle
    /// i - 1 when that bundle is not the last.
    /// </summary>
    public List<UICoolTime> SkillBooks = new List<UICoolTime>();
    public UIFxAgent ui_fx_agent_combo;
    public UISkillCharge skill_charge;

    /// <summary>
    /// Both positions are captured in Start and exchanged by SetAvoidSkillPosition.
    /// </summary>
    private Vector3 position_avoid_skill;
    private Vector3 position_skill_book;
    /// <summary>
    /// Maps a skill key (Skill.Key of book, combo and index) to the button that shows it. On_Skill
    /// ignores any key that is not here.
    /// </summary>
    private Dictionary<int, int> key_to_indexs = new Dictionary<int, int>();
    /// <summary>
    /// Maps a button index to its book and combo data. IsValidBookComboIndex and GetBookComboIndex
    /// read it.
    /// </summary>
    private Dictionary<int, Skill_List.BOOK_COMBO_INDEX> index_to_book_combo_indexs = new Dictionary<int, Skill_List.BOOK_COMBO_INDEX>();

    private void Awake() {

        // Appends one true per button, so SetSkill can index SkillActive with the same index it
        // uses for Skills.
        if (Skills != null) {
            for (int i = 0; i < Skills.Count; i++) {
                SkillActive.Add(true);
            }
        }

        for (int i = 0; i < ComboSkills.Count; i++) {
            // Each assigned combo button gets its object activated and then Hide is called, so the
            // row starts empty until a skill fires.
            if (ComboSkills[i]) {
                ComboSkills[i].gameObject.SetActive(true);
                ComboSkills[i].Hide();
            }
        }
    }

    private IEnumerator Start() {

        // Waits one frame so the positions below are read after every object has done its
        // first-frame setup.
        yield return null;

        // Button 5 holds the special skill, and its position is read only when there are at least
        // six buttons.
        if (Skills != null && Skills.Count >= 6 && Skills[5] != null) {
            position_avoid_skill = Skills[5].transform.position;
        }

        // 스킬 북 창 좌표 저장
        if (go_skill_book != null) {
            position_skill_book = go_skill_book.transform.position;
        }

        // Applies the current option once, then subscribes so later changes move the widgets too.
        // OnDestroy removes this handler.
        SetAvoidSkillPosition(SingletonBase<OptionMng>.Inst.Avoid_Skill_Position);

        SingletonBase<OptionMng>.Inst.On_Avoid_Skill_Position_Change += SetAvoidSkillPosition;
    }
	
    private void OnDisable() {
        for (int i = 0; i < ComboSkills.Count; i++) {
            if (ComboSkills[i]) {
                ComboSkills[i].Hide();
            }
        }
    }

    private void OnDestroy() {
        DelDelegate(character);

        // The handler is removed only while the option singleton is still there.
        if (SingletonBase<OptionMng>.Get) {
            SingletonBase<OptionMng>.Get.On_Avoid_Skill_Position_Change -= SetAvoidSkillPosition;
        }
    }

    /// <summary>
    /// A value of 0 puts both widgets back at their captured spots. Any other value swaps them:
    /// with 1, Skills[5] moves to the skill-book spot and the book moves to where Skills[5] was.
    /// </summary>
    private void SetAvoidSkillPosition(int avoid_skill_position) {
        if (avoid_skill_position == 0) {
            if (Skills != null && Skills.Count >= 6 && Skills[5] != null) {
                Skills[5].transform.position = position_avoid_skill;
            }

            if (go_skill_book != null) {
                go_skill_book.transform.position = position_skill_book;
            }
        } else {
            if (Skills != null && Skills.Count >= 6 && Skills[5] != null) {
                Skills[5].transform.position = position_skill_book;
            }

            if (go_skill_book != null) {
                go_skill_book.transform.position = position_avoid_skill;
            }
        }
    }

    /// <summary>
    /// The old character must be unsubscribed before the field is overwritten, otherwise its events
    /// would keep calling this object.
    /// </summary>
    public void Change(Character other_character) {
        DelDelegate(character);
        character = other_character;
        AddDelegate(character);
        Init();
    }

    private void AddDelegate(Character character) {
        if (character == null) {
            return;
        }

        character.On_Attack += On_Attack;
        character.On_Skill += On_Skill;
        character.On_SkillEnd += On_SkillEnd;
        character.On_SkillStop += On_SkillStop;

        // The skill-list events are hooked only if skill_list exists at this point. Cancel and a
        // cool-time reset redraw the buttons, and an offset change runs a full Init.
        if (character.info.skill_list != null) {
            character.info.skill_list.On_Cancel += InitSkill;
            character.info.skill_list.On_CoolTimeInit += InitSkill;
            character.info.skill_list.On_BookComboIndexOffsetChange += On_BookComboIndexOffsetChange;
        }
    }

    private void DelDelegate(Character character) {
        if (character == null) {
            return;
        }

        character.On_Attack -= On_Attack;
        character.On_Skill -= On_Skill;
        character.On_SkillEnd -= On_SkillEnd;
        character.On_SkillStop -= On_SkillStop;

        if (character.info.skill_list != null) {
            character.info.skill_list.On_Cancel -= InitSkill;
            character.info.skill_list.On_CoolTimeInit -= InitSkill;
            character.info.skill_list.On_BookComboIndexOffsetChange -= On_BookComboIndexOffsetChange;
        }
    }

    void On_BookComboIndexOffsetChange (int offset) {
        Init();
    }

    /// <summary>
    /// Clearing the maps comes first because SetBookComboIndex skips a slot that already holds the
    /// same key, so stale entries would survive.
    /// </summary>
    public void Init() {
        ClearBookComboIndex();
        InitSkillBook();
        InitSkill();
    }

    // 슬롯 최대 개수가 5개를 초과할 때
    private void InitSkillBook() {
        // Tabs are used only when the slot maximum exceeds the five regular buttons. For example,
        // with bundle index 1 that is not the last, only SkillBooks[2] stays active. On the last
        // bundle only SkillBooks[0] is active.
        if (character != null && character.info.skill_list != null && character.info.skill_list.skill_slot_max > 5) {
            int index = character.info.skill_list.GetSlotBundleIndex();
            bool is_last = character.info.skill_list.IsLastSlotBundle();

            if (SkillBooks[0] && SkillBooks[0].gameObject.activeSelf != is_last) {
                SkillBooks[0].gameObject.SetActive(is_last);
            }

            for (int i = 1, size = SkillBooks.Count; i < size; i++) {
                bool active = !is_last && index == i - 1;
                if (SkillBooks[i] && SkillBooks[i].gameObject.activeSelf != active) {
                    SkillBooks[i].gameObject.SetActive(active);
                }
            }
        } else {
            for (int i = 0, size = SkillBooks.Count; i < size; i++) {
                if (SkillBooks[i]) {
                    SkillBooks[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void InitSkill() {
        InitSkill(-1);
    }

    void InitSkill(int ignore_index) {
        // Requires a character, because it is dereferenced without a null check. With no
        // skill_list the buttons are left unchanged.
        if (character.info.skill_list == null) {
            return;
        }

        { // 평타
            On_Attack(character);
        }

        // For an avatar, button i shows skill-list slot i, even when that slot is empty. Otherwise
        // button 0 is cleared and the non-null slots are packed from button 1 up. For example, if
        // slots 0 and 2 have skills, button 1 gets slot 0 and button 2 gets slot 2, while buttons
        // 3 and 4 are cleared.
        bool is_avatar = character.info.tb_creature.IsAvatar();

        if (is_avatar) { // 아바타일 경우

            for (int slot_index = 0; slot_index < 5; slot_index++) {
                var first_skill = character.info.skill_list.GetSelectedNextSkill(slot_index);
                SetSkill(slot_index, first_skill, null);
                SetFuction(slot_index, slot_index);
                SetBookComboIndex(slot_index, first_skill);
            }
        } else { // 아바타 아닌 경우, 특수 스킬이 없는 슬롯에 대해 빈칸 처리하기 위해 분기 처리함

            int slot_index = 1;

            for (int i = 0; i < 5; i++) {

                var first_skill = character.info.skill_list.GetSelectedNextSkill(i);

                if (first_skill == null) {
                    continue;
                }

                SetSkill(slot_index, first_skill, null);
                // SetFuction receives the button index and the skill-list slot that the button
                // draws from.
                SetFuction(slot_index, i);
                SetBookComboIndex(slot_index, first_skill);
                ++slot_index;
            }

            SetSkill(0, null, null);
            SetFuction(0, 0);

            for (int i = slot_index; i < 5; i++) {
                SetSkill(i, null, null);
                SetFuction(i, i);
            }
        }

        {   // 특수 스킬
            // Button 5 always shows the next skill of book 2, combo 0.
            var first = character.info.skill_list.GetNextSkill(2, 0);
            int index = 5;

            SetSkill(index, first, null);
            SetFuction(index, index);
            SetBookComboIndex(index, first);
        }
    }

    // 평타
    public void On_Attack(Character character) {
        if (Attack) {
            Attack.SetSkill(character, character.info.skill_list.GetBasicSkill(), true);
        }
    }

    public void On_Skill(Character character, int slot, int book, int combo, int index) {
        if (character.info.skill_list == null) {
            return;
        }

        // Only skills placed by SetBookComboIndex since the last Init have a key here.
        int key = Skill.Key(book, combo, index);

        if (!key_to_indexs.ContainsKey(key)) {
            return;
        }

        Skill next = character.info.skill_list.GetNextSkill(book, combo);
        Skill first = character.info.skill_list.GetFirstSkill(book, combo);
        Skill combo_skill = character.info.skill_list.fired_skill;

        // InitSkill resets every button first. The pressed button is then redrawn with its first
        // skill and the skill that comes next.
        int click_index = key_to_indexs[Skill.Key(book, combo, index)];

        InitSkill(click_index);
        SetSkill(click_index, first, next);

        // fired_skill starts the combo row.
        SetComboSkill(combo_skill);

        if (skill_charge && skill_charge.gameObject.activeInHierarchy) {
            skill_charge.SetChargeStart(combo_skill);
        }
    }

    public void On_SkillEnd(Character character, int slot, int book, int combo, int index) {
        if (skill_charge) {
            skill_charge.SetChargeEnd();
        }
    }

    public void On_SkillStop(Character character, int slot, int book, int combo, int index) {
        if (skill_charge) {
            skill_charge.SetChargeEnd();
        }
    }

    /// <summary>
    /// Uses cur_skill if it exists and is not passive, otherwise first_skill under the same test,
    /// otherwise an empty, inactive button. SetNextSkill always receives both skills. An
    /// out-of-range index does nothing.
    /// </summary>
    private void SetSkill(int index, Skill first_skill, Skill cur_skill) {
        if (Util.IsOutOfIndex(Skills.Count, index)) {
            return;
        }

        // 총쏘는 애니메이션 딜레이 문제로 다음 스킬을 아이콘으로 쓰기위해 순서 변경
        if (cur_skill != null && !cur_skill.IsPassive()) {
            Skills[index].SetSkill(character, cur_skill, SkillActive[index]);

            // 다음콤보가 있는지 여부만 판단한다.
            Skills[index].SetComboRemain(character.info.skill_list.GetComboRemain(cur_skill));

        } else if (first_skill != null && !first_skill.IsPassive()) {
            Skills[index].SetSkill(character, first_skill, SkillActive[index]);
            Skills[index].SetComboRemain(character.info.skill_list.GetComboRemain(first_skill));

        } else {

            Skills[index].SetSkill(character, null, false);
            Skills[index].SetComboRemain(0);
        }

        Skills[index].SetNextSkill(first_skill, cur_skill);
    }

    private void SetComboSkill(Skill cur_skill) {
        // Walks the chain so that ComboSkills[0] shows the fired skill, [1] shows its next skill,
        // and so on, with remain recomputed at each step. A null skill only hides its button.
        var remain = character.info.skill_list.GetComboRemain(cur_skill);

        for (int i = 0, size = ComboSkills.Count; i < size; i++) {
            SetComboSkill(i, remain, cur_skill);
            cur_skill = character.info.skill_list.GetNextSkill(cur_skill);
            remain = character.info.skill_list.GetComboRemain(cur_skill);
        }

        // The combo effect fires once per refresh.
        if (ui_fx_agent_combo) {
            ui_fx_agent_combo.FireInstant();
        }
    }

    private void SetComboSkill(int index, int combo_remain, Skill skill) {
        
        if(ComboSkills[index] == null) {
            return;
        }

        ComboSkills[index].Hide();

        if (skill != null) {
            ComboSkills[index].SetSkill(character, skill, true);
            ComboSkills[index].SetComboRemain(combo_remain);
        }
    }

    private void SetFuction(int index, int combo_index) {
        if (Util.IsOutOfIndex(Skills.Count, index)) {
            return;
        }

        Skills[index].SetFuction(index, combo_index);
    }

    // 스킬의 북인덱스, 콤보인덱스를 컴포넌트에 넣어준다.
    private void SetBookComboIndex(int slot_index, Skill skill) {
        if (skill != null) {
            SetBookComboIndex(slot_index, skill.key);
        }
    }

    /// <summary>
    /// A slot that already holds the same key is left alone. Otherwise the slot's entry is replaced
    /// and the key is pointed at this slot.
    /// </summary>
    private void SetBookComboIndex(int slot_index, int key) {

        // 슬롯에 스킬이 이미 들어가 있으면 리턴
        if (index_to_book_combo_indexs.ContainsKey(slot_index)) {
            if (index_to_book_combo_indexs[slot_index].key == key) {
                return;
            }
        }

        Skill_List.BOOK_COMBO_INDEX index;

        index = new Skill_List.BOOK_COMBO_INDEX();
        index.Init(key);

        key_to_indexs[key] = slot_index;
        index_to_book_combo_indexs[slot_index] = index;
    }

    private void ClearBookComboIndex() {
        key_to_indexs.Clear();
        index_to_book_combo_indexs.Clear();
    }

    // 인덱스가 스킬 북에 있는지 체크
    public bool IsValidBookComboIndex(int slot_index) {
        var is_avatar = character.info.tb_creature.IsAvatar();

        if (is_avatar == false) {
            slot_index++;
        }

        return index_to_book_combo_indexs.ContainsKey(slot_index);
    }

    /// <summary>
    /// Uses the same shift as IsValidBookComboIndex. The dictionary indexer throws for an unmapped
    /// slot, so check IsValidBookComboIndex first.
    /// </summary>
    public Skill_List.BOOK_COMBO_INDEX GetBookComboIndex(int slot_index) {
        var is_avatar = character.info.tb_creature.IsAvatar();

        if (is_avatar == false) {
            slot_index++;
        }

        return index_to_book_combo_indexs[slot_index];
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 도감 UI 객체
/// </summary>
public class UIMonsterBook : UIBase
{
    private int creature_table_index; //UI에 표기되는 몬스터의 Index

    public Character avatar;
    public Character character; //Free Item Display에 출력되는 몬스터를 만들기 위해 필요한 Character 객체 
    public UITexture ui_character_texture; //UI상에 보여지는 몬스터를 Scene View로 출력하기 위해 필요한 stage 배경 Texture
    public UITexture ui_card_texture; //몬스터 등급에 따른 카드 배경 표시

    public UICharacterRotater ui_character_rotater; //몬스터가 마우스 회전에 따라 회전 매니저

    public UICountActiver ui_grade_star; //몬스터 등급 UI Component
    public UISprite ui_change_type; //몬스터 변신 타입에 따른 SpriteName Setter 
    public UILabel txt_name; //몬스터 이름을 설정 할 UILabel
    public UILabel txt_info; //몬스터 정보가 표시된 count 표시 UILabel

    public UIReuseTable ui_monster_table; //몬스터 도감 List 
    public UIToggleTab ui_monster_toggle_tab;   // 몬스터 Toggle

    public UIReuseTable ui_item_table; //아이템 도감 List
    public UIToggleTab ui_item_toggle_tab; // 아이템 Toggle

    public UILabel txt_item_info_count; //아이템 도감용 캐릭터 정보 

    public UIBookPopup[] ui_book_popups; //몬스터/아이템 Reset용

    public UIToggleTab ui_toggle_tab; //Monster/Item concept Tab (Free/Item)

    public UIBookReward ui_book_reward; //도감 도평의 경우 보상 UI

    private _TABLE_ITEM tb_item;
    private _TABLE_CREATURE tb_creature;

    public enum BOOK_TYPE
    {
        MONSTER = 1,
        ITEM = 2
    }

    //몬스터 아이템 도감 List Info
    public Dictionary<int, Dictionary<int, Dictionary<int, List<_TABLE_BOOK>>>> tb_item_books = new Dictionary<int, Dictionary<int, Dictionary<int, List<_TABLE_BOOK>>>>();
    public Dictionary<int, List<_TABLE_BOOK>> tb_monster_books = new Dictionary<int, List<_TABLE_BOOK>>();

    private int main_tab = (int)BOOK_TYPE.MONSTER; // 1 : monster book / 2 : item book
    private int item_tab = 1; // 아이템 도감 Tab Save
    private int monster_tab = 1; // 몬스터 도감 Tab Save
    private int m_nSoul = 1; //아이템 소울 도감 Tab

    private int[] equip_parts = new int[9];
    private bool isChangeAvatar = true;
    private bool isHigh; // 아이템 정렬 오름차 true
    private bool isGrade; // 아이템 정렬 Grade true

    //보상 값이 넣어질 Dictionary
    private Dictionary<uint, _TABLE_BOOK> reward_infos = new Dictionary<uint, _TABLE_BOOK>();

    public int type
    {
        get { return main_tab; }
    }

    public int item_category
    {
        get { return item_tab; }
    }

    public int monster_category
    {
        get { return monster_tab; }
    }

    public int item_soul
    {
        get { return m_nSoul; }
    }

    uint cur_player_id;

    private void Awake() // <- Init
    {
        m_UIID = UIMng.UIID.MONSTERBOOK;

        cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;
        // The handlers are registered per player id at index 0. OnDestroy removes the same pair,
        // using the id cached here.
        SingletonBase<ItemMng>.Inst.On_EquipAvatar[cur_player_id, 0] += 
            On_EquipAvatar;
        SingletonBase<ItemMng>.Inst.On_UnEquipAvatar[cur_player_id, 0] +=
            On_UnEquipAvatar;

        //도감 몬스터/아이템 설정
        SetBookList();

        //도감 List 아이템 설정
        SetSelectItem(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The singleton may already be gone during teardown, so Get is checked instead of Inst.
        if( SingletonBase<ItemMng>.Get )
        {
            SingletonBase<ItemMng>.Get.On_EquipAvatar[cur_player_id, 0] -=
                On_EquipAvatar;
            SingletonBase<ItemMng>.Get.On_UnEquipAvatar[cur_player_id, 0] -=
                On_UnEquipAvatar;
        }
    }

    void On_EquipAvatar(uint dwPlayerID, int nAvatarSerial)
    {
        // The next AvatarEquip reloads the class default parts instead of the remembered ones.
        isChangeAvatar = true;
        SetSelectItem(null);

        // A changed avatar may change the class, so the lists are re-sorted and the counts
        // recomputed.
        ListSort( isHigh, isGrade );

        ResetCountUI(type);
        ResetItemList();
    }

    void On_UnEquipAvatar(uint dwPlayerID, int nAvatarSerial)
    {
        isChangeAvatar = true;
        SetSelectItem(null);
    }

    protected override void OnEnable() // <- Active UI
    {
        SingletonBase<GoogleAnalytics>.Inst.LogScreen("도감", "UIMonsterBook");
        base.OnEnable();

        // This resets the shown index so that SetCharacter below rebuilds the model that OnDisable
        // destroyed, even for the same creature.
        creature_table_index = 0;

        // On first open, the first book of the monster list keyed by the current main tab is
        // chosen for display.
        if ((tb_creature == null) && tb_monster_books != null && tb_monster_books.ContainsKey(type) && tb_monster_books[type].Count > 0)
        {
            tb_creature = TableManager.Inst.m_TABLE_CREATURE[tb_monster_books[type][0].dwItemID[0]];
        }

        SetCharacter(tb_creature);
        SetAvatar((uint)SingletonBase<GameDataMng>.Inst.my_player_id, SingletonBase<GameDataMng>.Inst.cur_avatar_serial);

        bool is_item = (type == (int)BOOK_TYPE.ITEM);
        if (is_item)
        {
            //원본 아바타 착용 아이템 설정
            StartCoroutine(AvatarEquip());
        }

        // Both books are requested every time the screen opens. The Callback methods refresh the
        // lists when the replies arrive.
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Monster_Book();
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Item_Book();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (UIMng.Get != null)
        {
            UILobbyCharacter ui_lobby_character = UIMng.Get.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);

            if (ui_lobby_character != null)
            {
                ui_lobby_character.HideAllCharacter();
            }
        }

        // The preview models are destroyed on hide and rebuilt by OnEnable.
        RemoveAvatar();
        RemoveCharacter();

        if( NewImageMng.Get != null )
        {
            NewImageMng.Get.resetBookData();

            // Book data is reset before new-marker badges for book and reward are reprocessed.
            UINewImage.ProcessAll( UINewImage.TYPE.BOOK );
            UINewImage.ProcessAll( UINewImage.TYPE.BOOK_REWARD );
        }
    }

    /// <summary>
    /// 도감 보상을 위하여 Dictionary 설정
    /// </summary>
    void SetBookList()
    {
        // All books in the id range 0..999999 are loaded once, when Awake runs.
        List<_TABLE_BOOK> all = TableManager.Inst.m_TABLE_BOOK.Find( 0 , 999999 );
        foreach( _TABLE_BOOK table in all  )
        {
            if( table == null )
                continue;

            // Books are grouped by the required soul of their first item. Books whose first item
            // has no table row are dropped entirely, including monster books.
            _TABLE_ITEM item_table = TableManager.Inst.m_TABLE_ITEM[table.dwItemID[0]];
            if (item_table != null)
            {
                AddBook(table.dwBookType, table.dwCategoryID, table.dwClass, item_table.dwReqSoul, table);
            }
        }
    }

    /// <summary>
    /// Book Information Dictionary에 충돌이 나지 않도록 Add 한다.
    /// </summary>
    /// <param name="dwBookType"></param>
    /// <param name="dwCategoryID"></param>
    /// <param name="dwClass"></param>
    /// <param name="dwGrade"></param>
    /// <param name="_tb_book"></param>
    void AddBook(uint dwBookType, uint dwCategoryID, uint dwClass, uint dwGrade, _TABLE_BOOK _tb_book)
    {
        AddBook((int)dwBookType, (int)dwCategoryID, (int)dwClass, (int)dwGrade, _tb_book);
    }

    /// <summary>
    /// 클래스 등급 별 리스트를 Map으로 관리 하도록 Book Information 을 설정
    /// </summary>
    /// <param name="nBookType"></param>
    /// <param name="nCategoryID"></param>
    /// <param name="nClass"></param>
    /// <param name="nGrade"></param>
    /// <param name="_tb_book"></param>
    void AddBook(int nBookType, int nCategoryID, int nClass, int nGrade, _TABLE_BOOK _tb_book)
    {
        switch (nBookType)
        {                
            //몬스터인 경우 
            case (int)BOOK_TYPE.MONSTER:
                //monster_book안의 nCategoryID 안에 Key val pair 가 없는 경우 MONSTER_DICTIONARY 생성
                 if (tb_monster_books == null || !tb_monster_books.ContainsKey(nCategoryID))
                {
                    tb_monster_books.Add(nCategoryID, new List<_TABLE_BOOK>());
                }

                tb_monster_books[nCategoryID].Add(_tb_book);

                break;
            //아이템인경우 
            case (int)BOOK_TYPE.ITEM:
                //item_book안의 nCategoryID 안에 Key val pair가 없는 경우 ITEM_DICTIONARY 생성
                if (tb_item_books == null || !tb_item_books.ContainsKey(nCategoryID))
                {
                    tb_item_books.Add(nCategoryID, new Dictionary<int, Dictionary<int, List<_TABLE_BOOK>>>());
                }

                if (!tb_item_books[nCategoryID].ContainsKey(nClass))
                {
                    tb_item_books[nCategoryID].Add(nClass, new Dictionary<int, List<_TABLE_BOOK>>());
                }

                if (!tb_item_books[nCategoryID][nClass].ContainsKey(nGrade))
                {
                    tb_item_books[nCategoryID][nClass].Add(nGrade, new List<_TABLE_BOOK>());
                }

                tb_item_books[nCategoryID][nClass][nGrade].Add(_tb_book);

                break;
        }
    }

    /// <summary>
    /// 카운트 UI Label을 각 카테고리 별 Count 수나ㅡㄴ 도감 엔트리 Max갑을 가져와 표시 
    /// </summary>
    public void ResetCountUI(int _type)
    {
        int count = GetCurCount(_type);
        int max_count = GetMaxCount(_type);
        switch(_type)
        {
            //몬스터의 경우
            case (int)BOOK_TYPE.MONSTER:
                if( txt_info )
                    txt_info.text = StringMng.Format("{0}/{1}", count, max_count);
                break;
            //아이템인경우 
            case (int)BOOK_TYPE.ITEM:
                if( txt_item_info_count )
                    txt_item_info_count.text = StringMng.Format("{0}/{1}", count, max_count);
                break;           
        }
    }

    /// <summary>
    /// 각 아이템/몬스터의 리스트의 엔트리 값을 ui상에서 계산하여 Reset 시킨다.
    /// </summary>
    public void ResetListUI()
    {
        if (type == (int)BOOK_TYPE.ITEM)
        {
            int cur_avatar_class = (int)SingletonBase<GameDataMng>.Inst.cur_avatar_class;
            if (ui_item_table)
            {
                // valuecount is only updated when the nested key path exists. Otherwise the table
                // keeps its previous count.
                if (tb_item_books != null && tb_item_books.ContainsKey(item_category) && tb_item_books[item_category].ContainsKey(cur_avatar_class) && tb_item_books[item_category][cur_avatar_class].ContainsKey(m_nSoul))
                {
                    ui_item_table.valuecount = tb_item_books[item_category][cur_avatar_class][m_nSoul].Count;
                }
                // The position is fully reset so the reused cells scroll back to the top.
                ResetTable(ui_item_table, true);
            }
        }
        else if (type == (int)BOOK_TYPE.MONSTER)
        {
            if (ui_monster_table)
            {
                if (tb_monster_books != null && tb_monster_books.ContainsKey(monster_category))
                {
                    ui_monster_table.valuecount = tb_monster_books[monster_category].Count;
                }
                ResetTable(ui_monster_table, true);
            }
        }
    }

    /// <summary>
    /// 에디터에서 리스트를 다시 설정할 것인가.
    /// </summary>
    /// <param name="_table"></param>
    /// <param name="bReset"></param>
    public void ResetTable(UIReuseTable _table, bool bReset)
    {
        if (_table == null)
            return;

        if( bReset )
            _table.ResetPosition();
        else
            _table.Reposition();
    }

    /// <summary>
    /// 아이템 도감 ToggleTab 변경 시
    /// </summary>
    public void OnItemChangeToggle()
    {
        ResetItemList();
    }

    /// <summary>
    /// 몬스터 도감 ToggleTab 변경 시
    /// </summary>
    public void OnMonsterChangeToggle()
    {
        ResetMonsterList();
    }

    /// <summary>
    /// 아이템 도감 영혼 단계 변경 시 
    /// </summary>
    /// <param name="ui_popup_list"></param>
    public void OnValueChange( UIPopupList ui_popup_list )
    {
        if( ui_popup_list )
        {
            // Soul levels are 1-based: the position of the chosen entry in the popup list plus
            // one, so the first entry maps to soul level 1 and the value matches the grade keys
            // built from dwReqSoul in SetBookList.
            m_nSoul = ui_popup_list.items.IndexOf(ui_popup_list.value) + 1;
            ResetItemList();
        }
    }

    /// <summary>
    /// 캐릭터 정보 Toggle 중 몬스터와 아이템 도감을 구분 하여 맵핑 데이터를 생성 시 
    /// </summary>
    public void OnChangeToggle()
    {
        if (ui_toggle_tab == null)
            return;

        int index = ui_toggle_tab.GetUIToggleChecked();

        if (index < 0)
            return;

        // Toggle index 0 maps to MONSTER (1) and index 1 maps to ITEM (2). A negative index means
        // nothing is checked, and the tab is left unchanged.
        main_tab = (index + 1);

        // The list reset is deferred by a short Invoke rather than run inline, so it runs after
        // this toggle change has finished. The count label updates immediately.
        Invoke( "ResetListUI" , 0.01f );
        ResetCountUI(type);

        SetFocusCharacter();

        bool   is_item_book = ( index == 0 ) ? false : true;

        if( is_item_book )
            StartCoroutine( AvatarEquip() );
    }

    /// <summary>
    /// 몬스터 리스트 Reset
    /// </summary>
    private void ResetMonsterList()
    {
        if (ui_monster_toggle_tab == null)
            return;

        int index = ui_monster_toggle_tab.GetUIToggleChecked();

        if (index < 0)
            return;

        monster_tab = (index + 1);

        Invoke("ResetListUI", 0.01f);

        // Open detail popups are closed because they may describe an entry that is no longer in
        // the list.
        for (int i = 0; i < ui_book_popups.Length; ++i)
        {
            if (ui_book_popups[i] && ui_book_popups[i].gameObject.activeSelf)
            {
                ui_book_popups[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 아이템 리스트 Reset
    /// </summary>
    private void ResetItemList()
    {
        if (ui_item_toggle_tab == null)
            return;

        int index = ui_item_toggle_tab.GetUIToggleChecked();

        if (index < 0)
            return;

        item_tab = (index + 1);

        Invoke("ResetListUI", 0.01f);

        for (int i = 0; i < ui_book_popups.Length; ++i)
        {
            if (ui_book_popups[i] && ui_book_popups[i].gameObject.activeSelf)
            {
                ui_book_popups[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 도감 몬스터 toggle Change Position with lobby camera
    /// </summary>
    void SetFocusCharacter()
    {
        if (ui_toggle_tab == null)
            return;

        int index = ui_toggle_tab.GetUIToggleChecked();

        if (index < 0)
            return;

        UILobbyCharacter ui_lobby_character = SingletonBase<UIMng>.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);

        if (ui_lobby_character)
        {
            // Focus positions 3 and 4 correspond to the monster and item tabs.
            ui_lobby_character.FocusPosition( 3 + index, ui_character_texture);
        }

        if (ui_character_rotater)
        {
            // The rotater drives the monster model on the monster tab and the avatar on the item
            // tab.
            ui_character_rotater.SetCharacter((index == 0) ? character : avatar);
        }
    }

    /// <summary>
    /// 몬스터/아이템에 대한 등록 된 Book 확인 Size
    /// </summary>
    int GetCurCount(int _type)
    {
        int cur_count = 0;

        switch (_type)
        {
            case (int)BOOK_TYPE.MONSTER:
                for (int i = 0; i < SingletonBase<GameDataMng>.Get.cur_player.monster_book.Count; ++i)
                {
                    // Entries greater than 0 count as collected. Zero marks an empty slot.
                    if (SingletonBase<GameDataMng>.Get.cur_player.monster_book[i] > 0)
                    {
                        ++cur_count;
                    }
                }
                break;
            case (int)BOOK_TYPE.ITEM:
                for (int i = 0; i < SingletonBase<GameDataMng>.Get.cur_player.item_book.Count; ++i)
                {
                    if (SingletonBase<GameDataMng>.Get.cur_player.item_book[i] > 0)
                    {
                        _TABLE_ITEM _tb_item = TableManager.Inst.m_TABLE_ITEM[(uint)SingletonBase<GameDataMng>.Get.cur_player.item_book[i]];
                        if (_tb_item != null)
                        {
                            // Only collected items of the current avatar class count toward the
                            // item total, matching GetMaxCount's class filter.
                            if (_tb_item.dwReqClass == SingletonBase<GameDataMng>.Inst.cur_avatar_class)
                            {
                                ++cur_count;
                            }
                        }
                    }
                }
                break;
        }

        return cur_count;
    }

    /// <summary>
    /// 몬스터/아이템에 대한 전체 Book 갯수 안에 있는 ItemSize 
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    int GetMaxCount(int _type)
    {
        int max_count = 0;

        switch (_type)
        {
            case (int)BOOK_TYPE.MONSTER:
                if ( ui_monster_toggle_tab != null && ui_monster_toggle_tab.ui_toggle != null)
                {
                    for (int i = 1; i <= ui_monster_toggle_tab.ui_toggle.Length; ++i)
                    {
                        if (tb_monster_books != null && (tb_monster_books.ContainsKey(i)))
                        {
                            for (int idx = 0; idx < tb_monster_books[i].Count; ++idx)
                            {
                                _TABLE_BOOK _tb_book = tb_monster_books[i][idx];

                                if (_tb_book == null)
                                    continue;

                                max_count += (int)_tb_book.dwCount;
                            }

                        }
                    }
                }
                break;
            case (int)BOOK_TYPE.ITEM:
                int cur_avatar_class = (int)SingletonBase<GameDataMng>.Inst.cur_avatar_class;
                if (ui_item_toggle_tab != null && ui_item_toggle_tab.ui_toggle != null)
                {
                    for (int i = 1; i <= ui_item_toggle_tab.ui_toggle.Length; ++i)
                    {
                        if (tb_item_books != null && tb_item_books.ContainsKey(i) && tb_item_books[i].ContainsKey(cur_avatar_class))
                        {
                            if (tb_item_books[i][cur_avatar_class].ContainsKey(m_nSoul))
                            {
                                for (int idx = 0; idx < tb_item_books[i][cur_avatar_class][m_nSoul].Count; ++idx)
                                {
                                    _TABLE_BOOK _tb_book = tb_item_books[i][cur_avatar_class][m_nSoul][idx];

                                    if (_tb_book == null)
                                        continue;

                                    max_count += (int)_tb_book.dwCount;
                                }
                            }
                        }
                    }
                }
                // The summed book sizes are multiplied by MAX_SOUL so the total covers every soul
                // level, even though only the selected soul level was summed above. For example,
                // 20 entries with MAX_SOUL of 5 give a maximum of 100.
                max_count *= _TABLE_ITEM.MAX_SOUL;
                break;
        }

        return max_count;
    }

    /// <summary>
    /// Character Delete 
    /// </summary>
    public void RemoveCharacter()
    {
        if( character != null )
        {
            GameObject.Destroy( character.gameObject );
        }
    }

    public void RemoveAvatar()
    {
        if( avatar != null )
        {
            GameObject.Destroy( avatar.gameObject );
        }
    }

    /// <summary>
    /// Free Item에 출력하기 위한 Avatar 원형 객체 생성 ( active 상태는 아님 )
    /// </summary>
    /// <param name="dwPlayerID"></param>
    /// <param name="nAvatarSerial"></param>
    public void SetAvatar(uint dwPlayerID, int nAvatarSerial)
    {
        RemoveAvatar();

        Item _item = SingletonBase<ItemMng>.Inst.GetAvatar(dwPlayerID, nAvatarSerial);

        if (_item == null)
        {
            return;
        }

        UILobbyCharacter ui_lobby_character = SingletonBase<UIMng>.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
        if (ui_lobby_character)
        {
            // The avatar is loaded only when the lobby character UI exists. Otherwise the avatar
            // field stays destroyed.
            avatar = ui_lobby_character.LoadAvatarForBook(_item.avatar_data.nAvatarID, 1);
        }

        SetFocusCharacter();
    }

    /// <summary>
    /// 몬스터 원형 객체 생성 ( active 상태는 아님 ) 
    /// </summary>
    /// <param name="_tb_creature"></param>
    public void SetCharacter(_TABLE_CREATURE _tb_creature)
    {
        // Selecting the monster already shown does nothing. Index 0 at OnEnable forces a reload
        // after RemoveCharacter.
        if (_tb_creature == null || creature_table_index == _tb_creature.dwID)
            return;

        tb_creature = _tb_creature;
        creature_table_index = (int)_tb_creature.dwID;

        //기존의 Character가 있으면 반드시 없앤다
        if (character != null)
        {
            GameObject.Destroy(character.gameObject);
        }

        UILobbyCharacter ui_lobby_character = SingletonBase<UIMng>.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);

        if (ui_lobby_character)
        {
            character = ui_lobby_character.LoadMonsterForBook(creature_table_index, 1);

        }

        if (txt_name)
        {
            txt_name.text = I2.Loc.ScriptLocalization.Get(_tb_creature.szName);
        }

        if (ui_grade_star)
        {
            ui_grade_star.Set(_tb_creature.dwGrade);
        }

        if (ui_change_type)
        {
            ui_change_type.spriteName = _tb_creature.GetChangeTypeSpriteName();
        }

        if (ui_card_texture)
        {
            // The card background depends on the change type: summon and ride have their own
            // cards, and every other type uses the first card.
            string card_path = "UI_PNG/card01.png";

            switch ((_TABLE_CREATURE.CHANGE_TYPE)_tb_creature.dwChangeType)
            {
                case _TABLE_CREATURE.CHANGE_TYPE.SUMMON:
                    card_path = "UI_PNG/card02.png";
                    break;
                case _TABLE_CREATURE.CHANGE_TYPE.RIDE:
                    card_path = "UI_PNG/card03.png";
                    break;
                default:
                    card_path = "UI_PNG/card01.png";
                    break;
            }

            ui_card_texture.mainTexture = SingletonBase<ResourceManager>.Inst.Load<Texture>(card_path);
        }

        StartCoroutine( SetCharacterInfo( _tb_creature ) );

        SetFocusCharacter();
    }

    /// <summary>
    /// 아이템에 대한 캐릭터 파츠 변경
    /// </summary>
    /// <param name="_tb_item"></param>
    public void AvatarPartChange(_TABLE_ITEM _tb_item, bool is_equip)
    {
        UILobbyCharacter.AvatarPartChange(avatar, (int)_tb_item.dwEquipSlot, _tb_item, 0, is_equip);
    }

    /*
     * Callback Function
     * on Reward, update item, update monster
     */
    #region CALLBACK_FUNCTION

    /// <summary>
    /// 몬스터 도감 List Update from Network Call 
    /// </summary>
    public void CallbackUpdateMonsterBook()
    {
        ResetCountUI(type);
        ResetMonsterList();
    }

    /// <summary>
    /// 아이템 도감 List Update from Network Call 
    /// </summary>
    public void CallbackUpdateItemBook()
    {
        ResetCountUI(type);
        ResetItemList();
    }

    /// <summary>
    /// 저장된 도감 보상을 확인 하여 각 획득할 것 일괄 Get
    /// </summary>
    public void CallbackAllReward()
    {
        Invoke("ResetListUI", 0.01f);

        for (int i = 0; i < ui_book_popups.Length; ++i)
        {
            if (ui_book_popups[i] && ui_book_popups[i].gameObject.activeSelf)
            {
                ui_book_popups[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 보상 팝업창으로 출력 후 해당 내용을 reset listUI로 설정
    /// </summary>
    /// <param name="_bookID"></param>
    public void CallbackReward(int _bookID)
    {
        _TABLE_BOOK _table = TableManager.Inst.m_TABLE_BOOK[(uint)_bookID];

        if (_table == null)
            return;

        switch (_table.dwBookType)
        {
            case 1:
                ResetMonsterList();
                break;
            case 2:
                ResetItemList();
                break;
        }

        // dwBookType 1 or 2 selects popup 0 (monster) or popup 1 (item). Any other type would
        // index outside this pairing.
        ui_book_popups[_table.dwBookType-1].Set(_table, true);
        ui_book_popups[_table.dwBookType-1].gameObject.SetActive(true);
    }
    #endregion

    #region ITEM_FUNCTION

    /// <summary>
    /// 인덱스 번호가 들어갈 경우 타입을 읽어들여 아이템 인지 몬스터 인지 선택한다.
    /// </summary>
    /// <param name="_tb_item"></param>
    public void SetSelectItem(_TABLE_ITEM _tb_item)
    {
        uint cur_avatar_class = SingletonBase<GameDataMng>.Inst.cur_avatar_class;

        // The default preview item id is derived from the avatar class. For example, class 2 gives
        // 2 * 1000000 + 111101 = 2111101.
        uint item_id = cur_avatar_class * 1000000 + 111101;

        // With no item given, the default item is treated as equipped.
        bool isEquip = (_tb_item != null) ? IsEquipItem(_tb_item) : true;

        if (_tb_item == null)
            tb_item = TableManager.Inst.m_TABLE_ITEM[item_id];
        else
            tb_item = _tb_item;

        SetSelectItemInfo(tb_item, isEquip);
    }

    /// <summary>
    /// 아이템 정보 Setting Function
    /// </summary>
    /// <param name="_tb_item"></param>
    public void SetSelectItemInfo(_TABLE_ITEM _tb_item, bool isEquip)
    {
        ui_book_popups[1].SetSelectItemInfo(_tb_item, isEquip);
    }

    /// <summary>
    /// 아이템 장착 관련
    /// </summary>
    public void UpdateSelectItemButton()
    {
        ui_book_popups[1].SetBtnState(IsEquipItem(tb_item));
    }

    /// <summary>
    /// 현재 이미 Select Item이 설정한 아이템 인덱스와 같은 경우 true
    /// </summary>
    /// <param name="_tb_item"></param>
    /// <returns></returns>
    public bool IsSelectItem(_TABLE_ITEM _tb_item)
    {
        if (tb_item == null || _tb_item == null)
            return false;

        if (tb_item.dwID == _tb_item.dwID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 현재 이미 Select Monster가 설정한 아이템 인덱스와 같은 경우 
    /// </summary>
    /// <param name="_tb_item"></param>
    /// <returns></returns>
    public bool isSelectMonster(_TABLE_CREATURE _tb_creature)
    {
        if (tb_creature == null || _tb_creature == null)
            return false;

        if (tb_creature.dwID == _tb_creature.dwID)
            return true;

        return false;
    }

    /// <summary>
    /// 현재 장착한 아이템 정보 확인 
    /// </summary>
    /// <param name="_tb_item"></param>
    /// <returns></returns>
    public bool IsEquipItem(_TABLE_ITEM _tb_item)
    {
        // dwEquipSlot is 1-based and must be in 1..9 to index equip_parts.
        if (equip_parts[_tb_item.dwEquipSlot - 1] == _tb_item.dwID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 아이템 장착 해제
    /// </summary>
    /// <param name="_tb_item"></param>
    public void UnEquip(_TABLE_ITEM _tb_item)
    {
        // The slot is cleared before the model part is removed, so IsEquipItem returns false right
        // away.
        equip_parts[_tb_item.dwEquipSlot - 1] = 0;

        UnEquipPart(_tb_item);
    }

    /// <summary>
    /// 아이템 장착
    /// </summary>
    /// <param name="_tb_item"></param>
    public void Equip(_TABLE_ITEM _tb_item)
    {
        // Each slot records one item id, so equipping replaces whatever was in that slot.
        equip_parts[_tb_item.dwEquipSlot - 1] = (int)_tb_item.dwID;

        EquipPart(_tb_item);
    }

    /// <summary>
    /// Set Equip Part
    /// </summary>
    /// <param name="_tb_item"></param>
    void EquipPart(_TABLE_ITEM _tb_item)
    {
        if (_tb_item == null)
            return;

        AvatarPartChange(_tb_item, true);
    }

    /// <summary>
    /// Unset Equip Part 
    /// </summary>
    /// <param name="_tb_item"></param>
    void UnEquipPart(_TABLE_ITEM _tb_item)
    {
        if (_tb_item == null)
            return;

        AvatarPartChange(_tb_item, false);
    }


    /// <summary>
    /// 몬스터 정보 Setting
    /// </summary>
    /// <param name="_tb_creature"></param>
    /// <returns></returns>
    IEnumerator SetCharacterInfo(_TABLE_CREATURE _tb_creature)
    {
        //객체 생성에 1~2 주기가 걸림
        yield return null;
        yield return null;

        //character가 null인 경우 or Ability null 인 경우 out 
        if (character == null || character.info.ability == null)
            yield break;

        ui_book_popups[0].SetSelectMonsterInfo(_tb_creature, character.info.ability);
    }

    /// <summary>
    /// 원본 Avatar에서 장착한 아이템을 가져와 모델링으로 Setting
    /// </summary>
    /// <returns></returns>
    IEnumerator AvatarEquip()
    {
        // This waits one frame so the avatar that was just loaded exists before parts are applied
        // to it.
        yield return null;

        _TABLE_ITEM _tb_item = null;

        // The class default items are loaded only after an avatar change. Otherwise the parts
        // remembered in equip_parts are applied again to the newly loaded avatar model.
        if (isChangeAvatar)
        {
            int index = 0;

            int cur_avatar_class = (int)SingletonBase<GameDataMng>.Inst.cur_avatar_class;

            // 몬스터의 경우 몸통은 0번 
            if (cur_avatar_class != 0)
            {
                // Slot item ids are the class base plus 1 to 9. For example, class 3 tries 3111101
                // through 3111109. Slot ids that have no item row are skipped.
                index = (cur_avatar_class * 1000000) + 111100;

                // Nine candidates match the nine entries of equip_parts, which are indexed by
                // dwEquipSlot - 1.
                for (int i = 1; i < 10; ++i)
                {
                    _tb_item = TableManager.Inst.m_TABLE_ITEM[(uint)(index + i)];
                    if (_tb_item != null)
                    {
                        Equip(_tb_item);
                    }
                }
            }
            isChangeAvatar = false;
        }
        else
        {
            for (int i = 0; i < equip_parts.Length; ++i)
            {
                _tb_item = TableManager.Inst.m_TABLE_ITEM[(uint)equip_parts[i]];
                if (_tb_item != null)
                {
                    Equip(_tb_item);
                }
            }
        }
    }

    /// <summary>
    /// 1. 레벨순 오름차순, 등급순 오름차순
    /// 2. 레벨순 내림차순, 등급순 내림차순
    /// 3. 레벨순 오름차순, 등급순 내림차순
    /// 4. 레벨순 내림차순, 등급순 오름차순
    /// </summary>
    public void OnChangeSortUpAndDown( UIToggle _ui_toggle )
    {
        if( _ui_toggle )
        {
            // The toggle's checked state means ascending, so isHigh (descending order) is its
            // inverse.
            isHigh = !_ui_toggle.value;
        }

        ListSort( isHigh, isGrade );

        ResetItemList();
    }

    public void OnChangeSortType( UIToggle _ui_toggle )
    {
        if( _ui_toggle )
        {
            isGrade = _ui_toggle.value;
        }

        ListSort( isHigh, isGrade );

        ResetItemList();
    }

    public void OnClickDisabledPopup()
    {
        if (ui_book_popups[1] && ui_book_popups[1].gameObject.activeSelf)
        {
            ui_book_popups[1].gameObject.SetActive(false);
        }
    }

    public void OnPopupListChange(UILabel ui_label, UIPopupList ui_popup_list)
    {
        ResetItemList();
    }
    #endregion

    #region 보상 획득 

    /// <summary>
    /// 전체 보상 클릭 
    /// </summary>
    public void OnClickAllReward()
    {
        if( ui_book_reward )
        {
            ui_book_reward.Init();
        }

        if (reward_infos != null)
            reward_infos.Clear();

        //도감의 종류가 아이템인지 몬스터인지에 따라 나누기 
        switch (type)
        {
            //몬스터 도감인 경우
            case (int)BOOK_TYPE.MONSTER:
                //Tab 단위의 몬스터 도감을 가져오기 위해 몬스터 영활카테고리만큼 범위값을 돌림
                if (ui_monster_toggle_tab != null && ui_monster_toggle_tab.ui_toggle != null)
                {
                    // Monster categories are keyed 1..tab count, matching monster_tab = index + 1.
                    for (int i = 1; i <= ui_monster_toggle_tab.ui_toggle.Length; ++i)
                    {
                        //리시트 Dictionary범위의 Null스 검사
                        if (tb_monster_books != null && tb_monster_books.ContainsKey(i))
                        {
                            for (int idx = 0; idx < tb_monster_books[i].Count; ++idx)
                            {
                                _TABLE_BOOK _tb_book = tb_monster_books[i][idx];

                                if (_tb_book == null)
                                    continue;

                                //획득 타입 점수, 영혼 수, 사냥 횟수
                                if (_tb_book.dwRewardType < 4)
                                {
                                    AddRewardInfo(_tb_book, SingletonBase<GameDataMng>.Get.cur_player.monster_book);
                                }
                            }
                        }
                    }
                }
                break;
            //아이템 도감인경우
            case (int)BOOK_TYPE.ITEM:
                int cur_avatar_class = (int)SingletonBase<GameDataMng>.Inst.cur_avatar_class;
                if (ui_item_toggle_tab != null && ui_item_toggle_tab.ui_toggle != null)
                {
                    for (int i = 1; i <= ui_item_toggle_tab.ui_toggle.Length; ++i)
                    {
                        // Unlike the count and sort, which use the selected soul level, the bulk
                        // claim scans every soul level from 1 to MAX_SOUL.
                        for (int soul = 1; soul <= _TABLE_ITEM.MAX_SOUL; ++soul)
                        {
                            if (tb_item_books != null && tb_item_books.ContainsKey(i) && tb_item_books[i].ContainsKey(cur_avatar_class))
                            {
                                if (tb_item_books[i][cur_avatar_class].ContainsKey(soul))
                                {
                                    for (int idx = 0; idx < tb_item_books[i][cur_avatar_class][soul].Count; ++idx)
                                    {
                                        _TABLE_BOOK _tb_book = tb_item_books[i][cur_avatar_class][soul][idx];

                                        if (_tb_book == null)
                                            continue;

                                        //획득 타입에 대한 분기
                                        if (_tb_book.dwRewardType < 4)
                                        {
                                            AddRewardInfo(_tb_book, SingletonBase<GameDataMng>.Get.cur_player.item_book);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;
        }

        BookAllReward();
    }


    /// <summary>
    /// 도감관련 일괄 보상 Function
    /// </summary>
    private void BookAllReward()
    {
        if (reward_infos != null && reward_infos.Count > 0)
        {
            int idx = 0;
            // At most 50 book ids are sent per request. Any extra earned rewards are not included,
            // and unused slots stay 0.
            int[] reward_array = new int[50];

            foreach (_TABLE_BOOK _reward_info in reward_infos.Values)
            {
                if (_reward_info == null)
                    continue;

                // This stops at the array capacity, so a later claim is needed for anything beyond
                // 50.
                if (idx >= reward_array.Length)
                    break;

                reward_array[idx] = (int)_reward_info.dwID;
                ++idx;
            }

            SingletonBase<SocketMng>.Inst.PacketManager.Send_Book_All_Reward(reward_array);
        }
        else
        {
            //보상 획득 할게 없는 경우, Button 동작이 이루어지면 안됨
            string message_text = I2.Loc.ScriptLocalization.Get("NotCorrectBook");
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(message_text);
        }
    }

    /// <summary>
    /// 성공적인 보상 획득 값을 입력받음
    /// </summary>
    /// <param name="_tb_book"></param>
    void AddRewardInfo(_TABLE_BOOK _tb_book, List<int> _books)
    {
        int value = 0;
        // A book is complete only when every one of its dwCount item ids appears in the player's
        // book list. Duplicated ids in the list still count once per id checked.
        for (int i = 0; i < _tb_book.dwCount; ++i)
        {
            if (_books.Contains((int)_tb_book.dwItemID[i]))
            {
                ++value;
            }
        }

        //몬스터/아이템 도감의 인원 Max Size와 플레이어 몬스터 도감 집계와 도감 끊 횟수가 같아 보상 획득을 받아도 괜찮은 경우
        if (value == _tb_book.dwCount)
        {

            //플레이어가 보상 받을 도감이 있는지 확인
            bool isReward = SingletonBase<GameDataMng>.Inst.my_player.book_reward.Contains((int)_tb_book.dwID);

            //보상조건 - 몬스터, 아이템 도감에 모두 있고 서버로 부터 받는데있어 flag값으로 인지 확인
            if (!isReward)
            {
                // Keys are book ids, so each book is added at most once per click. reward_infos is
                // cleared at the start of OnClickAllReward.
                reward_infos.Add(_tb_book.dwID, _tb_book);
            }
        }
    }

    /// <summary>
    /// Send Reward Packet
    /// </summary>
    /// <param name="_tb_book"></param>
    void SendRewardPacket(_TABLE_BOOK _tb_book)
    {
        SingletonBase<SocketMng>.Inst.PacketManager.Send_Book_Reward((int)_tb_book.dwID);
    }
    #endregion

    void Update()
    {

    }

    /// <summary>
    /// Sorting the Book List
    /// </summary>
    /// <param name="_isHigh"></param>
    /// <param name="_isGrade"></param>
    private void ListSort( bool _isHigh , bool _isGrade )
    {
        int cur_avatar_class = (int)SingletonBase<GameDataMng>.Inst.cur_avatar_class;

        Dictionary<int, Dictionary<int, Dictionary<int, List<_TABLE_BOOK>>>>.Enumerator iter
            = tb_item_books.GetEnumerator();
        while( iter.MoveNext() )
        {
            if( !tb_item_books[ iter.Current.Key ].ContainsKey( cur_avatar_class ) || !tb_item_books[ iter.Current.Key ][ cur_avatar_class ].ContainsKey( m_nSoul ) )
                continue;

            List<_TABLE_BOOK> list = tb_item_books[ iter.Current.Key ][ cur_avatar_class ][ m_nSoul ];

            // Only the list for the current avatar class and selected soul level is sorted in
            // place, so changing class or soul level later leaves other lists in their earlier
            // order until ListSort runs again.
            list.Sort( delegate ( _TABLE_BOOK a , _TABLE_BOOK b )
            {
                // Both entries are compared by the item of their first dwItemID. The comparison
                // dereferences the looked-up items directly, so every book in these lists must
                // resolve to an item row.
                _TABLE_ITEM tb_item_a = TableManager.Inst.m_TABLE_ITEM[a.dwItemID[ 0 ]];
                _TABLE_ITEM tb_item_b = TableManager.Inst.m_TABLE_ITEM[b.dwItemID[ 0 ]];

                // 아이템 인덱스 Sort by grade and require soul point 
                if( _isGrade )
                {
                    if( tb_item_b.dwGrade == tb_item_a.dwGrade )
                    {
                        if( _isHigh )
                        {
                            return tb_item_b.dwReqSoul.CompareTo( tb_item_a.dwReqSoul );
                        }
                        return tb_item_a.dwReqSoul.CompareTo( tb_item_b.dwReqSoul );
                    }
                    else
                    {
                        if( _isHigh )
                        {
                            return tb_item_b.dwGrade.CompareTo( tb_item_a.dwGrade );
                        }
                        return tb_item_a.dwGrade.CompareTo( tb_item_b.dwGrade );

                    }
                }
                else
                {
                    if( tb_item_a.dwReqSoul == tb_item_b.dwReqSoul )
                    {
                        if( _isHigh )
                        {
                            return tb_item_b.dwGrade.CompareTo( tb_item_a.dwGrade );
                        }
                        return tb_item_a.dwGrade.CompareTo( tb_item_b.dwGrade );

                    }
                    else
                    {
                        if( _isHigh )
                        {
                            return tb_item_b.dwReqSoul.CompareTo( tb_item_a.dwReqSoul );
                        }
                        return tb_item_a.dwReqSoul.CompareTo( tb_item_b.dwReqSoul );
                    }
                }
            } );
        }
    }
}

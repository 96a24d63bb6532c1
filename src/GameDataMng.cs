using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using Newtonsoft.Json;

// 게임 데이터 관리
public class GameDataMng : SingletonBase<GameDataMng>
{
    public enum GAME_STATE
    {
        NONE = 0,
        AGORA = 1,
        STAGE = 2,
        STAGE_PARTY = 3,
        PVP = 4,
        SIEGE = 5,
        FIELD = 6,
        CHARACTER_CREATE = 7,
    }

    public  double                      server_time_gap = -10800f;
    public DateTime cur_server_time
    {
        get { return DateTime.Now.AddSeconds(server_time_gap); }
    }
    // 소셜 매니저
    public	MgSocialMng				mSocialMng;
    // 친구 정보 매니저
    public	FriendInfoMng			mFriendInfoMng;
    // 길드 정보 매니저
    public	GuildInfoMng 			mGuildInfoMng;
    // 패키지 정보 매니저
    public	PackageInfoMng			mPackageInfoMng;
    // 이벤트 스케줄 매니저
    public	EventScheduleMng		mEventScheduleMng;
    // 슬라이드 팝업
    public	SlidePopupMng			mSlidePopupMng;
    // 텍스쳐 다운로드 매니저
    public	DownloadTextureMng		mTextureMng;
    // 공지 및 채팅 정보 리스트
    public	ChatInfoMng				mChatInfoMng;
    // 길드전 정보 리스트
    public GuildWarInfoMng          mGuildWarInfoMng;

    // 게임 상태
    public static    GAME_STATE game_state_prev { get; private set; }
    public static    GAME_STATE game_state_curr { get; private set; }
    public static    GAME_STATE game_state
    {
        get { return game_state_curr; }
        set
        {
            if (game_state_curr != value)
            {
                game_state_prev = game_state;
                game_state_curr = value;
            }
        }
    }

    public FriendInfoMng.FriendType mVisitType { get; set; }

    public JalbeRix.Enum.eEVENTTIME    eEventTime;                                     // 이벤확인시간

    // 유저 아이디들
    public ObscuredUInt             my_player_id;                                   // 자기 자신 플레이어 아이디
    public ObscuredUInt             cur_player_id;                                  // 현재 플레이어 아이디
    public ObscuredUInt             enemy_player_id;                                // 상대 플레이어 아이디(pvp 전용)

    public int                      saveChannel;
    public int                      territoryNum;

    [JsonIgnore]
    public GameDataStruct._PLAYER_DATA my_player
    {
        get
        {
            GameDataStruct._PLAYER_DATA player_data = null;
            players.TryGetValue((uint)my_player_id, out player_data);
            return player_data;
        }
    }

    [JsonIgnore]
    public GameDataStruct._PLAYER_DATA cur_player
    {
        get
        {
            GameDataStruct._PLAYER_DATA player_data = null;
            players.TryGetValue((uint)cur_player_id, out player_data);
            return player_data;
        }
    }

    [JsonIgnore]
    public GameDataStruct._PLAYER_DATA enemy_player
    {
        get
        {
            GameDataStruct._PLAYER_DATA player_data = null;
            players.TryGetValue((uint)enemy_player_id, out player_data);
            return player_data;
        }
    }

    public _TABLE_VIP               my_vip_info     { get { return my_player.GetVIPTable(); } }
    public _TABLE_VIP               cur_vip_info    { get { return cur_player.GetVIPTable(); } }

    // observer - 본인 시점에서 출력(1) or 타 유저의 시점에서 출력(0)
    public bool                     is_observer { get { return (int)cur_observer == 1; } }
    public ObscuredInt              cur_observer    = (ObscuredInt)0;

    // party 아이디 저장
    public ObscuredInt              cur_party_id    = (ObscuredInt)1;

    // 보스 드롭테이블 아이템 리스트 
    public JalbeRix.Struct._REWARD     BossDropItem = new JalbeRix.Struct._REWARD();

    // 스테이지 드롭테이블 아이템 리스트 
    public JalbeRix.Struct._REWARD[]   DropItem = new JalbeRix.Struct._REWARD[4];
            
    // 스테이지 보상 아이템 리스트
    public JalbeRix.Struct._REWARD[]   Reward = new JalbeRix.Struct._REWARD[3];

    // 접속자
    public Dictionary<uint, GameDataStruct._PLAYER_DATA> players = new Dictionary<uint, GameDataStruct._PLAYER_DATA>();

    public GameDataStruct.FRIEND_COMPANION_INFO friend_companion_info = new GameDataStruct.FRIEND_COMPANION_INFO();

    public ObscuredInt              SaveChatType    = (ObscuredInt)0;

    // 저장용
    [JsonIgnore]
    public string                   str_RecChatWhisperName;

    public ObscuredBool             isPackageOpen   = (ObscuredBool)false;          // 패키지 데이터가 갱신
    public ObscuredBool             isCommunionAlarm = (ObscuredBool)false;         // 교류 권유 알람

    // 이어하기 시 스킵
    public ObscuredBool             is_fast_start;                                  // 이어하기 시작
    // 입장 시 스킵
    public ObscuredBool             is_fast_agora;                                  // 다른 유저 가서 시작
    public ObscuredBool             is_fast_pvp;                                    // 다른 유저 와서 시작

    public ObscuredBool             is_last_stage;                                  // 마지막 스테이지 도착
    public ObscuredBool             is_game_start;                                  // 게임 시작
    public ObscuredBool             is_game_end;                                    // 게임 종료
    public ObscuredBool             is_levelup;                                     // 레벨업

    public ObscuredBool             IsMyLobby       = (ObscuredBool)true;           // 아고라 재진입 시 마이 로비 판단용
    public ObscuredBool             IsReturnLobby   = (ObscuredBool)true;           // 메인 화면으로 되돌아 왔는지 판별


    // 스테이지 플레이 키
    public ObscuredUInt             dwPlayKey;
    public ObscuredBool             isEnterQuest    = (ObscuredBool)false;          // 입장 가능한 상황인지 확인

    // 게임에 적용하는 스테이지의 데이터 테이블
    public ObscuredUInt             stage_table_index;
    public ObscuredUInt             multi_play_stage_table_index;
    public ObscuredUInt             zone_type;

    // 여신의 가호
    public ObscuredInt              nTicketType;                                    // 현재 사용가능한 가호 타입

    //기능성 소비아이템
    public int[]                    nUseUtility     = new int[3];                   // 보상 아이템 서버에서 받아온 값 기준, 사용여부

    public ObscuredInt              nUseUtilityGold;                                // 기능성 소비 아이템 사용 전체 골드

    public ObscuredInt              stage_exp;                                      // 스테이지 경험치 표시용
    public ObscuredInt              stage_gold;                                     // 스테이지 골드 표시용

    public float                    agora_camera_zoom = 0;                          // 아고라 컬링때문에 카메라 포지션 복귀를 위한 변수
    public Vector3                  agora_camera_angle;                             // 아고라 컬링때문에 카메라 각도 복귀를 위한 변수

    // 필드 보스 전당
    List<JsonStruct.FieldRank>      field_ranks             = null;

    public bool                     m_bIsWishPondOpen;
    public bool                     m_bClickEvent;

    public JsonStruct.DailyReward   m_DailyReward = new JsonStruct.DailyReward();

    public bool                     is_tutorial
    {
        get { return (int)my_player.tutorial_type < 49 && my_player.user_data.nTutorial[(int)my_player.tutorial_type] < 1; }
    }

    // 텔로스 이용권
    public bool                     is_free_item
    {
        get { return my_player != null && my_player.is_free_item; }
    }
    public bool                     is_free_monster
    {
        get { return my_player != null && my_player.is_free_monster; }
    }

    // 운세뽑기 남은 시간이 바뀔 때 호출되는 핸들러
    public delegate void RouletteUpdateHandler();
    public RouletteUpdateHandler On_RouletteUpdate;

    // 제한판매 남은 시간 - 샵 index에 따른 남은 횟수
    public delegate void OnLimitCountUpdate( int limit_count );
    public MultiKeyDictionary<int, OnLimitCountUpdate> On_LimitCountUpdate = new MultiKeyDictionary<int, OnLimitCountUpdate>();

    // vip 상품 구매 정보 - 샵 index에 따른 구매 횟수
    public delegate void OnVipCountUpdateHandler(int buy_count);
    public MultiKeyDictionary<int, OnVipCountUpdateHandler> On_VipCountUpdate = new MultiKeyDictionary<int, OnVipCountUpdateHandler>();

    public delegate void TicketUpdateHandler(int nTicket);
    public TicketUpdateHandler On_TicketUpdate;

    public delegate void FreeItemUpdateHandler();
    public FreeItemUpdateHandler On_FreeItemUpdate;

    public delegate void FreeMonsterUpdateHandler();
    public FreeMonsterUpdateHandler On_FreeMonsterUpdate;

    public delegate void ArenaTicketUpdateHandler(int nArenaID, int nTicket);
    public ArenaTicketUpdateHandler On_ArenaTicketUpdate;

    public delegate void StageExpChangeHandler();
    public StageExpChangeHandler On_StageExpChange;

    public delegate void StageGoldChangeHandler();
    public StageGoldChangeHandler On_StageGoldChange;

    public enum MAIL_TAB_TYPE
    {
        MTT_EVENT = 0,
        MTT_HAERT = 1,
        MTT_GACHA = 2,
        MTT_GIFT = 3,
        MTT_MAX = 4,
    }

    // 메일함
    public List<JsonStruct.Mail>[] m_Mails = new List<JsonStruct.Mail>[13];

    public void AddMail( JsonStruct.Mail mail, bool new_image = true )
    {
        if (mail != null && !mail.IsExpire())
        {
            m_Mails[(int)mail.mailtype].Add(mail);
        }

        if (new_image)
        {
            UINewImage.ProcessAll(UINewImage.TYPE.MAIL);
        }
    }

    public void AddMails( JsonStruct.Mail[] mails, bool new_image = true )
    {
        for( int i = 0; i < mails.Length; i++ )
        {
            AddMail(mails[i], false);
        }

        if (new_image)
        {
            UINewImage.ProcessAll(UINewImage.TYPE.MAIL);
        }
    } // end AddMails()

    public void RemoveMail( uint mail_id, bool new_image = true )
    {
        for( int i = 0; i < m_Mails.Length; i++ )
        {
            m_Mails[i].RemoveAll( x => x.mailid == mail_id );
        }

        if (new_image)
        {
            UINewImage.ProcessAll(UINewImage.TYPE.MAIL);
        }
    } // end RemoveMaill()

    public void RemoveMails( uint[] mail_ids, bool new_image = true )
    {
        for( int i = 0; i < mail_ids.Length; i++ )
        {
            uint    mail_id = mail_ids[i];
            if (mail_id == 0) continue;

            RemoveMail(mail_id, false);
        }

        if (new_image)
        {
            UINewImage.ProcessAll(UINewImage.TYPE.MAIL);
        }
    } // end RemoveMails()

    public void ClearMails( bool new_image = true )
    {
        if (m_Mails == null) return;

        for( int i = 0; i < 13; i++ )
        {
            if (m_Mails[i] != null)
            {
                m_Mails[i].Clear();
            }
        }

        if (new_image)
        {
            UINewImage.ProcessAll(UINewImage.TYPE.MAIL);
        }
    } // end ClearMails()

    // 업적 재갱신
    public void ReflashAchievement(GameDataStruct._PLAYER_DATA player_data)
    {
        if (mSocialMng == null) return;

        if (player_data == null)
        {
            if (my_player == null) return;
            player_data = my_player;
        }

        Dictionary<int, JalbeRix.Struct._QUEST_DATA> quest_datas = player_data.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT);

        if (quest_datas != null)
        {
            foreach (JalbeRix.Struct._QUEST_DATA quest_data in quest_datas.Values)
            {
                if (quest_data == null || quest_data.nQuestID < 1) continue;

                _TABLE_QUEST quest = TableManager.Inst.m_TABLE_QUEST.Find((UInt32)quest_data.nQuestID);
                if (quest == null) continue;

                AchievementsManager.Inst.SetAchievement(quest.szAchievementKey, quest_data.nState, quest_data.nCount[0], true);
            }
        }
    }

    public void ReflashAllAchievement( GameDataStruct._PLAYER_DATA player_data )
    {
        if (mSocialMng == null || player_data == null) return;

        Dictionary<int, JalbeRix.Struct._QUEST_DATA> quest_datas = player_data.GetQuestDatas(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ACHIEVEMENT);

        if (quest_datas != null)
        {
            foreach (JalbeRix.Struct._QUEST_DATA quest_data in quest_datas.Values)
            {
                if (quest_data == null) continue;

                _TABLE_QUEST quest = null;
                for (UInt32 nQuestID = (UInt32)quest_data.nQuestID; nQuestID != 0; )
                {
                    if (nQuestID < 1) break;

                    quest = TableManager.Inst.m_TABLE_QUEST.Find((UInt32)nQuestID);
                    if (quest == null) break;

                    AchievementsManager.Inst.SetAchievement(quest.szAchievementKey, quest_data.nState, quest_data.nCount[0], true);
                    if (quest.dwShowComboID == nQuestID) break;
                    nQuestID = quest.dwShowComboID;
                }
            }
        }
    }

    // 유저 초기화
    public void Init_CUR_USER_DATA()
    {
        if (cur_player == null) return;

        cur_player.Init();

        cur_party_id    = (ObscuredInt)1;
        cur_player_id   = (ObscuredUInt)cur_player.user_data.dwPlayerID;

        if (my_player_id == cur_player_id)
        {
            SingletonBase<OptionMng>.Inst.Party_Invite          = cur_player.user_data.OptionData.nInviteFlag;
            SingletonBase<Notification>.Inst.UserId             = cur_player.nick_name;
            SingletonBase<Notification>.Inst.SetNotificationsEnabled(true);

#if !DISABLE_3RD_PARTY
            Crittercism.SetUsername(cur_player.nick_name);
#endif
        }

        if( SingletonBase<ItemMng>.Get != null )
        {
            SingletonBase<ItemMng>.Get.Init();
        }
    }

    // ---------------------------------------------------------
    // 유저 정보 초기화
    public void Init_USER_DATA(JalbeRix.Struct._USER_DATA user_data)
    {
        if (!players.ContainsKey(user_data.dwPlayerID)) {
            players[user_data.dwPlayerID] = new GameDataStruct._PLAYER_DATA();
        }

        players[user_data.dwPlayerID].user_data = user_data;
        cur_player_id           = (ObscuredUInt)user_data.dwPlayerID;

        Init_CUR_USER_DATA();


        if (my_player_id == user_data.dwPlayerID)
        {
            if (SingletonBase<SocketMng>.Inst.behaviorState == SocketMng.BehaviorState.OpenGame)
            {
                ReflashAllAchievement(cur_player);
            }
            else
            {
                ReflashAchievement(cur_player);
            }
        }
    }

    public void Init_USER_DATA(JsonStruct._data js_user_data)
    {
        if (js_user_data == null) return;

        cur_player_id = (ObscuredUInt)js_user_data.playerid;
        Add_USER_DATA(js_user_data, false, false);

        Init_CUR_USER_DATA();
    }

    public void Add_SIMPLE_USER_DATA(JsonStruct.SimpleFriendInfo js_user_data)
    {
        if (js_user_data == null || js_user_data.playerid == my_player_id) return;

        uint identifier = js_user_data.playerid;

        if (players.ContainsKey(identifier)) return;

        players[identifier] = new GameDataStruct._PLAYER_DATA();

        GameDataStruct._PLAYER_DATA player_data = players[identifier];
        if (player_data == null) return;

        player_data.user_data.dwPlayerID = js_user_data.playerid;
        player_data.NickName = js_user_data.nickname;
    }

    public void Add_USER_STAGE_DATA(JsonStruct.SimpleFriendStageInfo js_stage_data)
    {
        if (js_stage_data == null) return;

        GameDataStruct._PLAYER_DATA player_data = null;
        players.TryGetValue(js_stage_data.playerid, out player_data);
        if (player_data == null) return;

        player_data.user_data.TeamData[js_stage_data.teamid].nAvatar = js_stage_data.serial;

        if (player_data.GetAvatar(js_stage_data.serial) == null)
        {
            JalbeRix.Struct._AVATAR_DATA avatar = new JalbeRix.Struct._AVATAR_DATA();
            avatar.nAvatarID    = js_stage_data.avatarid;
            avatar.nLevel       = js_stage_data.level;
            avatar.nSerial      = js_stage_data.serial;

            player_data.Add_Avatar_Data(avatar);
        }

        JalbeRix.Struct._STAGE_DATA stage_data = new JalbeRix.Struct._STAGE_DATA();
        js_stage_data.TO_STAGE_DATA(ref stage_data);

        player_data.Add_Stage_Data(js_stage_data.serial, stage_data);
    }

    // 유저 정보 추가
    public void Add_USER_DATA(JsonStruct._data js_user_data, bool init, bool item_add)
    {
        if (js_user_data == null || js_user_data.playerid == my_player_id) return;

        uint identifier = js_user_data.playerid;

        if (players.ContainsKey(identifier))
        {
            Del_USER_DATA(identifier);
        }

        players[identifier] = new GameDataStruct._PLAYER_DATA();

        GameDataStruct._PLAYER_DATA player_data = players[identifier];
        if (player_data == null) return;

        JalbeRix.Struct._USER_DATA    user_data = player_data.user_data;
        if( user_data == null ) return;

        // js 데이터 변환
        js_user_data.TO_USER_DATA(ref user_data);

        if (init)
        {
            player_data.Init();
        }

        if (item_add)
        {
            SingletonBase<ItemMng>.Inst.Add_USER_DATA(player_data.user_data);
        }

        GameDataStruct.MULTI_PLAY_PLAYER_DATA   player_data_in = GetMultiPlayPlayerData(identifier);
        if( player_data_in != null )
        {
            player_data_in.team_id          = player_data.cur_team_id;
            player_data_in.avatar_id        = player_data.cur_avatar_id;
            player_data_in.avatar_level     = player_data.cur_avatar_level;
        }
    } // end Add_USER_DATA()

    // 유저 정보 추가 - 머드콜 파티 전용
    public void Add_USER_DATA(JalbeRix.Struct._MULTIPLAY_PLAYER_DATA multi_player_data, bool init)
    {
        if (multi_player_data == null || multi_player_data.dwPlayerID == my_player_id) return;

        uint identifier = multi_player_data.dwPlayerID;

        if (players.ContainsKey(identifier)) {
            Del_USER_DATA(identifier);
        }

        players[identifier] = new GameDataStruct._PLAYER_DATA();

        GameDataStruct._PLAYER_DATA player_data = players[identifier];
        if (player_data == null) return;

        JalbeRix.Struct._USER_DATA user_data = player_data.user_data;
        if (user_data == null) return;

        // js 데이터 변환
        user_data.szNickName    = multi_player_data.szNickName;

        user_data.dwPlayerID    = identifier;
        user_data.nUtility      = multi_player_data.nUtility;
        user_data.nRandomUtility= multi_player_data.nRandomUtility;
        user_data.nTeam         = multi_player_data.nTeam;

        user_data.TeamData[user_data.nTeam] = multi_player_data.TeamData;
        user_data.AvatarData[0] = multi_player_data.AvatarData;

        for (int i = 0; i < multi_player_data.MonsterData.Length; ++i)
        {
            user_data.MonsterData[i] = multi_player_data.MonsterData[i];
        }

        for (int i = 0; i < multi_player_data.CostumeData.Length; ++i)
        {
            user_data.CostumeData[i] = multi_player_data.CostumeData[i];
        }

        for (int i = 0; i < multi_player_data.ItemData.Length; ++i)
        {
            user_data.ItemData[i] = multi_player_data.ItemData[i];
        }

        user_data.GuildData = multi_player_data.GuildData;
        user_data.FormationData = multi_player_data.FormationData; 

        if (init)
        {
            player_data.Init();

            SingletonBase<ItemMng>.Inst.Add_USER_DATA(player_data.user_data);
        }
    }

    public void Add_USER_DATA(JalbeRix.Struct._SIEGEWAR_PLAYER siege_player, bool init)
    {
        if (siege_player == null || siege_player.dwPlayerID == my_player_id) return;

        uint identifier = siege_player.dwPlayerID;

        if (players.ContainsKey(identifier))
        {
            Del_USER_DATA(identifier);
        }

        players[identifier] = new GameDataStruct._PLAYER_DATA();

        GameDataStruct._PLAYER_DATA player_data = players[identifier];
        if (player_data == null) return;

        JalbeRix.Struct._USER_DATA user_data = player_data.user_data;
        if (user_data == null) return;

        user_data.szNickName = siege_player.szNickName;

        user_data.dwPlayerID = identifier;
        user_data.nTeam = 0;
        user_data.nTeamMax = siege_player.nTeamMax;
        user_data.TeamData[0].nAvatar = siege_player.SiegeWarData.SiegeWarDefence[0].nMemberSerial[0];
        user_data.ArenaData[0].nArenaID = UINewStageList.GetStageTableIndex(5, -1, -1, 0);
        user_data.ArenaData[0].nRaking = siege_player.nRanking;

        user_data.SiegeWarData = siege_player.SiegeWarData;
        user_data.SiegeWarData.SiegeWarStorage.nGold = siege_player.nSiegeGold;
        user_data.SiegeWarData.SiegeWarStorage.nJewel = siege_player.nSiegeJewel;
        user_data.AvatarData = siege_player.AvatarData;
        user_data.MonsterData = siege_player.MonsterData;
        user_data.CostumeData = siege_player.CostumeData;
        user_data.ItemData = siege_player.ItemData;
        user_data.SiegeTrapData = siege_player.SiegeTrapData;
        user_data.SiegeGuardData = siege_player.SiegeGuardData;

        if (init)
        {
            player_data.Init();

            SingletonBase<ItemMng>.Inst.Add_USER_DATA(player_data.user_data);
        }
    }

    public void Add_USER_DATA(JalbeRix.Struct._GUILDWAR_PLAYER Guildwar_player, bool init)
    {
        if (Guildwar_player == null || Guildwar_player.dwPlayerID == my_player_id) return;

        uint identifier = Guildwar_player.dwPlayerID;

        if (players.ContainsKey(identifier))
        {
            Del_USER_DATA(identifier);
        }

        players[identifier] = new GameDataStruct._PLAYER_DATA();

        GameDataStruct._PLAYER_DATA player_data = players[identifier];
        if (player_data == null) return;

        JalbeRix.Struct._USER_DATA user_data = player_data.user_data;
        if (user_data == null) return;

        user_data.szNickName = Guildwar_player.szNickName;

        user_data.dwPlayerID = identifier;
        user_data.nTeam = 0;
        user_data.nTeamMax = Guildwar_player.nTeamMax;
        user_data.TeamData[0].nAvatar = Guildwar_player.GuildWarDefenceTeamData[0].nMemberSerial[0];
        user_data.ArenaData[0].nArenaID = UINewStageList.GetStageTableIndex(6, -1, -1, 0);
        user_data.ArenaData[0].nRaking = 0;

        user_data.AvatarData = Guildwar_player.AvatarData;
        user_data.MonsterData = Guildwar_player.MonsterData;
        user_data.CostumeData = Guildwar_player.CostumeData;
        user_data.ItemData = Guildwar_player.ItemData;
        user_data.GuildwarData.GuildWarAttackTeam = Guildwar_player.GuildWarAttackTeamData;
        user_data.GuildwarData.GuildwarDefenceTeam = Guildwar_player.GuildWarDefenceTeamData;

        if (init)
        {
            player_data.Init();

            SingletonBase<ItemMng>.Inst.Add_USER_DATA(player_data.user_data);
        }
    }

    // 유저 정보 삭제
    public void Del_USER_DATA(uint player_id)
    {
        if (!players.ContainsKey(player_id)) return;

        GameDataStruct._PLAYER_DATA player_data = players[player_id];
        if (player_data == null) return;

        SingletonBase<ItemMng>.Inst.Del_USER_DATA(player_data.user_data);
        players.Remove(player_id);
    }

    public GameDataStruct._PLAYER_DATA  GetPlayerData(uint player_id)
    {
        if (players.ContainsKey(player_id))
        {
            return players[player_id];
        }

        return null;
    }

    public bool IsGmPlayer(uint player_id)
    {
        GameDataStruct._PLAYER_DATA player_data = GetPlayerData(player_id);
        return player_data != null ? player_data.is_gm : false;
    }

    //팀 id
    public int GetPlayerTeamID( uint player_id )
    {
        int nTeam = 0;

        GameDataStruct._PLAYER_DATA player_data = GetPlayerData(player_id);

        if( player_data != null )
        {
            nTeam = player_data.cur_team_id;
        }

        return nTeam;
    }

    // 닉네임 얻어오기
    public string GetPlayerNickName( uint player_id )
    {
        GameDataStruct._PLAYER_DATA player_data = GetPlayerData(player_id);
        if (player_data != null)
        {
            return player_data.nick_name;
        }
        return string.Empty;
    }

    [JsonIgnore]
    public GameDataStruct.MULTI_PLAY_DATA   multi_play_data = new GameDataStruct.MULTI_PLAY_DATA();

    [JsonIgnore]
    public GameDataStruct.MULTI_PLAY_PLAYER_DATA cur_channel_player_data
    {
        get { return multi_play_data.cur_channel_player; }
    }

    public GameDataStruct.MULTI_PLAY_PLAYER_DATA    GetMultiPlayPlayerData(uint player_id)
    {
        if (multi_play_data.player_datas.ContainsKey(player_id))
        {
            return multi_play_data.player_datas[player_id];
        }

        return null;
    }

    // 상태
    public bool     lobby_in        { get { return game_state == GAME_STATE.NONE; } }
    public bool     agora_in        { get { return game_state == GAME_STATE.AGORA; } }
    public bool     stage_in        { get { return normal_stage_in || party_stage_in; } }
    public bool     normal_stage_in { get { return game_state == GAME_STATE.STAGE; } }
    public bool     party_stage_in  { get { return game_state == GAME_STATE.STAGE_PARTY; } }
    public bool     intro_stage_in
    {
        get { return stage_in && (my_player.tutorial_begin == 0 || my_player.tutorial_character_regist == 0); }
    }
    public bool     character_create_in
    {
        get { return game_state == GAME_STATE.CHARACTER_CREATE; }
    }

    public bool     game_in         { get { return stage_in || pvp_in || siege_in || field_in; } }

    public bool     multi_play_in   { get { return party_stage_in || pvp_in || siege_in || field_in; } }
    public bool     pvp_in          { get { return game_state == GAME_STATE.PVP; } }
    public bool     pvp_1_1_in      { get { return pvp_in && multi_play_data.player_datas.Count == 2; } }
    public bool     pvp_3_3_in      { get { return pvp_in && multi_play_data.player_datas.Count == 6; } }
    public bool     siege_in        { get { return game_state == GAME_STATE.SIEGE; } }
    public bool     field_in       { get { return game_state == GAME_STATE.FIELD; } }
    public bool     field_stage_in  { get { return field_in && SingletonBase<StageMng>.Get && SingletonBase<StageMng>.Get.tb_stage.is_field_stage; } }
    public bool     field_pvp_in    { get { return field_in && SingletonBase<StageMng>.Get && SingletonBase<StageMng>.Get.tb_stage.is_field_pvp; } }
    public bool     challenge_stage_in { get { return party_stage_in && SingletonBase<StageMng>.Get.tb_stage.is_challenge_stage; } }

    // 지금은 몬스터 소울 한계치 확장 Shop에서만 사용 중.
    public int      my_item_max { get { return my_player.item_max; } }
    // 지금은 코스튬 Culet에서만 사용 중.
    public int      my_skill_max { get { return my_player.skill_max; } }
    // 지금은 기본 주인공 한계치 확장에만 사용 중.
    public int      my_avatar_max { get { return my_player.avatar_max; } }
    // 지금은 펫 한계치 확장에서만 사용 중.
    public int      my_monster_max { get { return my_player.monster_max; } }

    // 길드 퀘스트를 달성하여 얻어진 몬스터 소울 한계치의 기본치.
    public int      my_item_base { get { return my_player.item_base; } }
    // 길드 퀘스트를 달성하여 얻어진 펫 한계치의 기본치.
    public int      my_monster_base { get { return my_player.monster_base; } }

    // 코스튬 한계치는 길드 퀘스트에서 제공하지않으니 코스튬Culet 구입으로 변화했을 때 변경된 한계치.
    // 몬스터 소울 한계치는 길드 퀘스트에서 획득한 기본치 + 몬스터 소울 Shop에서 추가 획득
    // 펫은 길드 퀘스트에서 획득한 기본치 + 펫 확장 Shop에서 추가 획득
    public int      my_item_total_max { get { return my_player.item_total_max; } }
    public int      my_monster_total_max { get { return my_player.monster_total_max; } }

    // 내가 쓰는 닉네임
    public string   my_nick_name    { get { return my_player.nick_name; } }

    // 도전의 탑에서 기존 파티에 있어야되는 팀으로 고정시키기 위한 프로퍼티 - 도전의 탑이 마치면 해제됨
    public int          cur_challenge_team_id   { get; set; }

    // 공성전에서 기존 파티에 있어야되는 팀으로 고정시키기 위한 프로퍼티 - 공성전이 마치면 해제됨
    public int          cur_siege_team_id   { get; set; }

    // 기본 파티에 있는 팀 아이디 - 도전의 탑 혹은 공성전이 끝나면 기존의 팀으로 돌아가기 위한 운영
    public int          cur_org_team_id
    {
        get { return cur_player.org_team_id; }
        set { cur_player.org_team_id = value; }
    }

    // 파티 아이디 - 도전의 탑 혹은 공성전 진입시 해당 팀의 아이디를 재구성해서 ID를 내보내는 프로퍼티.
    public int          cur_team_id
    {
        get
        {
            return
                challenge_stage_in ? cur_challenge_team_id :
                siege_in ? cur_siege_team_id :
                cur_player.cur_team_id;
        }
    }
    
    // 파티 팀 최대치
    public int          cur_team_max
    {
        get { return cur_player.team_max; }
    }

    // 아이템 맥스
    public int          cur_item_max
    {
        get { return cur_player.item_max; }
    }

    // 스킬 맥스
    public int          cur_skill_max
    {
        get { return cur_player.skill_max; }
    }

    // 주인공 맥스
    public int          cur_avatar_max
    {
        get { return cur_player.avatar_max; }
    }

    // 몬스터 맥스
    public int          cur_monster_max
    {
        get { return cur_player.monster_max; }
    }

    public int          cur_monster_item_max
    {
        get { return cur_player.monster_item_max; }
    }

    // 닉네임
    public string       cur_nick_name
    {
        get { return cur_player.nick_name; }
    }

    // 출석체크 타입
    public int          cur_attend_type
    {
        get
        {
            if (cur_player.GetQuestData(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_NEWUSER_ATTEND) != null)
            {
                return 11;
            }
            else if (cur_player.GetQuestData(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_RETURNUSER_ATTEND) != null)
            {
                return 12;
            }
            else if (cur_player.GetQuestData(JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_ATTEND) != null)
            {
                return 5;
            }

            return 0;
        }
    }

    // 상대의 T/S 번호 가져오기
    public int          enemy_team_id
    {
        get { return enemy_player == null ? -1 : enemy_player.cur_team_id; }
    }

    public enum AUTO_PLAY
    {
        NONE = 0,
        CUR_STAGE,
        NEXT_STAGE,
    }

    public AUTO_PLAY auto_play { get; set;}

    public bool is_auto_play
    {
        get { return !(auto_play == AUTO_PLAY.NONE); }
    }

    [JsonIgnore]
    public  JalbeRix.Struct._TEAM_DATA         cur_team            { get { return cur_player.cur_team; } }

    [JsonIgnore]
    public  JalbeRix.Struct._AVATAR_DATA       cur_avatar          { get { return cur_player.cur_avatar; } }

    [JsonIgnore]
    public  JalbeRix.Struct._AVATAR_DATA       cur_avatar_lease    { get { return cur_player.cur_avatar_lease; } }

    [JsonIgnore]
    public  JalbeRix.Struct._MONSTER_DATA      cur_monster_1       { get { return cur_player.cur_monster_1; } }

    [JsonIgnore]
    public  JalbeRix.Struct._MONSTER_DATA      cur_monster_2       { get { return cur_player.cur_monster_2; } }

    [JsonIgnore]
    public  JalbeRix.Struct._MONSTER_DATA      cur_monster_lease   { get { return cur_player.cur_monster_lease; } }

    public int                              cur_avatar_lease_serial { get { return cur_player.cur_avatar_lease_serial; } }
    public int                              cur_monster_lease_serial { get { return cur_player.cur_monster_lease_serial; } }

    public int                              cur_lease_id            { get { return cur_player.cur_lease_id; } }
    public int                              cur_avatar_id           { get { return cur_player.cur_avatar_id; } }
    public int                              cur_avatar_soul         { get { return cur_player.cur_avatar_soul; } }
    public int                              cur_avatar_level        { get { return cur_player.cur_avatar_level; } }
    public int                              cur_avatar_serial       { get { return cur_player.cur_avatar_serial; } }
    public uint                             cur_avatar_class        { get { return cur_player.cur_avatar_class; } }
    public int                              cur_monster_1_id        { get { return cur_player.cur_monster_1_id; } }
    public int                              cur_monster_2_id        { get { return cur_player.cur_monster_2_id; } }
    public uint                             cur_monster_1_class     { get { return cur_player.cur_monster_1_class; } }
    public uint                             cur_monster_2_class     { get { return cur_player.cur_monster_2_class; } }
    public int                              cur_monster_1_serial    { get { return cur_player.cur_monster_1_serial; } }
    public int                              cur_monster_2_serial    { get { return cur_player.cur_monster_2_serial; } }

    // 스테이지 성공 실패 데이터
    [JsonIgnore]
    public Dictionary<int, JalbeRix.Struct._STAGE_DATA> cur_stage_datas
    {
        get { return cur_player.cur_stage_datas; }
    }

    [JsonIgnore]
    public Dictionary<int, JalbeRix.Struct._STAGE_DATA> cur_arena_team_stage_datas
    {
        get { return cur_player.arena_team_stage_datas; }
    }

    [JsonIgnore]
    public Dictionary<int, JalbeRix.Struct._STAGE_DATA> cur_party_team_stage_datas
    {
        get { return cur_player.party_team_stage_datas; }
    }


    // 공성전 전리품 - 타경 인덱스(0 ~ 1) 별 처치한 몹 갯수
    public ObscuredInt[,]   siege_kill_count = new ObscuredInt[2, 4];

    public void     InitSiegeKillTeam()
    {
        if (siege_kill_count == null)
        {
            siege_kill_count = new ObscuredInt[2, 4];
        }
        else
        {
            for (int i = 0; i < 2; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    siege_kill_count[i, j] = 0;
                }
            }
        }
    }

    public void     AddSiegeKillTeam( int team, int sequence_id )
    {
        if(0 <= team && team < 2 && 0 <= sequence_id && sequence_id < 4)
        {
            siege_kill_count[team, sequence_id]++;
        }
    }

    public int      GetSiegeKillTeam()
    {
        int     total = 0;
        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                total += (int)siege_kill_count[i, j];
            }
        }
        return total;
    }
    public void CallLimitCountUpdate( int shop_index, int limit_count ) {
        if (On_LimitCountUpdate[shop_index] != null) On_LimitCountUpdate[shop_index]( limit_count );        
    }
    
    public void CallVipCountUpdate( int shop_index, int buy_count ) {
        if ( On_VipCountUpdate[shop_index] != null ) On_VipCountUpdate[shop_index]( buy_count );
    }

    public void CallFreeItemUpdate() {
        if ( On_FreeItemUpdate != null ) On_FreeItemUpdate();
    }

    public void CallFreeMonsterUpdate() {
        if ( On_FreeMonsterUpdate != null ) On_FreeMonsterUpdate();
    }

    public void CallRouletteUpdate() {
        if ( On_RouletteUpdate != null ) On_RouletteUpdate();
    }

    public void CallTicketUpdate( int nTicket )
    {
        if ( On_TicketUpdate != null ) On_TicketUpdate(nTicket);
    }

    public void CallArenaTicketUpdate(int nArenaID, int nTicket)
    {
        if ( On_ArenaTicketUpdate != null ) On_ArenaTicketUpdate(nArenaID, nTicket);
    }

    /////////////////////////////////////////////////////////////////////////////
    #region Gift
    /////////////////////////////////////////////////////////////////////////////

    // 키: 타유저 아이디
    public Dictionary<uint, List<JsonStruct.GiifInfo>> mGiftInfo = new Dictionary<uint, List<JsonStruct.GiifInfo>>();

    public JsonStruct.GiifInfo GetPlayerGiftInfo(uint _playerID, JalbeRix.Enum.eGIFTTYPE _type) {
        if (SingletonBase<GameDataMng>.Inst.mGiftInfo.ContainsKey(_playerID)) {
            // 있다면,
            List<JsonStruct.GiifInfo> _giftInfos = mGiftInfo[_playerID];
            for (int i = 0; i < _giftInfos.Count; ++i) {
                if ((int)_type == _giftInfos[i].gifttype) {
                    // keyID와 friendID와 giftType이 같은 JsonStruct.GiifInfo을 찾았다면,
                    return _giftInfos[i];
                }
            }
        }

        // 없다면,
        return null;
    }

    // [GameDataMng.Awake를 통한 선물정보 갱신] - 클라이언트가 각 타유저 giftTime을 검사
    public void FixupGiftinfoList_ClientOnly() {
        if (mGiftInfo == null || mGiftInfo.Count == 0)
            return;

        foreach (uint friendID in mGiftInfo.Keys.ToList()) {
            // 모든 친구에 대해서,
            foreach (JsonStruct.GiifInfo gift in mGiftInfo[friendID].ToList()) {
                // 갖고있는 모든 선물 정보의 유효 시간을 조사해서 먼저 만료된 선물 정보를 지움.
                DateTime giftTime = Convert.ToDateTime(gift.gifttime);
                if (giftTime <= DateTime.Now) {
                    // 서버시간을 통한 유효시간 체크에 의한 선물정보 만료됨
                    mGiftInfo[friendID].Remove(gift);
                }
            }

            // 이 친구가 갖고잇는 선물이 하나도 없으면 이 친구는 더이상 선물을 받을 수 없으니 목록에서 삭제
            if (mGiftInfo[friendID].Count == 0) {
                mGiftInfo.Remove(friendID);
            }
        }
    }

    // [선물함 갯수 갱신] - 선물하기를 완료했을 때 선물함 갯수를 갱신(그 사이에 유저들도 데이터를 변경했을 수 있으니깐 서버로부터 이상한 response가 와도 됨.)
    public void ReflashGiftInfo_ClientOnly(uint _friendID, JalbeRix.Enum.eGIFTTYPE _type) {
        // 이 정보의 유효시간을 계산
        DateTime _endTime = default(DateTime);
        switch (_type) {
            case JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_FRIEND:
                _endTime = DateTime.Now.AddDays(1);
                break;
            case JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_REWARD:
                _endTime = DateTime.Now.AddDays(1);
                break;
            case JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_PARTY:
                _endTime = DateTime.Now.AddDays(1);
                break;
            case JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_ARENA:
                _endTime = DateTime.Now.AddDays(1);
                break;
            case JalbeRix.Enum.eGIFTTYPE.GIFTTYPE_SOCIAL:
                _endTime = DateTime.Now.AddDays(1);
                break;
        }

        if (SingletonBase<GameDataMng>.Inst.mGiftInfo.ContainsKey(_friendID)) {
            // 있다면,
            List<JsonStruct.GiifInfo> _giftInfos = mGiftInfo[_friendID];
            bool _isChanged = false;
            for (int i = 0; i < _giftInfos.Count; ++i) {
                if ((int)_type == _giftInfos[i].gifttype) {
                    // keyID와 friendID와 giftType이 같은 JsonStruct.GiifInfo을 찾았다면,
                    _giftInfos[i].gifttime = _endTime.ToString();
                    _isChanged = true;
                }
            }

            if (!_isChanged) {
                JsonStruct.GiifInfo _giftInfo = new JsonStruct.GiifInfo();
                _giftInfo.friendid = _friendID;
                _giftInfo.gifttime = _endTime.ToString();
                _giftInfo.gifttype = (int)_type;
                _giftInfo.playerid = (uint)my_player_id;

                _giftInfos.Add(_giftInfo);
            }
        }
        else {
            JsonStruct.GiifInfo _giftInfo = new JsonStruct.GiifInfo();
            _giftInfo.friendid = _friendID;
            _giftInfo.gifttime = _endTime.ToString();
            _giftInfo.gifttype = (int)_type;
            _giftInfo.playerid = (uint)my_player_id;

            List<JsonStruct.GiifInfo> _gifInfos = new List<JsonStruct.GiifInfo>();
            _gifInfos.Add(_giftInfo);

            SingletonBase<GameDataMng>.Inst.mGiftInfo.Add(_friendID, _gifInfos);
        }
    }

    // [선물하기]
    public void RequestGift(uint _friendID) {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("playerid", (uint)my_player_id);
        body.Add("friendid", _friendID);
        StartCoroutine(JsProtocol.Request(JsContents.JS_GIFT, body, ResponseGift));
    }

    void ResponseGift(object _arg) {
        string responseText = (string)_arg;

        Dictionary<string, List<JsonStruct.GiifInfo>> _response = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.GiifInfo>>>(responseText);
        if (_response != null && _response.ContainsKey("gifts")) {
            List<JsonStruct.GiifInfo> _gifts = _response["gifts"];
            if (_gifts != null && _gifts.Count > 0) {
                for (int i = 0; i < _gifts.Count; ++i) {
                    JsonStruct.GiifInfo _gift = _gifts[i];
                    if (_gift != null) {
                        if (_gift.friendid == 0)
                            continue;

                        if (mGiftInfo.ContainsKey(_gift.friendid)) {
                            // 있다면,
                            List<JsonStruct.GiifInfo> _giftInfos = mGiftInfo[_gift.friendid];
                            _giftInfos.Add(_gift);
                        }
                        else {
                            // 없다면,
                            List<JsonStruct.GiifInfo> _gifInfos = new List<JsonStruct.GiifInfo>();
                            _gifInfos.Add(_gift);

                            mGiftInfo.Add(_gift.friendid, _gifInfos);
                        }
                    }
                }
            }
        }
    }

   // [선물정보] - 잠금화면이 출력될 때 모든 친구를 대상으로 검사하도록
    public void RequestGifts() {
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("playerid", (uint)my_player_id);
        StartCoroutine(JsProtocol.Request(JsContents.JS_GIFTS, body, ResponseGifts));
    }

    void ResponseGifts(object _arg) {
        string responseText = (string)_arg;

        Dictionary<string, List<JsonStruct.GiifInfo>> _response = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.GiifInfo>>>(responseText);
        if (_response != null && _response.ContainsKey("gifts")) {
            mGiftInfo.Clear();

            List<JsonStruct.GiifInfo> _gifts = _response["gifts"];
            if (_gifts != null && _gifts.Count > 0) {
                for (int i = 0; i < _gifts.Count; ++i) {
                    JsonStruct.GiifInfo _gift = _gifts[i];
                    if (_gift != null) {
                        if (mGiftInfo.ContainsKey(_gift.friendid)) {
                            // 있다면,
                            List<JsonStruct.GiifInfo> _giftInfos = mGiftInfo[_gift.friendid];
                            _giftInfos.Add(_gift);
                        }
                        else {
                            // 없다면,
                            List<JsonStruct.GiifInfo> _gifInfos = new List<JsonStruct.GiifInfo>();
                            _gifInfos.Add(_gift);

                            mGiftInfo.Add(_gift.friendid, _gifInfos);
                        }
                    }
                }
            }
        }
    }
    #endregion Gift

    /////////////////////////////////////////////////////////////////////////////
    #region Arena
    /////////////////////////////////////////////////////////////////////////////

    class ARENA_RANK_INFO
    {
        public int                 version;
        public JsonStruct._arenas  arenas;
    }

    Dictionary<string, ARENA_RANK_INFO>   m_ArenaRankInfos      = new Dictionary<string, ARENA_RANK_INFO>();

    public IEnumerator  GetArenaRankInfo(int stage_table_index, int type, int player_id, Action<JsonStruct._arenas> listener)
    {
        if (listener == null) yield break;

        // 갱신 여부 검사
        StartCoroutine(JsProtocol.RequestRankVersion(
            (cur_version) =>
            {
                string key = StringMng.Format("{0}_{1}_{2}", stage_table_index, type, player_id);

                // 기존 데이터 검사
                if (m_ArenaRankInfos.ContainsKey( key ) && m_ArenaRankInfos[key].version == cur_version)
                {
                    listener(m_ArenaRankInfos[key].arenas);
                    return;
                }

                // 갱신
                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("arenaid", stage_table_index);
                body.Add("playerid", player_id);
                body.Add("type", type);

                StartCoroutine(JsProtocol.RequestArenaRank(
                    body,
                    (_arenas) =>
                    {
                        if (!m_ArenaRankInfos.ContainsKey(key))
                        {
                            m_ArenaRankInfos[key]   = new ARENA_RANK_INFO();
                        }

                        m_ArenaRankInfos[key].version = cur_version;
                        m_ArenaRankInfos[key].arenas = _arenas;

                        listener(_arenas);
                    }));
            }
        ));
    }

    #endregion Arena

    /////////////////////////////////////////////////////////////////////////////
    #region FieldBossRank
    /////////////////////////////////////////////////////////////////////////////

    public List<JsonStruct.FieldRank>   GetFieldRankInfos()
    {
        return field_ranks;
    }

    public JsonStruct.FieldRank         GetFieldRankInfo(int index)
    {
        if (field_ranks == null || !Util.IsInOfIndex(field_ranks.Count, index)) return null;

        return field_ranks[index];
    }

    public IEnumerator GetFieldRankInfo( Action<List<JsonStruct.FieldRank>> listener )
    {
        if (listener == null) yield break;

        StartCoroutine( JsProtocol.Request(JsProtocol.url, "/users/dungeonranking", (data) =>
            {
                Dictionary<string, List<JsonStruct.FieldRank>> _response = JsonConvert.DeserializeObject<Dictionary<string, List<JsonStruct.FieldRank>>>(data.ToString());
                if (_response != null && _response.ContainsKey("dungeon_ranking"))
                {
                    field_ranks    = _response["dungeon_ranking"];
                }

                listener( field_ranks );
            }, (data) =>
            {
                listener( (List<JsonStruct.FieldRank>)null );
            }));
    }

    #endregion FieldBossRank

    /////////////////////////////////////////////////////////////////////////////
    #region CUSTOM STAGE RANK
    /////////////////////////////////////////////////////////////////////////////
    public Dictionary<int, DateTime>        m_StageInfoRequestTime = new Dictionary<int, DateTime>();

    public IEnumerator GetStageRankInfo(int stage_table_index, int player_id, int avatar_serial, Action<JsonStruct.StageDatas> listener)
    {
        if (listener == null) yield break;

        Dictionary<string, object> mainJson = new Dictionary<string, object>();
        mainJson.Add("stageid", stage_table_index);
        mainJson.Add("playerid", player_id);
        mainJson.Add("serial", avatar_serial);

        StartCoroutine(JsProtocol.RequestStageRank(
            mainJson, 
            (_stages) =>
            {
                listener(_stages);
            }));
    }
    #endregion

    // 로그아웃
    public void LogOut(bool social)
    {
        if (social)
        {
            mFriendInfoMng.ClearAllData();
            mGuildInfoMng.ClearAllData();
            mPackageInfoMng.ClearAllData();
            mEventScheduleMng.ClearAllData();
            mSlidePopupMng.ClearAllData();
            mGiftInfo.Clear();
            mChatInfoMng.ClearAllData();
            mGuildWarInfoMng.ClearAllData();
        }

        Init();
        SocketMng.Inst.Disconnect();    // 소켓 연결 종료
    }

    public void     Reentrance( MgSocial social )
    {
        mSocialMng.Reentrance(social);

        Init();

        // 최상위 노드 - 해당 GameObject를 파괴 리스트에 포함
        List<GameObject> pDeadObjs = new List<GameObject>();
        foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
        {
            if (obj.transform.parent == null)
            {
                if (obj.name == "PlayGames_QueueRunner" || obj.name == "UnityFacebookSDKPlugin") continue;
                pDeadObjs.Add(obj);
            }

        } // end foreach

        // ---------------------------
        // 네이티브 캐쉬 삭제
        NativeManager.Inst.CleanCache();

        // ---------------------------
        // 제거
        foreach (GameObject obj in pDeadObjs)
            Destroy(obj);

        // ---------------------------
        // 매니저들은 직접 제거.
        Destroy(TableManager.Inst);

        // ---------------------------
        // 비어져 있는 메모리 제거
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        Resources.UnloadUnusedAssets();

        // ---------------------------
        // 로드 레벨의 변경
        Application.LoadLevel( SceneChanger.Scene_Number.Intro.ToString() );
    } // end Reentrance()

    public void         Reboot(bool removeAllData = true)
    {
        if (removeAllData)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                PlayGamesPlatform.Instance.SignOut();
            }
        }

        Init();

        // 최상위 노드 - 해당 GameObject를 파괴 리스트에 포함
        List<GameObject> pDeadObjs = new List<GameObject>();
        foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
        {
            if (obj.transform.parent == null)
            {
                if (obj.name == "PlayGames_QueueRunner" || obj.name == "UnityFacebookSDKPlugin") continue;
                pDeadObjs.Add(obj);
            }

        } // end foreach

        // ---------------------------
        // 네이티브 캐쉬 삭제
        if (removeAllData) NativeManager.Inst.CleanCache();

        // ---------------------------
        // 제거
        foreach (GameObject obj in pDeadObjs)
            Destroy(obj);

        // ---------------------------
        // 매니저들은 직접 제거.
        Destroy(TableManager.Inst);

        // ---------------------------
        // 비어져 있는 메모리 제거
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        Resources.UnloadUnusedAssets();

        // ---------------------------
        // 로드 레벨의 변경
        // 비로그인, 소셜 로그인을 위한 셋팅 제거
        if (removeAllData) PlayerPrefs.DeleteAll();
        Application.LoadLevel(SceneChanger.Scene_Number.Intro.ToString());
    }

    public void         Init()
    {
        // ---------------------------
        // 게임 상태
        game_state              = GAME_STATE.NONE;
        game_state_prev         = GAME_STATE.NONE;

        my_player_id            = (ObscuredUInt)0;
        cur_player_id           = (ObscuredUInt)0;

        // ---------------------------
        // 유저 서버, 필드 서버 데이터들 제거
        players.Clear();
        players[0]              = new GameDataStruct._PLAYER_DATA();

        // ---------------------------
        // 멀티 플레이 데이터
        multi_play_data.Init();
        
        // ---------------------------
        // 스테이지 키
        stage_table_index   = (ObscuredUInt)0;

        // ---------------------------
        // 친구 초기화
        friend_companion_info.Init();

        // ---------------------------
        // Quest Struct
        BossDropItem                    = new JalbeRix.Struct._REWARD();
        DropItem                        = new JalbeRix.Struct._REWARD[4];
        Reward                          = new JalbeRix.Struct._REWARD[3];

        // 메일
        for (int i = 0; i < 13; i++)
        {
            m_Mails[i] = new List<JsonStruct.Mail>(64);
        }

        // 스테이지 경험치, 골드 표시용
        stage_exp                       = (ObscuredInt)0;
        stage_gold                      = (ObscuredInt)0;

        // 카메라 포지션 초기화   
        agora_camera_zoom               = 0.0f;
        agora_camera_angle              = Vector3.zero;

        // 공성전  전리품 - 타경 인덱스(0 ~ 1) 별 처치한 몹 갯수
        siege_kill_count    = new ObscuredInt[2, 4];
    }

    // 관련 아이템 사용 초기화 및 비율 계산
    public void     Init_UseUtility()
    {
        int[]       itemRates       = null;
        int[]       itemCounts      = null;
        int[]       itemIndexes     = null;

        // 현재 사용 가능한 아이템의 인덱스와 갯수값을 불러온다.
        UIGameItemShop.GetShopItemIndexs(ref itemRates, ref itemIndexes, ref itemCounts);

        // 계산을 위한 리스트
        List<int>   ItemList        = new List<int>();

        for (int i = 0, ir = nUseUtility.Length; i < ir; ++i)
        {
            // 저장된 값들에서 가져옴.
            if(PlayerPrefs.GetInt(StringMng.Format("UseUtility_{0}", i), 0) > 0)
            {
                // 사용처리 비율값 적용
                nUseUtility[i] = itemCounts[i];
                ItemList.Add(i);
            }
            else
            {
                nUseUtility[i] = 0;
            }
        }

        // 관련 아이템 사용 비율 계산
        nUseUtilityGold = (ObscuredInt)UIGameItemShop.CalcGold(ItemList, itemRates, itemIndexes);
    }

    public void     Save_UseUtility()
    {
        for (int i = 0, ir = nUseUtility.Length; i < ir; ++i)
        {
            PlayerPrefs.SetInt(StringMng.Format("UseUtility_{0}", i), nUseUtility[i]);
        }
    }

    public void     Clear_UseUtility()
    {
        Array.Clear(nUseUtility, 0, nUseUtility.Length);
        nUseUtilityGold = (ObscuredInt)0;
    }

    public void     TimeUpdateStart()
    {
        CancelInvoke("TimeUpdate");
        InvokeRepeating("TimeUpdate", 1f, 1f);
    }

    private void    TimeUpdate()
    {
        if (my_player_id == cur_player_id && cur_player != null)
        {
            cur_player.TimeUpdate();
        }
    }

    public void AddStageExp(int exp)
    {
        stage_exp = (ObscuredInt)(stage_exp + exp);

        if (On_StageExpChange != null) On_StageExpChange();
    }

    public void AddStageGold(int gold)
    {
        stage_gold = (ObscuredInt)(stage_gold + gold);

        if (On_StageGoldChange != null) On_StageGoldChange();
    }

    void    Awake()
    {
        // ---------------------------
        // 컴포넌트 추가
        mSocialMng          = gameObject.AddComponent<MgSocialMng>();
        mFriendInfoMng      = gameObject.AddComponent<FriendInfoMng>();
        mGuildInfoMng       = gameObject.AddComponent<GuildInfoMng>();
        mPackageInfoMng     = gameObject.AddComponent<PackageInfoMng>();
        mEventScheduleMng   = gameObject.AddComponent<EventScheduleMng>();
        mSlidePopupMng      = gameObject.AddComponent<SlidePopupMng>();
        mTextureMng         = gameObject.AddComponent<DownloadTextureMng>();
        mChatInfoMng        = gameObject.AddComponent<ChatInfoMng>();
        mGuildWarInfoMng    = gameObject.AddComponent<GuildWarInfoMng>();

        Init();
    }
}

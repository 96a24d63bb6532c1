/*
 * Tracks which game content should show a "new" badge and answers the UI's per-feature badge
 * queries. Awake clears all state and then rebuilds the book-reward state from the book table and
 * the player's collected entries. Push methods record new inventory serials, book entries and
 * reward-ready books in dictionaries keyed by the int value of INVENTYPE or BOOKTYPE. The Check
 * methods read either that state or live player data from GameDataMng and ItemMng. Around a
 * dungeon, ItemBackup snapshots inventory serials, checkNewBookItem_Dungeon records new book
 * entries, and checkNewInvenItem_Dungeon diffs the inventory against the snapshot and then clears
 * the battle flag, so the book check must come before the inventory check.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewImageMng : SingletonBase<NewImageMng> {

	#region enum

	public enum INVENTYPE
	{
		NONE,
		ITEM,
		AVATAR,
		MONSTER,
		MONSTER_ITEM,
		MAX,
	};

	public enum BOOKTYPE
	{
		NONE,
		MONSTER,
		ITEM,
		MAX,
	}

	public enum NEW_CONTENT_IMAGE_LOBBY
	{
		ITEMMAKE,
		GUILD,
		TOWN,
		POINT_SHOP,
		MIX,
		MAX,
	}	

	public enum BOOK_MONSTERTYPE
	{
		NONE,
		CANYON,
		HILL,
		PORT,
		FORTRESS,
		HIDEOUT,
		TEMPLE,
		LEGEND,
		RUIN,
		MAX
	}
	public enum BOOK_ITEMTYPE
	{
		NONe,
		FIRE,
		WATER,
		WIND,
		EARTH,
		MAX
	}
	
	#endregion

	/// <summary>
	/// Set by ItemBackup and cleared by checkNewInvenItem_Dungeon; both dungeon check methods do
	/// nothing while it is false.
	/// </summary>
	public bool bStartBattle;

	/// <summary>
	/// Avatar serial and skill point recorded when the skill badge was last shown or dismissed;
	/// CheckSkill compares these with the current avatar to detect a change.
	/// </summary>
	private int nSkill_AvatarSerial;
	private int nSkill_SkillPoint;
	/// <summary>
	/// Set by SkillImage_Disable so that CheckSkill's first branch stays off until the avatar
	/// serial or skill point changes.
	/// </summary>
	private bool bClickSkillUI;					// 클릭 후 갱신이 안되야한다.

	// Key는 Icon_Type
	private Dictionary<int, List<int>> newInven = new Dictionary<int, List<int>>() ;			// 신규 인벤토리
	/// <summary>
	/// Both dictionaries map a BOOKTYPE value to table IDs: newBook holds newly collected entries,
	/// newRewardBook holds book row IDs whose entries are all collected but not yet rewarded.
	/// </summary>
	private Dictionary<int, List<int>> newBook = new Dictionary<int, List<int>>() ;				// 신규 북
	private Dictionary<int, List<int>> newRewardBook = new Dictionary<int, List<int>>() ;		// 신규 리워드 북

	/// <summary>
	/// These lists hold dwCategoryID values, not book IDs; CheckBookReward matches them against
	/// BOOK_MONSTERTYPE and BOOK_ITEMTYPE values, so category IDs must line up with those enum
	/// values.
	/// </summary>
	private List<int> book_Monster_Reward_Info = new List<int>();						// 도감 보상조건들어온 몬스터 미션 정보 
	private List<int> book_Item_Reward_Info = new List<int> ();							// 도감 보상 조건들어온 아이템 미션 정보 
	
	/// <summary>
	/// Monster toggles hold book dwCategoryID values, while item toggles hold the item table's
	/// dwSetID; CheckBook matches both against the enum values.
	/// </summary>
	private List<int> book_Monster_ToggleInfo = new List<int>();						// 몬스터 도감 토글
	private List<int> book_Item_ToggleInfo = new List<int>();							// 아이템 도감 토글

	public List<int> itemMakeToggleInfo = new List<int>();								// 제작 토글
	
	/// <summary>
	/// Snapshots of item and monster serials taken by ItemBackup before a dungeon; anything not in
	/// them afterwards is treated as new.
	/// </summary>
	public List<int> backupInvenitemSerial = new List<int>();							// 전투시 인벤아이템백업
	public List<int> backupMonsterSerial = new List<int>();								// 전투시 몬스터 인벤아이템백업 


	void Awake()
	{
		// Init must run first so that Set rebuilds reward state from empty collections.
		Init ();
		Set ();
	}

	#region 초기화 및 NewImage Off 현황판
	
	// NewImage Off
	public void Init()
	{
		newInven.Clear ();
		newBook.Clear ();
		newRewardBook.Clear ();

		book_Monster_Reward_Info.Clear ();
		book_Item_Reward_Info.Clear ();

		book_Monster_ToggleInfo.Clear ();
		book_Item_ToggleInfo.Clear ();;

		resetMaterialInfo ();
		itemMakeToggleInfo.Clear ();

		backupInvenitemSerial.Clear ();
		backupMonsterSerial.Clear ();
	}
	
	// Check Image가 잡히는지.
	public void Set()
	{
		// Only the item reward list is cleared here; the monster list and newRewardBook keep
		// earlier entries, and the Contains checks below stop duplicates.
		book_Item_Reward_Info.Clear ();

		List<_TABLE_BOOK> tempBook = TableManager.Inst.m_TABLE_BOOK.All ();
		for (int i = 0; i < tempBook.Count; i++) 
		{
			_TABLE_BOOK table_book = tempBook[i];
			if(table_book == null) continue;

			// 이미 보상한 도감이면 스킵
			if(SingletonBase<GameDataMng>.Inst.cur_player.book_reward.Contains((int)table_book.dwID)) continue;
			// 클레스 정보 없다면 스킵
			if(table_book.dwBookType == (uint)BOOKTYPE.ITEM
			   && SingletonBase<GameDataMng>.Inst.cur_avatar_class != (int)table_book.dwClass) continue;

			// Counts how many of the row's dwCount entries the player has collected. Example:
			// dwCount 3 with two entries in monster_book gives Count 2, so the row is skipped; all
			// three give 3 and the row is marked.
			int Count = 0;
			bool check = false;
			for(int j =0; j< table_book.dwCount; j++)
			{
				int nTableID = (int)table_book.dwItemID[j];
				if(SingletonBase<GameDataMng>.Get != null)
				{
					if(table_book.dwBookType == (int)BOOKTYPE.MONSTER)
					{
						 check = SingletonBase<GameDataMng>.Get.cur_player.monster_book.Contains (nTableID);
					}
					else if(table_book.dwBookType == (int)BOOKTYPE.ITEM)
					{
						check = SingletonBase<GameDataMng>.Get.cur_player.item_book.Contains (nTableID);
					}else
					{
						check = false;
					}

					if(check)
					{
						Count++;
					}
				}
			}


			if(Count >= table_book.dwCount)
			{
				if(table_book.dwBookType ==  (int)BOOKTYPE.MONSTER)
				{
					if(!book_Monster_Reward_Info.Contains ((int)table_book.dwCategoryID))
					{
						book_Monster_Reward_Info.Add ((int)table_book.dwCategoryID);
					}

				}else if(table_book.dwBookType ==  (int)BOOKTYPE.ITEM)
				{
					if(!book_Item_Reward_Info.Contains ((int)table_book.dwCategoryID))
					{
						book_Item_Reward_Info.Add ((int)table_book.dwCategoryID);
					}

				}

				// Book IDs are stored per book type so that resetBookRewardData can later rebuild
				// the category list from the remaining IDs.
				int key = (int)table_book.dwBookType;
				if(!newRewardBook.ContainsKey(key))
				{
					newRewardBook.Add(key, new List<int>());
				}	
				if(!newRewardBook[key].Contains ((int)table_book.dwID))
				{
					newRewardBook[key].Add ((int)table_book.dwID);
				}

			}

		}
		// Refreshes the reward badges once, after the whole table has been scanned.
		UINewImage.ProcessAll (UINewImage.TYPE.BOOK_REWARD);
	}

	#endregion

	#region 파트별 CheckImage

	// 우편함 메일타입 체크.
	public bool CheckMail(List<JalbeRix.Enum.eMAILTYPE> mail_type)
	{
		// Passing TOTAL_MAILTYPE in the list selects every mail type; otherwise only the listed
		// types are checked, and the first non-empty mailbox returns true.
		bool bTotal =  mail_type.Contains (JalbeRix.Enum.eMAILTYPE.TOTAL_MAILTYPE); 
		List<JsonStruct.Mail>[] mList = SingletonBase<GameDataMng>.Inst.m_Mails;
		for (int i=0;i<(int)JalbeRix.Enum.eMAILTYPE.TOTAL_MAILTYPE;i++) {
			if (bTotal || mail_type.Contains ((JalbeRix.Enum.eMAILTYPE)i)) {
				if (mList [i] != null && mList [i].Count > 0) {
					return true;
				}
			}
		}
		return false;	
	}
	
	// 미션 체크.
	// 인자로 체크해야할 미션 타입 리스트를 갖고있다.
	public bool CheckQuest(List<JalbeRix.Enum.eQUESTTYPE> eQuestTypeList)
	{
		// QUESTTYPE_NONE in the list means every quest type is checked; the first type holding a
		// rewardable quest returns true.
		bool bAll = eQuestTypeList.Contains (JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_NONE);
		for (int i=0;i<(int)JalbeRix.Enum.eQUESTTYPE.TOTAL_QUESTTYPE;i++) 
		{
			if(bAll || eQuestTypeList.Contains ((JalbeRix.Enum.eQUESTTYPE)i))
			{
				if(check_Quest (SingletonBase<GameDataMng>.Inst.cur_player.GetQuestDatas ((JalbeRix.Enum.eQUESTTYPE)i))
				   )
				   
				{
					return true;
				}
				
			}
		}		
		return false;
	}

	// 스킬
	// 포인트 변동시만 사용가능 처리.
	public bool CheckSkill(bool bWake)
	{
		
		// With no current avatar nothing is shown, and the recorded serial and points stay as they
		// were.
		if (SingletonBase<GameDataMng>.Inst.cur_avatar == null)
			return false;
		
		// First branch: while the badge has not been dismissed, any positive skill point lights it
		// and records the avatar's current state.
		if (!bWake && !bClickSkillUI )
		{
			// 초기화
			bClickSkillUI = false;

			// ex) 변동점 획득.
			if(SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint > 0 )
			{
				nSkill_AvatarSerial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
				nSkill_SkillPoint = SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint;
				return true;
			}

		}

		
		// 변동되지 않아도 새로운 데이터는 갱신.
		if(nSkill_AvatarSerial != SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial || nSkill_SkillPoint != SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint) 
		{
			bClickSkillUI = false;

			if (SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint > 0) 
			{
				nSkill_AvatarSerial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
				nSkill_SkillPoint = SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint;
				return true;
			}
		}
		
		return false;
	}

	// Guild Chat
	// 정책상 일단 보여줌.
	public bool CheckGuildChat()
	{
		// When notification alarms are off the guild chat badge is suppressed whatever the chat
		// state.
		if (!SingletonBase<UIMng>.Inst.isNoficationAlarm ())
			return false;


		return SingletonBase<GameDataMng>.Inst.mChatInfoMng.NewGuildBoardChat;
	}
	
	// 인벤 체크.
	public bool CheckInven()
	{
		if(newInven.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	// 도감 보상체크 -> Monster_type 여러개 체크하는 이유 : UIBookPopup에 합쳐져 있기 때문에 Off 시점이 없기때문.
	public bool CheckBookReward(List<BOOK_MONSTERTYPE> monster_type,List<BOOK_ITEMTYPE> item_type)
	{
		// Monster and item filters are checked independently; a null or empty list skips that
		// half, and any enum value that is both requested and present in the matching reward list
		// returns true.
		if(monster_type != null && monster_type.Count > 0)
		{
			for(int i = 0; i< (int)BOOK_MONSTERTYPE.MAX; ++i)
			{
				if(monster_type.Contains ((BOOK_MONSTERTYPE)i) && book_Monster_Reward_Info.Contains (i))
				{
					return true;
				}
			}
		}
		
		if(item_type != null && item_type.Count > 0)
		{
			for(int i = 0; i< (int)BOOK_ITEMTYPE.MAX; ++i)
			{
				if(item_type.Contains ((BOOK_ITEMTYPE)i) && book_Item_Reward_Info.Contains (i))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	// 최종 도감 체크.
	public bool CheckBook(List<BOOK_MONSTERTYPE> monster_type,List<BOOK_ITEMTYPE> item_type)
	{
		// Works like CheckBookReward but reads the toggle lists filled by pushNewBook; both lists
		// must be non-null here.
		if(monster_type.Count > 0)
		{
			for(int i = 0; i< (int)BOOK_MONSTERTYPE.MAX; ++i)
			{
				if(monster_type.Contains ((BOOK_MONSTERTYPE)i) && book_Monster_ToggleInfo.Contains (i))
				{
					return true;
				}
			}
		}
		
		if(item_type.Count > 0)
		{
			for(int i = 0; i< (int)BOOK_ITEMTYPE.MAX; ++i)
			{
				if(item_type.Contains ((BOOK_ITEMTYPE)i) && book_Item_ToggleInfo.Contains (i))
				{
					return true;
				}
			}
		}
		return false;
	}

	// 길드 체크.
	public bool CheckGuild()
	{
		// True only when the player's own guild member record exists and its attend value is 0.
		if(SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mGuildMemberList != null
		   && SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mGuildMemberList.ContainsKey((uint)SingletonBase<GameDataMng>.Inst.my_player_id)
		   && SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mGuildMemberList[(uint)SingletonBase<GameDataMng>.Inst.my_player_id].attend == 0)
		{
			return true;
		}

		return false;
	}

	// 몬스터용 포인트샵 체크.
	public bool CheckMvpShop()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null || SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return false;
		
		if (SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipPoint > 10) 
		{
			return true;
		}
		
		return false;
	}

	// 승급 체크.
	public bool CheckItemMake()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null || SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return false;
		
		// All three material IDs must each have a count of at least 6; one short material keeps
		// the badge off.
		if (SingletonBase<ItemMng>.Inst.MaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id,9301) >= 6
		    && SingletonBase<ItemMng>.Inst.MaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id,9302) >= 6
		    && SingletonBase<ItemMng>.Inst.MaterialCount((uint)SingletonBase<GameDataMng>.Inst.cur_player_id,9303) >= 6)
		{
			return true;
		}
		
		return false;
	}

	// 마을 체크.
	public bool CheckTown()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null || SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return false;

		// Any registered agora quest found for the current avatar level lights the town badge.
		JalbeRix.Struct._QUEST_DATA qData 	= SingletonBase<GameDataMng>.Inst.my_player.GetQuestData (JalbeRix.Enum.eQUESTTYPE.QUESTTYPE_AGORA,JalbeRix.Enum.eQUESTSTATE.QUESTSTATE_REGIST,-1,SingletonBase<GameDataMng>.Inst.cur_avatar_level);

		if (qData != null) 
		{
			return true;
		}
		
		return false;
	}

	// 포인트 샵.
	public bool CheckPointShop()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null || SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return false;
		
		if (SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint >= 2500) 
		{
			return true;
		}
		
		return false;
	}

	// 합성.
	public bool CheckMix()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null || SingletonBase<GameDataMng>.Inst.cur_player.user_data == null)
			return false;

		// For each combine slot in the player's user data, the badge lights when any owned
		// monster's ID matches that combine row's first material; slots with no table row are
		// skipped.
		for(int i = 0; i <	DefineMath.NEED_MIX_MONSTER_COUNT; ++i)
		{
			int combine = SingletonBase<GameDataMng>.Inst.my_player.user_data.nCombineList[i];
			_TABLE_COMBINE combineTable 	= TableManager.Inst.m_TABLE_COMBINE.Find (combine);
			if(combineTable == null) continue;
		
			
			
			if(SingletonBase<ItemMng>.Inst.monsters.ContainsKey ((uint)SingletonBase<GameDataMng>.Inst.my_player_id))
			{
				foreach(KeyValuePair<int,Item> monster in SingletonBase<ItemMng>.Inst.monsters[(uint)SingletonBase<GameDataMng>.Inst.my_player_id])
				{
					if(monster.Value.Is_Monster 
					   && combineTable.dwmaterialId1 == (uint)monster.Value.monster_data.nMonsterID)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	#endregion

	#region 각 파트 별 NewImage Off
	
	// 로비 스킬버튼에서 클릭 감지 바로 Off.
	public void SkillImage_Disable()
	{
		if (SingletonBase<GameDataMng>.Inst.cur_avatar != null) 
		{
			// Records the current state so that CheckSkill's second branch sees no change until
			// the avatar or its points change.
			nSkill_AvatarSerial = SingletonBase<GameDataMng>.Inst.cur_avatar.nSerial;
			nSkill_SkillPoint = SingletonBase<GameDataMng>.Inst.cur_avatar.nSkillPoint;
		}		
		
		bClickSkillUI = true;		

		UINewImage.ProcessAll (UINewImage.TYPE.SKILL);
	}


	// 인벤토리 data reset
	public void resetInvenData()
	{
		newInven.Clear ();
	}
	
	// 인벤토리
	public bool CheckInvenNewIcon(int nSubType, int nID)
	{
		// Subtype must lie strictly between NONE and MAX; NONE, MAX or an unknown key returns
		// false.
		if (nSubType > 0 && nSubType < (int)INVENTYPE.MAX 
		    && newInven.ContainsKey(nSubType) &&  newInven[nSubType].Contains (nID))
		{
			return true;
		}else
		{
			return false;
		}
	}
	
	
	
	// 도감 data reset
	public void resetBookData()
	{
		newBook.Clear ();

		book_Monster_ToggleInfo.Clear ();
		book_Item_ToggleInfo.Clear ();
	}
	
	// 도감 리워드 reset
	public void resetAllBookRewardData(int nSubType)
	{
		// Clears all reward IDs for one book type and drops that type's whole category list, so
		// every reward badge for that type turns off.
		if (newRewardBook.ContainsKey (nSubType)) 
		{
			newRewardBook[nSubType].Clear ();
		}

		if (nSubType == (int)BOOKTYPE.MONSTER) {
			book_Monster_Reward_Info.Clear();
		} 
		else if (nSubType == (int)BOOKTYPE.ITEM) {
			book_Item_Reward_Info.Clear();
		}
	}
	public void resetBookRewardData(int nSubType, int nID)
	{
		// 리스트확인 및 미션 정보 갱신.
		if(removeBookRewardData(nSubType, nID))
		{
			if (nSubType == (int)BOOKTYPE.MONSTER) {
				book_Monster_Reward_Info.Clear ();
				for(int i = 0; i < newRewardBook [nSubType].Count; i++)
				{
					_TABLE_BOOK table_book = TableManager.Inst.m_TABLE_BOOK[(uint)newRewardBook [nSubType][i]];
					if(table_book == null)  continue;
					if(!book_Monster_Reward_Info.Contains ((int)table_book.dwCategoryID))
						book_Monster_Reward_Info.Add ((int)table_book.dwCategoryID);
				}
			} 
			else if (nSubType == (int)BOOKTYPE.ITEM) {
				book_Item_Reward_Info.Clear ();
				for(int i = 0; i < newRewardBook [nSubType].Count; i++)
				{
					// 테이블 가져오기.
					_TABLE_BOOK table_book = TableManager.Inst.m_TABLE_BOOK[(uint)newRewardBook [nSubType][i]];
					if(table_book == null)  continue;	
					if(!book_Item_Reward_Info.Contains ((int)table_book.dwCategoryID))
						book_Item_Reward_Info.Add ((int)table_book.dwCategoryID);
				}
			}
		}

	}
	
	private bool removeBookRewardData(int nSubType, int nID)
	{
		// Goes through CheckRewardBookNewIcon, so an out-of-range subtype or an absent ID removes
		// nothing and returns false.
		if (CheckRewardBookNewIcon (nSubType, nID)) 
		{
			newRewardBook [nSubType].Remove (nID);
			return true;
		}
		return false;
	}
	
	
	
	public bool CheckBookNewIcon(int nSubType, int nID)
	{
		if (nSubType > 0 && nSubType < (int)BOOKTYPE.MAX 
		    && newBook.ContainsKey(nSubType) &&  newBook[nSubType].Contains (nID))
		{
			return true;
		}else
		{
			return false;
		}
	}
	
	
	public bool CheckRewardBookNewIcon(int nSubType, int nID)
	{
		if (nSubType > 0 && nSubType < (int)BOOKTYPE.MAX 
		    && newRewardBook.ContainsKey(nSubType) &&  newRewardBook[nSubType].Contains (nID))
		{
			return true;
		}else
		{
			return false;
		}
	}
	
	#endregion

	#region NewImage용 Data Push

	// New Inven.
	public void pushNewInven(INVENTYPE eInvenType, int nSerialID, bool bCheckNew)
	{
		// Serials with NONE or MAX are not stored, but bCheckNew still refreshes the badges.
		if(eInvenType > INVENTYPE.NONE && eInvenType < INVENTYPE.MAX)
		{
			int key = (int)eInvenType;
			if(!newInven.ContainsKey(key)) newInven.Add(key, new List<int>());
			newInven[key].Add (nSerialID);
		}

		// 바로 체크할 경우.
		if (bCheckNew) 
		{
			UINewImage.ProcessAll(UINewImage.TYPE.INVEN);
		}
		
	}
	
	// New Book - Reward.
	public bool pushNewBookReward(BOOKTYPE eBookType,int nTableID, bool bCheckNew)
	{
		bool isReward = false;

		if (eBookType == BOOKTYPE.MONSTER) 
		{
			// Each book type is checked against its own collection list and writes to its own
			// category list.
			isReward = AddBookRewardList(eBookType,SingletonBase<GameDataMng>.Inst.cur_player.monster_book, book_Monster_Reward_Info, nTableID);
		} else if (eBookType == BOOKTYPE.ITEM)
		{
			isReward = AddBookRewardList(eBookType,SingletonBase<GameDataMng>.Inst.cur_player.item_book, book_Item_Reward_Info, nTableID);
		}

		if (bCheckNew) 
		{
			UINewImage.ProcessAll(UINewImage.TYPE.BOOK_REWARD);
		}
		return isReward;
	}

	// New Book - Reward 정보 넣기.
	bool AddBookRewardList(BOOKTYPE eBookType,List<int> search_list , List<int> add_list, int nTableID)
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null) 
		{
			return false;
		}

		// Zero, negative or already collected IDs are never treated as completing a book.
		if (nTableID <= 0 ||search_list.Contains (nTableID))
		{
			return false;
		}		
		
		_TABLE_ITEM table_item = TableManager.Inst.m_TABLE_ITEM.Find (nTableID);
		if(table_item == null)
		{
			return false;
		}
		
		_TABLE_BOOK table_book = TableManager.Inst.m_TABLE_BOOK.Find (table_item.dwBook_index);
		
		if(table_book == null || SingletonBase<GameDataMng>.Inst.cur_player.book_reward.Contains ((int)table_book.dwID))
		{
			// 테이블 상에도 없는 내용 혹은 이미 보상처리가 된 내용.
			return false;
		}
		
		// Count starts at 1 for the entry being pushed, which the check above shows is not yet in
		// search_list. Example: dwCount 3 with two other entries already collected gives 1 + 2 =
		// 3, so the book becomes reward-ready.
		int Count = 1;
		for(int i = 0; i< table_book.dwCount; i++)
		{
			if(search_list.Contains ((int)table_book.dwItemID[i]))
			{
				Count++;
			}
		}
		
		if(Count >= table_book.dwCount)
		{
			if(!add_list.Contains ((int)table_book.dwCategoryID))
				add_list.Add ((int)table_book.dwCategoryID);
		}else
		{
			return false;
		}
		
		int key = (int)eBookType;
		if(!newRewardBook.ContainsKey(key)){
			newRewardBook.Add(key, new List<int>());
		}	
		
		if(!newRewardBook[key].Contains ((int)table_book.dwID))
		{
			newRewardBook[key].Add ((int)table_book.dwID);
		}

		return true;
	}

	// New Book - 보상 없는 도감 정보 넣기.
	public void pushNewBook(BOOKTYPE eBookType,int nTableID, bool bCheckNew)
	{
		if (SingletonBase<GameDataMng>.Inst.cur_player == null) 
		{
			return;
		}

		// 보상 도감 체크 - 일단 보상, 도감 구분 없이 체크.
		pushNewBookReward (eBookType,nTableID,bCheckNew);

		if (eBookType == BOOKTYPE.MONSTER) 
		{
			if (nTableID <= 0 ||SingletonBase<GameDataMng>.Inst.cur_player.monster_book.Contains (nTableID))
			{
				return;
			}		
			
			_TABLE_ITEM table_item = TableManager.Inst.m_TABLE_ITEM.Find (nTableID);
			if(table_item == null)
			{
				return;
			}
			
			_TABLE_BOOK table_book = TableManager.Inst.m_TABLE_BOOK.Find (table_item.dwBook_index);
			
			if(table_book == null || SingletonBase<GameDataMng>.Inst.cur_player.book_reward.Contains ((int)table_book.dwID))
			{
				// 테이블 상에도 없는 내용 혹은 이미 보상처리가 된 내용.
				return;
			}
			
			
			// The monster path goes through the item table to the book row and records its
			// category; entries whose book is already rewarded get no toggle and are not added to
			// newBook.
			if(!book_Monster_ToggleInfo.Contains ((int)table_book.dwCategoryID))
				book_Monster_ToggleInfo.Add ((int)table_book.dwCategoryID);
		} 
		else if (eBookType == BOOKTYPE.ITEM) 
		{
			if (nTableID <= 0 ||SingletonBase<GameDataMng>.Inst.cur_player.item_book.Contains (nTableID))
			{
				return;
			}
			
			_TABLE_ITEM table_item = TableManager.Inst.m_TABLE_ITEM.Find (nTableID);	

			// The item path records the item's dwSetID without looking up the book table; the ID
			// is still added to newBook when the item row is missing.
			if(table_item != null && !book_Item_ToggleInfo.Contains ((int)table_item.dwSetID))
				book_Item_ToggleInfo.Add ((int)table_item.dwSetID);
		}
		else
		{
			return;
		}		
		
		int key = (int)eBookType;
		if(!newBook.ContainsKey(key))
		{		
			newBook.Add(key, new List<int>());
		}
		
		// Only entries that passed the checks for their type reach here; an unknown book type
		// returns earlier.
		newBook[key].Add (nTableID);

		if (bCheckNew) 
		{
			UINewImage.ProcessAll(UINewImage.TYPE.BOOK);
		}
	}
	
	// 미션.
	bool check_Quest(Dictionary<int, JalbeRix.Struct._QUEST_DATA> quest_datas)
	{
		if(quest_datas != null) 
		{
			foreach(JalbeRix.Struct._QUEST_DATA data in quest_datas.Values)
			{
				// Only quests in QUESTSTATE_REWARD that still exist in the quest table
				// count.
				if(data != null && data.nState == (int)JalbeRix.Enum.eQUESTSTATE.QUESTSTATE_REWARD 
				   && TableManager.Inst.m_TABLE_QUEST.Find (data.nQuestID) != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	#endregion

	#region 아이템제작 관련 내용

	
	// 레시피 변경점.
	public void resetMaterialInfo()
	{
	}

	// 선택시 토글 유지.
	public void resetItemMakeToggleInfo()
	{
	}
	
	// 레시피 체크.
	public bool checkItemMake(_TABLE_RECIPE recipe)
	{
		return false;
	}
	#endregion


	#region 전투 아이템.

	// 던전 입장 전 인벤 아이템 백업.
	public void ItemBackup()
	{
		bStartBattle = true;

		// Inventories in ItemMng are keyed by the local player's ID cast to uint.
		uint userKey = (uint)SingletonBase<GameDataMng>.Inst.my_player_id;
		
		backupInvenitemSerial.Clear ();
		if (SingletonBase<ItemMng>.Inst.items.ContainsKey (userKey)) 
		{
			foreach (Item item in SingletonBase<ItemMng>.Inst.items [userKey].Values) 
			{
				if(item != null && item.Is_Item)
				{
					// Items already flagged new are left out of the snapshot, so after the dungeon
					// they are treated as new again and keep their badge.
					if(!CheckInvenNewIcon ((int)INVENTYPE.ITEM, item.item_data.nSerial))
					{
						backupInvenitemSerial.Add (item.item_data.nSerial);
					}			
				}
			}
		}
		
		backupMonsterSerial.Clear ();
		if (SingletonBase<ItemMng>.Inst.monsters.ContainsKey (userKey)) 
		{
			foreach (Item monster in SingletonBase<ItemMng>.Inst.monsters [userKey].Values) 
			{
				if(monster != null && monster.Is_Monster)
				{
					if(!CheckInvenNewIcon ((int)INVENTYPE.MONSTER, monster.monster_data.nSerial))
					{
						backupMonsterSerial.Add (monster.monster_data.nSerial);
					}
					
				}
			}
		}
	}
	// 던전에서 아이템을 먹었을 경우 처리.
	public void checkNewBookItem_Dungeon(JalbeRix.Struct._USER_DATA UserData)
	{
		if (SingletonBase<GameDataMng>.Inst.my_player == null) {
			return;
		}

		// Returns early unless ItemBackup has run; it must be called before
		// checkNewInvenItem_Dungeon, which clears the flag.
		if(SingletonBase<NewImageMng>.Inst.bStartBattle)
		{
			for(int i =0; i < UserData.nItemBook.Length; i++)
			{
				int itemID = UserData.nItemBook[i];
				
				// Assumes the player's book lists do not yet contain the dungeon results, so
				// anything found there is skipped as old.
				if(itemID <= 0 || SingletonBase<GameDataMng>.Inst.my_player.item_book.Contains (itemID))
				{
					continue;
				}
				
				// Badges are refreshed once after both loops, not after each entry.
				SingletonBase<NewImageMng>.Inst.pushNewBook(BOOKTYPE.ITEM,itemID,false);
				
				
			}
			
			for(int i =0; i < UserData.nMonsterBook.Length; i++)
			{
				int itemID = UserData.nMonsterBook[i];
				
				if(itemID <= 0 || SingletonBase<GameDataMng>.Inst.my_player.monster_book.Contains (itemID))
				{
					continue;
				}
				
				SingletonBase<NewImageMng>.Inst.pushNewBook(BOOKTYPE.MONSTER,itemID,false);
				
			}
						
			UINewImage.ProcessAll (UINewImage.TYPE.BOOK);
			UINewImage.ProcessAll (UINewImage.TYPE.BOOK_REWARD);
		}
	}
	
	public void checkNewInvenItem_Dungeon()
	{
		// Any item or monster serial missing from the pre-dungeon snapshot is pushed as new; item
		// serials of 0 are ignored.
		if(SingletonBase<NewImageMng>.Inst.bStartBattle)
		{
			uint userKey = (uint)SingletonBase<GameDataMng>.Inst.my_player_id;
			if (SingletonBase<ItemMng>.Inst.items.ContainsKey (userKey)) 
			{
				foreach (Item item in SingletonBase<ItemMng>.Inst.items [userKey].Values) 
				{
					if(item == null) continue;
					
					if(item.Is_Item && item.item_data.nSerial != 0 &&  !backupInvenitemSerial.Contains (item.item_data.nSerial))
					{
						pushNewInven (INVENTYPE.ITEM,item.item_data.nSerial,false);
					}
					
				}
			}
			
			
			if (SingletonBase<ItemMng>.Inst.monsters.ContainsKey (userKey)) 
			{
				foreach (Item monster in SingletonBase<ItemMng>.Inst.monsters [userKey].Values) 
				{
					if(monster == null) continue;
					if(monster.Is_Monster &&  !backupMonsterSerial.Contains (monster.monster_data.nSerial))
					{
						pushNewInven (INVENTYPE.MONSTER,monster.monster_data.nSerial,false);
					}
					
				}
			}

			UINewImage.ProcessAll (UINewImage.TYPE.INVEN);		
			
			// Resets the battle state so that a later call does nothing until the next ItemBackup.
			bStartBattle = false;
			backupInvenitemSerial.Clear ();
			backupMonsterSerial.Clear ();
		}

	}


	#endregion


	#region 건물 업그레이드 체크

	public int CheckFormationUpgradeComplete()
	{
		int nCount = 0;
		
		var playerData = SingletonBase<GameDataMng>.Inst.cur_player;
		if(playerData == null) return nCount;
		
		// Counts the entries in formation_upgrade_time whose upgrade is flagged complete; a null
		// current player gives 0.
		foreach(var data in playerData.formation_upgrade_time)
		{
			if(data.Value.is_upgrade_complete) nCount++;
		}
		
		
		return nCount;
	}
	
	public int CheckSiegeUpgradeComplete()
	{
		int nCount = 0;
		
		// Sums the completed-upgrade counts ItemMng reports for the four siege collections.
		nCount += SingletonBase<ItemMng>.Inst.GetUpgradeCompleteCount(SingletonBase<ItemMng>.Inst.siege_traps);
		nCount += SingletonBase<ItemMng>.Inst.GetUpgradeCompleteCount(SingletonBase<ItemMng>.Inst.siege_guards);
		nCount += SingletonBase<ItemMng>.Inst.GetUpgradeCompleteCount(SingletonBase<ItemMng>.Inst.siege_ordnances);
		nCount += SingletonBase<ItemMng>.Inst.GetUpgradeCompleteCount(SingletonBase<ItemMng>.Inst.siege_servants);
		
		return nCount;
	}
	#endregion

}

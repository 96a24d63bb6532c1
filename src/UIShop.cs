using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 상점 처리
/// </summary>
public class UIShop : UIBase
{
	//상점 아이템 리스트 관리 멤버 변수 선언
	protected List<UIShopItem> items = new List<UIShopItem> ();

	// 선택한 Toggle
	protected int select_toggle = 0;

	//서브 탭 메뉴들 관리 멤버 변수 선언
	protected Dictionary<int, int> m_SubTab = new Dictionary<int, int>();

	//버프득 소유 현황 표시하는 label
	public UILabel txt_point;
	public UILabel txt_vip_point;

	/// <summary>
	/// Indexed the same as toggles, select_toggle and the m_SubTab keys. Table i is filled from
	/// group i + 1 in Awake.
	/// </summary>
	public UITable[] tables;			// 모든 테이블
	/// <summary>
	/// Tab index passed to SetToggle or SetSubToggle must be a valid index into this array.
	/// </summary>
	public UIToggle[] toggles;			// 재화 재게 toggle
	/// <summary>
	/// Element 0 is switched on in Awake. SetSubToggle selects another element by sub index one
	/// frame after the main tab.
	/// </summary>
	public UIToggle[] ui_money_toggles;

	/// <summary>
	/// Shown only when UILimit.limitContents returns false for SIEGEWAR. The tab table is
	/// repositioned afterwards.
	/// </summary>
	public GameObject ui_SiegeShop;
	public UITable ui_tab_table;

	/**
	 * 초기화
	 */
	void Awake()
	{
		//UI ID 셋팅
		m_UIID = UIMng.UIID.SHOP;

		//lobby top
		UILobbyTop ntop = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
		// Unsubscribed in OnDestroy. The lobby state handler opens reserved VIP or first-charge
		// popups when the lobby is entered.
		if( ntop ) ntop.On_ChangeLobbyState += On_ChangeLobbyState;

		//각각의 shop item 설정
		for (int i = 0; i < tables.Length; ++i) 
		{
			//상점관련 item 채우기
			AddShopItems( i, (i + 1) );

			//각각 테이블 마다 reposition 델리게이트 메소드에 OnReposition 메소드 추가
			tables[i].onReposition += OnReposition;
		}

		//상점 Service 타입 설정
		Service _service = SingletonBase<StartupServices>.Inst.GetService( Purchase.GetMarkeType() );
		// True only when a service exists for this market and its STORE flag is off. This is the
		// opposite of the branch in AddShopItems that drops group-present rows.
		bool user_id = (_service != null) && !_service.IsFlag( StartupFlag.STORE );

		//user_id가 true 일 경우
		if( user_id == true )
		{
			//상점 패키지 오픈
			OpenPackage();
		}

		//버프득 소유 현황
		SingletonBase<SocketMng>.Inst.PacketManager.AddEvent( JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_ITEM_ID, (o) =>
		{
			//상점관련 아이템 클라이언트 패킷 o값으로 _PACKET_SERVER_CLIENT_BUY_ITEM 클래스에 대입
			JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_ITEM product = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_ITEM)o;
			// Unity's overloaded equality makes this true after the shop object is destroyed. The
			// return code is still passed back, but the destroyed labels are not touched.
			if( this == null ) return product.nReturnCode;

			//상점관련 아이템 클라이언트 패킷 리턴 코드
			int error_code = product.nReturnCode;

			//상점관련 아이템 클라이언트 패킷 리턴코드가 0보다 크면
			if( error_code > 0 )
			{
				//txt_point 존재하면 소유버프득 포인트 변경
				if( txt_point ) txt_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint.ToString();
				//txt_vip_point 존재하면 vip 포인트 변경
				if( txt_vip_point ) txt_vip_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint.ToString();
			}

			//상점관련 아이템 클라이언트 패킷 리턴코드 반환
			return error_code;
		});

		//toggle 
		if( ui_money_toggles != null && ui_money_toggles[0] ) ui_money_toggles[0].value = true;

		//toggle 설정
		SetToggle( select_toggle );
	}//Awake()..

	/**
	 * Unity가 활성화 될 때 처리
	 */
	protected override void OnEnable()
	{
		// The screen view is logged on every enable, not only on first open.
		SingletonBase<GoogleAnalytics>.Inst.LogScreen ("상점", "UIShop");

		//부모 메소드 OnEnable() 호출
		base.OnEnable();

		//ui 데일리 리워드 요청
		RequestDailyReward ();

		//상점 패키지 데이터 초기화
		InitPackageData ();

		//lobby top 설정
		UILobbyTop lobbytop = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
		// Uses Unity's implicit bool conversion, so a destroyed LobbyTop counts as absent.
		if( lobbytop != false )
		{
			// While the shop is enabled, the right section is hidden and the jewel display is
			// shown. OnDisable reverses both.
			lobbytop.SetActiveRight( false );
			lobbytop.SetActiveJewel( true );
		}

		//버프득 소유 현황
		if( txt_point != null ) txt_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nRecomposePoint.ToString();
		// These labels are also updated by the buy-item packet handler when its return code is
		// above 0.
		if( txt_vip_point ) txt_vip_point.text = SingletonBase<GameDataMng>.Inst.cur_player.user_data.nVipShopPoint.ToString();

		//공성전 ui 상점으로 설정
		if( ui_SiegeShop != null )
		{
			//공성전 컨텐츠 제한 조건이 false 면 공성전 활성화
			ui_SiegeShop.SetActive( (UILimit.limitContents(UILimit.Type.SIEGEWAR, 0, 0, false) == false ) );

			//ui 테이블 존재하면 리포지션 실행
			if( ui_tab_table != null ) ui_tab_table.repositionNow = true;
		}

		//선택된 tutorial_type이 GACHA 이면 토글 설정
		if( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.GACHA )
		{
			// During the GACHA tutorial the first tab is always forced. SetToggle sets
			// select_toggle at once, so the m_SubTab lookup below already uses the new index, even
			// though the toggle itself changes a frame later.
			SetToggle(0);
		}//if( SingletonBase<GameDataMng>.Inst.my_player.tutorial_type == TutorialMng.eTUTORIAL.GACHA )..
		else SetToggle(select_toggle);

		//m_SubTab 컨테이너에 select_toggle 값이 있는지 체크
		if( m_SubTab.ContainsKey( select_toggle ) )
		{
			//그룹타입 선택
			ChangeGroupType(m_SubTab[select_toggle]);
		}//if( m_SubTab.ContainsKey( select_toggle ) )..
		else 
		{
			//그룹타입 선택
			ChangeGroupType(0);
		}

		//서버로 상점 제한판매 Refresh요청
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Refresh_Limit();
	}//protected override void OnEnable()..

	/**
	 * Unity의 OnDisable()는 GameObject가 Active로 비활성화 될 때에 의해 호출된다. 
	 */
	protected override void OnDisable()
	{
		//부모 메소드 OnDisable() 호출
		base.OnDisable();

		//UIMng가 없으면 반환
		if( SingletonBase<UIMng>.Get == null ) return;

		//lobbytop 존재하면
		UILobbyTop lobbytop = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
		// Skipped when UIMng is already gone, which can happen during shutdown.
		if( lobbytop )
		{
			//lobbytop 활성화 실행
			lobbytop.SetActiveRight( true );
			// Restores the lobby top to the state it had before OnEnable changed it.
			lobbytop.SetActiveJewel( false );
		}//if( lobbytop )..

	}//protected override void OnDisable()..

	/**
	 * ui 데일리 리워드 요청
	 */
	public void RequestDailyReward(){
		//JS 프로토콜에 출석보상, 쿠폰보상, 구독 / 접속 시 지급되는 보상 요청
		SingletonBase<JsProtocol>.Inst.StartCoroutine(JsProtocol.RequestDailyReward(null));
	}//RequestDailyReward()..

	/**
	 * 보석 상점 구성품 초기 구매여부 갱신
	 */
	public void RefreshFirst_Item()
	{
		// Loops over every created item, including hidden ones, so switching tabs later shows
		// up-to-date state.
		for( int i = 0; i < items.Count; ++i )
		{
			UIShopItem item = items[i];

			if( item != null )
			{
				item.RefreshFirst_Item();
			}//if( item != null )..

		}//for( int i = 0; i < items.Count; ++i )..
	}//RefreshFirst_Item()..

	/**
	 * 오브젝트가 파괴될 때 호출
	 */
	protected override void OnDestroy()
	{
		//부모 메소드 OnDestroy() 호출
		base.OnDestroy();


		//유니티 오브젝트인 tables가 참조하는 값이 null인지 체크
		if(tables != null ) 
		{
			//유니티 오브젝트인 tables가 참조하는 값이 null이 아닐 경우 실행
			for ( int i = 0; i < tables.Length; ++i)
			{
				//tables가 유효한지 체크, tables가 가르키는 곳이 있으면 내부로직 실행
				if( tables[i] ) tables[i].onReposition -= OnReposition;
			}//for( int i = 0; i < tables.Length; ++i)..
		}//if(tables != null ) ..

		//UIMng가 없으면 반환
		if( SingletonBase<UIMng>.Get == null ) return;

		//SocketMng 초기화 되어있으면
		if( SingletonBase<SocketMng>.Get )
		{
			//상점 관련 아이템 처리하는 메소드 제거
			SingletonBase<SocketMng>.Get.PacketManager.RemoveEvent(JalbeRix.Protocol._PACKET_SERVER_CLIENT_BUY_ITEM_ID, (o) =>
			{
				return 0;
			});
		}//if( SingletonBase<SocketMng>.Get )..

		//lobby ui 존재하면
		UILobbyTop ntop = SingletonBase<UIMng>.Get.GetUI<UILobbyTop>( UIMng.UIID.LOBBY_TOP );
		if( ntop ) ntop.On_ChangeLobbyState -= On_ChangeLobbyState;
	}//OnDestroy()..

	/**
	 * 그룹 상점 처리
	 */
	private void OpenPackage()
	{
		//상점 패키지 리스트 컨테이너에 존재하는 상점 리스트 체크
		foreach( KeyValuePair<uint, JsonStruct.PackageInfo> element in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageInfoList )
		{
			//상점 패키지 리스트 컨테이너에 존재하는 상점 리스트가 주문형 상점일 경우
			if ( element.Value.packagetype == (int)JsonStruct.PackageInfo.PACKAGE_TYPE.SPECIAL_PACKAGE)
			{
				//열려있는 패키지이면
				if (SingletonBase<GameDataMng>.Inst.mPackageInfoMng.isOpenPackage( element.Value ) == true)
				{
					//m_PackageUseList에 element.Value.packageid가 없을 경우
					if (!SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageUseList.ContainsKey(element.Value.packageid))
					{
						//상점 패키지 리스트 컨테이너에 존재하는 상점 리스트가 주문형 상점인 상점은 OPEN 되었던 시간을 알수있도록 저장
						string EndTime = PlayerPrefs.GetString(element.Value.packageid.ToString() );
						// Year, month and day digits are joined as written, with no separators.
						// The result is parsed with long.Parse and compared with the value saved
						// under the package id, which is "0" when nothing parseable was stored.
						string OpenTime = StringMng.Format("{0}{1}{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day );

						//시간 관련된 부분 초기화
						long day = 0;

						//EndTime의 값이 존재하지 않으면
						if(!long.TryParse(EndTime, out day ))
						{
							//OPEN 되었던 시간 없으면 패키지 id 키에 "0" 저장
							PlayerPrefs.SetString(element.Value.packageid.ToString(),"0");
						}//if(!long.TryParse(EndTime, out day ))..
							 
						//현재 시간이랑 비교하기 위해 OPEN 되었던 시간과 현재 스테틱 시간 체크
						//현재 시간이 해당 패키지가 구매할 수 있는 시간보다 이전이다.
						if(day < long.Parse(OpenTime))
						{
							//상점 리스트 구매할수 있도록 패지기 info 폼 셋팅
							JsonStruct.PackageInfo[] PkInfo = new JsonStruct.PackageInfo[2];
							//상점 패키지 info 폼 foreach() 문에서 인덱스 첫번째
							PkInfo[0] = element.Value;
							//상점 패키지 info 폼 두번째 NULL 셋팅
							PkInfo[1] = null;
						
							//상점 패키지 구매할수 있도록 셋팅한 패키지 info 폼 PKInfo 매개변수로 전달 
							//UIPackageMng의 m_PackageList 컨테이너에 상점 패지키 리스트 추가
							SingletonBase<UIPackageMng>.Inst.AddPackage(PkInfo);

							//상점 패키지 리스트 컨테이너에 m_PackageUseList의 pakage_id가 element.Value.packageid와 동일하지 않을 경우
							if (!SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageUseList.ContainsKey(element.Value.packageid))
							{
								//상점 패키지 리스트 m_PackageUseList 컨테이너에 상점 패키지 리스트 추가
								SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageUseList.Add(element.Value.packageid, element.Value);
							}//if (!SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageUseList.ContainsKey(element.Value.packageid))..
						}//if(day < long.Parse(OpenTime))..
					}//if (!SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageUseList.ContainsKey(element.Value.packageid))..
				}//if (SingletonBase<GameDataMng>.Inst.mPackageInfoMng.isOpenPackage( element.Value ) == true)..
			}//if (element.Value.packagetype == (int)JsonStruct.PackageInfo.eType.ORDER)..
		}//foreach( KeyValuePair<uint, JsonStruct.PackageInfo> element in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageInfoList )..
	}//OpenPackage()..

	/**
	 * UI에서 All(ALL_BUY)가 눌렸을 때 실행됨
	 */
	public void OnChangeGroupTypeAll( UIToggle ui_toggle )
	{
		//중복 호출 방지
		if( ui_toggle != null && ui_toggle.value == true )
		{
			//상점 아이템 타입별로 구분해서 리스트 출력
			OnChangeGroupType( 0 );
		}//if( ui_toggle != null && ui_toggle.value == true )..

	}//OnChangeGroupTypeAll( UIToggle ui_toggle )..

	/**
	 * UI에서 First가 눌렸을 때 실행됨
	 */
	public void OnChangeGroupTypeFirst( UIToggle ui_toggle )
	{
		//중복 호출 방지
		if( ui_toggle != null && ui_toggle.value == true )
		{
			//상점 아이템 타입별로 구분해서 리스트 출력
			OnChangeGroupType( 1 );
		}//if( ui_toggle != null && ui_toggle.value == true )..

	}//OnChangeGroupTypeFirst( UIToggle ui_toggle )..

	/**
	 * UI에서 Second가 눌렸을 때 실행됨
	 */
	public void OnChangeGroupTypeSecond( UIToggle ui_toggle )
	{
		//중복 호출 방지
		if( ui_toggle != null && ui_toggle.value == true )
		{
			//상점 아이템 타입별로 구분해서 리스트 출력
			OnChangeGroupType( 2 );
		}//if( ui_toggle != null && ui_toggle.value == true )..

	}//OnChangeGroupTypeSecond( UIToggle ui_toggle )..

	/**
	 * UI에서 눌렸을 때 실행됨
	 * 상점 아이템 타입별로 구분해서 리스트 출력
	 * @param nIndex - 인덱스
	 */
	private void OnChangeGroupType(int nIndex)
	{
		//m_SubTab컨레이터에 select_toggle 키값이 있는지 체크
		if( m_SubTab.ContainsKey(select_toggle) == false)
		{
			//없을 경우 keyu값 및 nIndex 리턴값으로 컨레이터에 등록 
			m_SubTab.Add(select_toggle, nIndex);
		}//if( m_SubTab.ContainsKey(select_toggle) == false)..
		else
		{
			//존재할 경우 다시 넣어줌
			m_SubTab[select_toggle] = nIndex;
		}//else ..

		//인덱스에 관한  그룹타입 선택 메소드 실행 
		ChangeGroupType(nIndex);

	}//OnChangeGroupType(int nIndex)..

	/**
	 * 델리게이트 OnReposition() 정의된 메소드 실행 ( 상점 ) 
	 * 포인터가 가르키는 것을 실행 ( 루틴 형식에 맞는 함수를 가리킬 수 있음 ) 
	 */
	private void OnReposition()
	{
		//tables 인스펙터에 추가된 것으로 실행
		for( int i = 0; i < tables.Length; ++i )
		{
			//테이블의 부모에서 UIScrollView 가져오기
			UIScrollView scroll_view = tables[i].GetComponentInParent<UIScrollView>();

			//상점 옵젝 스크롤 뷰 컴포넌트에 UIScrollView 가 null 이 아닐 경우 실행
			if( scroll_view != null )
			{
				//ResetPosition() 초기화
				scroll_view.ResetPosition();
			}//if( scroll_view != null )..

		}//for( int i = 0; i < tables.Length; ++i )..

	}//OnReposition()..

	/**
	 * 상점 그룹 변경
	 */
	protected void ChangeGroupType(int nIndex)
	{
		//현재 내가 선택한 캐릭터를 말한다.
		uint class_index = SingletonBase<GameDataMng>.Inst.cur_avatar_class;

		// An item shows only if its dwClass is 0 (any class) or equals the current avatar class. A
		// group index of 0 shows every item that passes the class check; any other index shows
		// only items with that dwGrouptype.
		for( int i = 0; i < items.Count; ++i )
		{
			//상점 아이템 등록해서 처리
			UIShopItem item = items[i];

			// Slots may be null or destroyed. Unity's overloaded equality treats destroyed items
			// as null.
			if( item != null )
			{
				//상점 테이블 클래스가 0이면 모든 캐릭터 타입에서 사용가능 vs 특정 캐릭터 사용가능
				if( item.GetTableShop().dwClass == 0 || item.GetTableShop().dwClass == class_index )
				{
					//그룹 인덱스가 0보다 크면
					if( nIndex > 0 )
					{
						//item 테이블 그룹 타입이 인덱스와 동일했을 경우
						if( item.GetTableShop().dwGrouptype == nIndex )
						{
							//item gameobject를 활성화
							item.gameObject.SetActive( true );
						}//if( item.GetTableShop().dwGrouptype == nIndex )..
						else
						{
							//동일하지 않을경우 비활성화
							item.gameObject.SetActive( false );
						}//else ..
					}//if( nIndex > 0 )..
					else
					{
						//item 테이블 활성화
						item.gameObject.SetActive( true );
						// Limited-package state is refreshed only in the all-groups view.
						item.SetLimitedPackage();
					}//else ..
				}//if( item.GetTableShop().dwClass == 0 || item.GetTableShop().dwClass == class_index )..
				else
				{
					//해당 아이템 비활성화
					item.gameObject.SetActive( false );
				}//else ..
			}//if( item != null )..
		}//for( int i = 0; i < items.Count; ++i )..

		// The tables are repositioned after items are shown or hidden. Each reposition raises
		// OnReposition, which resets every scroll view.
		for( int i = 0; i < tables.Length; ++i )
		{
			//재배열 처리
			tables[i].repositionNow = true;
		}//for( int i = 0; i < tables.Length; ++i )..

	}//ChangeGroupType( int nIndex )..

	/**
	 * UI에서 Toggle 선택되었을때 호출되는 경우
	 */
	public void OnChangeValue()
	{
		//toggles.Length 개수 만큼 반복
		for( int i = 0; i < toggles.Length; ++i )
		{
			//toggle 의 값이 참이면
			if( toggles[i].value == true )
			{
				//선택 toggle 값 인덱스 설정
				select_toggle = i; 

				//m_SubTab에 select_toggle 키값이 있으면
				if( m_SubTab.ContainsKey( select_toggle ) == true )
				{
					//그룹타입 변경
					ChangeGroupType(m_SubTab[select_toggle]);
				}//if( m_SubTab.ContainsKey( select_toggle ) == true )..

				// Only the first toggle whose value is true is used. If its index has no m_SubTab
				// entry, the visible group is left unchanged.
				break;

			}//if( toggles[i].value == true )..

		}//for( int i = 0; i < toggles.Length; ++i )..
	}//OnChangeValue()..

	/**
	 * 인자값에 따른 toggle 설정
	 */
	public void SetToggle( int nIndex )
	{
		//선택 toggle 값 인덱스 설정
		select_toggle = nIndex;

		//toggle 값 설정
		StartCoroutine(ChangeTab(false, nIndex));
	}//SetToggle( int nIndex )..

	/**
	 * 서브 toggle 설정
	 */
	public void SetSubToggle( int nIndex, int nSubIndex )
	{
		//선택 toggle 값 인덱스 설정
		select_toggle = nIndex;

		//toggle / SubToggle 값 설정
		StartCoroutine(ChangeTab(true, nIndex, nSubIndex));
	}//SetSubToggle( int nIndex, int nSubIndex )..

	/**
	 * 인자값에 따른 toggle 설정
	 */
	private IEnumerator ChangeTab(bool bSub, int nIndex, int nSubIndex = 0)
	{
		//delta time 시간 스킵
		yield return null;

		//toggles가 null이 아니고 toggles[nIndex]가 유효하면 true 설정
		if( toggles != null && toggles[nIndex] ) toggles[nIndex].value = true;
		//delta time 시간 스킵
		yield return null;
		//보석 상점 서브 UI가 있을 경우
		//ui_money_toggles가 있고 nSubIndex가 ui_money_toggles의 개수보다 작은지 체크
		if( bSub && ui_money_toggles != null && ui_money_toggles.Length > nSubIndex && ui_money_toggles[nSubIndex] != null )
		{
			//ui_money_toggles의 value 값을 true로 설정
			ui_money_toggles[nSubIndex].value = true;

		}//if( bSub && ui_money_toggles != null && ui_money_toggles.Length > nSubIndex )..
	}//ChangeTab(bool bSub, int nIndex, int nSubIndex = 0)..

	/**
	 * 상점 아이템을 생성해서 table에 붙이고 items에 추가
	 */
	private void AddItem(List<UIShopItem> items, UITable table, _TABLE_SHOP _tb_shop, UIShopItem.GAIN_TYPE _type)
	{
		//상점 아이템 UIShopItem prefab 으로 인스턴스 생성하기
		UIShopItem item = Util.InstantiateComponent<UIShopItem>("UI/Prefab/Shop/UIShopItem.prefab");
		//상점 아이템 설정할 경우
		if( item != null )
		{
			//테이블 상점 정보 및 구매 타입으로 상점 아이템 설정
			item.Set( _tb_shop, _type );
			//상점 아이템 노드 갱신하기
			NGUITools.SetChild( table.gameObject, item.gameObject );

			//items 컨테이너에 상점 items 추가
			items.Add( item );
		}//if( item != null )..
	}//AddItem( List<UIShopItem> items, UITable table, _TABLE_SHOP _tb_shop, UIShopItem.GAIN_TYPE _type )..

	/**
	 * 상점 아이템 채우기 
	 */
	public void AddShopItems( int table_index, int group_index )
	{
		//m_SubTab컨레이터에 table_index 키값이 있는지 체크
		if( m_SubTab.ContainsKey(table_index) == false)
		{
			//없을 경우 keyu값 및 table_index 리턴값으로 컨레이터에 등록 
			m_SubTab.Add(table_index, 0);
		}//if( m_SubTab.ContainsKey(table_index) == false)..
		else
		{
			//존재할 경우 0 넣어줌
			m_SubTab[table_index] = 0;
		}//else ..

		//SingletonBase<StartupServices>에 GetService 매개변수로 상점 Service 타입 전달
		Service _service = SingletonBase<StartupServices>.Inst.GetService( Purchase.GetMarkeType() );
		//상점 Service 타입 설정
		int market_type = (int)Purchase.GetMarkeType();

		//상점 주머니 개수 초기화
		int cnt = 0;

		//상점 설정 관련 group_index 그룹 처리 관련 조건문
		int group_id = 0;
		// Maps the table's group_index to the dwShopGroup value searched below. Groups 1 to 3 are
		// used as is, 4 to 6 shift up by one (4 gives 5, 6 gives 7), and 7 and 8 add 14 (7 gives
		// 21, 8 gives 22). The dwAppType filter below tests group_index 5, which is shop group 6,
		// not group_id.
		switch (group_index) 
		{
		case 1:
		case 2:
		case 3:
			group_id = group_index;
			break;
		case 4:
		case 5:
		case 6:
			group_id = group_index + 1;
			break;
		case 7:
		case 8:
			group_id = group_index + 14;
			break;
		default:
			group_id = group_index;
			break;
		}//switch (group_index)..

		//foreach 문으로 상점 테이블의 개수만큼 반복문 실행
		foreach (_TABLE_SHOP _tb_shop in TableManager.Inst.m_TABLE_SHOP.Find(0, 99999999, "dwShopGroup", group_id, group_id) )
		{
			//상점 테이블 상점 체크
			if(_tb_shop == null) continue;
			//상점 테이블 Service 타입이 특정 상점이 아니거나 상점 설정관련 타입이 Service 타입이 아닐 경우
			//Service 타입이 유효한지 체크 / Service 속성이 상점이 표시 되거나 설정과 일치하지 않으면
			if(_tb_shop.dwStoreType != 0 && _tb_shop.dwStoreType != market_type ) continue;
		
			//그룹 상점이 5이고 상점 상점 테이블 상점 속성 활성화 되거나 동일한 속성이 아니면
			if(group_index == 5 && _tb_shop.dwAppType != 1 ) continue;

			// When the STORE flag is set, rows with dwOSType 0 and group-present rows are skipped.
			// Otherwise only rows with dwVisible 0 are skipped, so group presents can appear.
			if( _service != null && _service.IsFlag( StartupFlag.STORE) )
			{
				//상점 테이블 운영체제 타입이 0이면 제외
				if(_tb_shop.dwOSType == 0) continue;

				//그룹 선물 아이템은 제외
				if(_tb_shop.dwBuyType == (int)JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_GIFTCASH) continue;
			}//if( _service != null && _service.IsFlag( StartupFlag.STORE ) )..
			else
			{
				//상점 테이블 아이템이 등록되는데 있어서 속성이 표시 옵션이 활성화 되거나
				if(_tb_shop.dwVisible == 0) continue;
			}//else..

			//그룹 선물 부분 처리
			if( _tb_shop.dwBuyType == (int)JalbeRix.Enum.eSHOPTYPE.SHOPTYPE_GIFTCASH)
			{
				//상점 아이템 UIShopItem prefab 으로 인스턴스 생성하기
				AddItem( items, tables[table_index], _tb_shop, UIShopItem.GAIN_TYPE.PRESENT );
			}//if( _tb_shop.dwBuyType == (int)JsonStruct.ePURCHASE_TYPE.GROUP_PRESENT)..
			else
			{
				//상점 아이템 UIShopItem prefab 으로 인스턴스 생성하기
				AddItem( items, tables[table_index], _tb_shop, UIShopItem.GAIN_TYPE.BUY );
			}//else 

			//상점 주머니 개수 cnt
			cnt++;

		}//foreach (_TABLE_SHOP _tb_shop in TableManager.Inst.m_TABLE_SHOP.Find(0, 99999999, "dwShopGroup", group_id, group_id) )..

		//상점 위치 관련 수정 및 update
		tables[table_index].columns = cnt;
		// Column count equals the number of items added, so the whole group is laid out in a
		// single row.
		tables[table_index].repositionNow = true;
	}//AddShopItems( int table_index, int group_index )..

	/**
	 *  public delegate void OnChangeLobbyStateHandler(LOBBY_STATE curr, LOBBY_STATE next); 선언
	 */
	private void On_ChangeLobbyState(UILobbyTop.LOBBY_STATE curr, UILobbyTop.LOBBY_STATE next)
	{
		if( SingletonBase<UIMng>.Inst == null ) return;

		if( next == UILobbyTop.LOBBY_STATE.LOBBY )
		{
			// Only VIP and FIRST_CHARGE reservations are handled here. Any other reserved id is
			// left in place.
			if( SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.VIP || SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.FIRST_CHARGE )
			{
				//처음 충전전이 지났는지 패킷 값 == 0 보다 클 경우
				if( SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.FIRST_CHARGE && SingletonBase<GameDataMng>.Inst.my_player.user_data.nVipFirst > 0 )
				{
					//초기 구매가 지난 경우 초기화
					SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.NONE;
					// The first-charge popup is dropped instead of opened once nVipFirst is above
					// 0.
					return;
				}//if( SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.FIRST_CHARGE && SingletonBase<GameDataMng>.Inst.my_player.user_data.nVipFirst > 0 )..

				//예약된 팝업 열기
				SingletonBase<UIMng>.Inst.OpenUI<UIBase>( SingletonBase<UIMng>.Inst.lobby_popup_reserve, true, true );
				// Cleared after opening, so a reserved popup opens at most once per lobby entry.
				SingletonBase<UIMng>.Inst.lobby_popup_reserve = UIMng.UIID.NONE;
			}//if( SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.VIP || SingletonBase<UIMng>.Inst.lobby_popup_reserve == UIMng.UIID.FIRST_CHARGE )..
		}//if( next == UILobbyTop.LOBBY_STATE.LOBBY )..
	}//On_ChangeLobbyState( UILobbyTop.LOBBY_STATE curr, UILobbyTop.LOBBY_STATE next )..

	/**
	 * 상점 패키지 데이터 초기화
	 */
	private void InitPackageData()
	{
		//상점 패키지 서버에서 정보 요청
		SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackage(() =>
		{
			//상점 UI가 유효하지 않으므로 반환
			if( this == null ) return;

			//상점 정리
			for (int i = 0; i < items.Count; ++i)
			{
				//상점 아이템이 유효한지 체크
				if (items[i])
				{
					//상점관련 UI, 패키지 리미트 설정
					items[i].SetLimitedPackage();
				}//if (items[i])..
			}//for (int i = 0; i < items.Count; ++i)..

			// Tables are repositioned after limited-package state changes, since items may change
			// size or visibility.
			for (int i = 0; i < tables.Length; ++i)
			{
				//테이블의 객체가 유효한지 체크
				if (tables[i])
				{
					//테이블 reposition 초기화
					tables[i].repositionNow = true;
				}//if (tables[i])..
			}//for (int i = 0; i < tables.Length; ++i)..

			//패키지 캐시 파일 목록
			List<string> cacheFiles = new List<string>();

			//컨테이너 m_PackageList 안에 kay value값만큼 실행
			foreach (KeyValuePair<uint, JsonStruct.Package> elements in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList)
			{
				//m_PackageList.Value.cacheFile 이 cacheFiles이 등록되어있지 않으면
				if (!cacheFiles.Contains(elements.Value.cacheFile))
				{
					//elements.cacheFil 를 cacheFiles에 추가함
					cacheFiles.Add(elements.Value.cacheFile);
				}//if (!cacheFiles.Contains(elements.Value.cacheFile))..
			}//foreach (JsonStruct.Package elements in SingletonBase<GameDataMng>.Inst.mPackageInfoMng.m_PackageList)..

			//캐시 파일 목록을 JSON으로 PlayerPrefs에 저장
			PlayerPrefs.SetString("PackageFiles2", JsonConvert.SerializeObject(cacheFiles));
		});//SingletonBase<GameDataMng>.Inst.mPackageInfoMng.RequestPackage(() =>..
	}//InitPackageData()..
}//public class UIShop : UIBase..

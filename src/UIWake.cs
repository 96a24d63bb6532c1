using UnityEngine;

/// <summary>
/// Awakening screen for the selected creature: shows stars, gold cost and materials, and enables
/// the button only when every material is available.
/// </summary>
public class UIWake : UIBase
{
	public UILabel txt_creature; //! 크리쳐 이름 설정
	public UILabel txt_gold; //! 각성 비용
	public UICountActiver ui_creature_grade; //! 크리쳐 등급에 따른 별의 갯수 설정
	public UIWakeMaterial[] ui_materials; //! 각성 재료
	public UITable ui_material_table;
	public UIButton ui_wake; //! 각성 버튼
	public GameObject ui_item_pos;
	public GameObject ui_change_type;

	private UIItem ui_item;
	private Item item;
	private _TABLE_EVOLUTION tb_evolution;

	void Awake ()
	{
        m_UIID = UIMng.UIID.MONSTER_WAKE;

        ui_item = Item.CreateUI();
        NGUITools.SetChild(ui_item_pos, ui_item.gameObject);
	}

	protected override void Start ()
	{
		base.Start ();
		if (SingletonBase<ItemMng>.Inst.cur_select_item != null)
			Set (SingletonBase<ItemMng>.Inst.cur_select_item);
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// 진화 창에서 서블리미트창을 열때 변한 정보 사용하기 위하여 추가
		var UILobbyTop = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		if(UILobbyTop){
			if(UILobbyTop.lobby_state_curr == UILobbyTop.LOBBY_STATE.WAKE){
				// The lobby state chooses between the awakening and evolution layouts; any other
				// state leaves the layout as it was.
				ChangeType(true);
			}else if(UILobbyTop.lobby_state_curr == UILobbyTop.LOBBY_STATE.EVOLUTION){
				ChangeType(false);
			} 
		} 
			
		if (SingletonBase<ItemMng>.Inst.cur_select_item != null)
		Set (SingletonBase<ItemMng>.Inst.cur_select_item);
	}

	/// <summary>
	/// Changes the type.
	/// </summary>
	/// <param name="isWake">If set to <c>true</c> change type.</param> //각성(true), 진화(false)
	private void ChangeType(bool isWake){
		if(ui_change_type){ 
			if(isWake){
				ui_change_type.gameObject.SetActive(true);
			} else { 
				ui_change_type.gameObject.SetActive(false);
			} 
		} 
	}

	/// <summary>
	/// 진화 데이터 갯수에 맞는 UI 설정
	/// </summary>
	public void Set (Item _item)
	{
		if(_item == null || _item.tb_creature == null || !_item.Is_Monster)
		{
			return;
		}

		//! 크리쳐 정보
		item = _item;

		//! 크리쳐 각성 데이터
		tb_evolution = TableManager.Inst.m_TABLE_EVOLUTION[item.tb_creature.dwevolutionID];
		if(tb_evolution == null)
		{
			return;
		}

		//! 아이템
		if(ui_item)
		{
			ui_item.uiID = m_UIID;
			ui_item.item = item;
			ui_item.Init(item.tb_item, 0);
			ui_item.SetSize(140);
		}

		//! 크리쳐 이름 설정
		if(txt_creature)
		{
			txt_creature.text = I2.Loc.ScriptLocalization.Get(item.tb_creature.szName);
		}

		//! 각성 비용 설정
		if(txt_gold)
		{
			txt_gold.text = tb_evolution.dwGold.ToString();
		}

		//! 크리쳐 등급에 따른 별의 갯수 설정
		if(ui_creature_grade)
		{
			// Grades start at 0, so grade 0 shows one star.
			ui_creature_grade.Set(item.tb_creature.dwGrade + 1);
		}

		//! 각성 정보
		if(ui_creature_grade != null && ui_creature_grade.list_gameObject != null)
		{
			for(int i = 0; i < ui_creature_grade.list_gameObject.Length; i++)
			{
				if(ui_creature_grade.list_gameObject[i])
				{
					UISprite target = ui_creature_grade.list_gameObject[i].GetComponent<UISprite>();
					if(target != null)
					{
						// Every star sprite uses the grade-5 image.
						target.spriteName = item.tb_creature.GetGradeSprite(5);
					}
				}
			}
		}

		//! 각성 재료 데이터 갯수에 따른 UI 설정
		bool enableWake = true;
		if(ui_materials != null && ui_materials.Length > 0)
		{
			for(int i = 0; i < ui_materials.Length; ++i)
			{
				// Only as many material slots as both dwitemID and value have entries are filled;
				// extra slots keep old data.
				if(ui_materials[i] && i < tb_evolution.dwitemID.Length && i < tb_evolution.value.Length)
				{
					ui_materials[i].Set(tb_evolution.dwitemID[i], tb_evolution.value[i]);
					if(ui_materials[i].isEnableWake == false)
						enableWake = false;
				}
			}

			if(ui_material_table)
			{
				ui_material_table.repositionNow = true;
			}
		}

		//! 각성 버튼
		if(ui_wake)
		{
			ui_wake.isEnabled = enableWake;
		}
	}

	public void OnClickWake()
	{
		// Checks again on click, because clicks can still reach a disabled button.
		if(ui_wake && !ui_wake.isEnabled)
		{
			return;
		}

		// OnClickWake relies on Set having run, since tb_evolution and item are only assigned
		// there.
		bool is_enough_gold = SingletonBase<UIMng>.Inst.CheckGold((int)tb_evolution.dwGold, true);
		if(is_enough_gold == false)
		{
			return;
		}
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Evolution_Monster (item.monster_data.nSerial);
	}
}

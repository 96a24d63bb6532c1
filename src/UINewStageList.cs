using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stage select screen; its statics find stages in the stage table by type, grade, zone and order.
/// </summary>
public class UINewStageList : UIBase
{
	public enum STAGE_MENU_LIST
	{
		NORMAL,
		NORMAL50,
		CHALLENGE,
	}

	public UINewStageInfo ui_stage_info;
	// The buttons of the selected stage's zone, one a stage in order.
	public UINewStageButtonList ui_stage_button_list;

	List<_TABLE_STAGE> zone_stages = new List<_TABLE_STAGE>();

	void Awake()
	{
		m_UIID = UIMng.UIID.STAGE_LIST;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		int stage = (int)(uint)SingletonBase<GameDataMng>.Inst.stage_table_index;
		if (TableManager.Inst.m_TABLE_STAGE.Find(stage) == null || GetType(stage) < 0)
			stage = GetFirstStageTableIndex();
		SetStage(stage);
	}

	void SetStage(int stage_table_index)
	{
		if (ui_stage_info && stage_table_index > 0)
			ui_stage_info.Set(stage_table_index, true);
		SetStageButtons(stage_table_index);
	}

	// Each button shows a stage of the zone, open when the stage before it is cleared; the selected stage's is toggled on.
	void SetStageButtons(int stage_table_index)
	{
		_TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		if (tb == null || ui_stage_button_list == null || ui_stage_button_list.ui_StageButton == null)
			return;
		zone_stages = Stages(_TABLE_STAGE.GetStageType(tb.dwID)).FindAll(x => x.dwGradeNumber == tb.dwGradeNumber && x.dwZoneNumber == tb.dwZoneNumber);
		GameDataStruct._PLAYER_DATA player = SingletonBase<GameDataMng>.Inst.cur_player;
		for (int i = 0; i < ui_stage_button_list.ui_StageButton.Length; ++i)
		{
			UINewStageButton button = ui_stage_button_list.ui_StageButton[i];
			if (button == null)
				continue;
			button.gameObject.SetActive(i < zone_stages.Count);
			if (i >= zone_stages.Count)
				continue;
			_TABLE_STAGE stage = zone_stages[i];
			JalbeRix.Struct._STAGE_DATA stage_data;
			if (player.cur_stage_datas == null || !player.cur_stage_datas.TryGetValue((int)stage.dwID, out stage_data))
				stage_data = null;
			button.Set(stage.dwPrevStage_index == 0 || player.GetCurStageClearCount((int)stage.dwPrevStage_index) > 0, stage, stage_data);
			UIToggle toggle = button.GetComponent<UIToggle>();
			if (toggle)
				toggle.value = stage.dwID == tb.dwID;
		}
	}

	// A stage button of the zone (its order) selects its stage.
	public void OnClickStage(int index)
	{
		if (index >= 0 && index < zone_stages.Count)
			SetStage((int)zone_stages[index].dwID);
	}

	public void OnClickNext()
	{
		if (ui_stage_info)
			SetStage(GetNextStageTableIndex(ui_stage_info.stage_table_index));
	}

	public void OnClickPrev()
	{
		if (ui_stage_info)
			SetStage(GetPrevStageTableIndex(ui_stage_info.stage_table_index));
	}

	// Replayed by UIMng.UI_COMMAND after a result screen.
	public void OnClickStart()
	{
		if (ui_stage_info)
			ui_stage_info.OnClickStart();
	}

	// Every stage of a stage type, in id order.
	public static List<_TABLE_STAGE> Stages(uint stage_type)
	{
		List<_TABLE_STAGE> list = TableManager.Inst.m_TABLE_STAGE.All().FindAll(x => x != null && _TABLE_STAGE.GetStageType(x.dwID) == stage_type);
		list.Sort((a, b) => a.dwID.CompareTo(b.dwID));
		return list;
	}

	// type is the stage type less one; -1 leaves grade or zone open; zone and stage count from 0 in table order.
	public static int GetStageTableIndex(int type, int grade, int zone, int stage)
	{
		List<_TABLE_STAGE> list = Stages((uint)(type + 1));
		if (grade >= 0)
			list = list.FindAll(x => x.dwGradeNumber == (uint)grade);
		if (zone >= 0)
		{
			List<uint> zones = new List<uint>();
			foreach (_TABLE_STAGE tb in list)
				if (!zones.Contains(tb.dwZoneNumber))
					zones.Add(tb.dwZoneNumber);
			if (zone >= zones.Count)
				return 0;
			uint zone_number = zones[zone];
			list = list.FindAll(x => x.dwZoneNumber == zone_number);
		}
		int index = Mathf.Max(stage, 0);
		return index < list.Count ? (int)list[index].dwID : 0;
	}

	static int Edge(TableConstant.STAGE_TYPE type, bool last)
	{
		List<_TABLE_STAGE> list = Stages((uint)type);
		if (list.Count == 0)
			return 0;
		return (int)list[last ? list.Count - 1 : 0].dwID;
	}

	public static int GetFirstStageTableIndex()
	{
		return Edge(TableConstant.STAGE_TYPE.NORMAL, false);
	}

	public static int GetLastStageTableIndex()
	{
		return Edge(TableConstant.STAGE_TYPE.NORMAL, true);
	}

	public static int GetLastChallengeStageTableIndex()
	{
		return Edge(TableConstant.STAGE_TYPE.CHALLENGE, true);
	}

	public static int GetNextStageTableIndex(int stage_table_index)
	{
		_TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		return tb == null || tb.dwNextStage_index == 0 ? stage_table_index : (int)tb.dwNextStage_index;
	}

	public static int GetPrevStageTableIndex(int stage_table_index)
	{
		_TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		return tb == null || tb.dwPrevStage_index == 0 ? stage_table_index : (int)tb.dwPrevStage_index;
	}

	public static int GetPersonMax(int stage_table_index)
	{
		return _TABLE_STAGE.GetPersonMax((uint)stage_table_index);
	}

	// Shop column of a stage: 0 normal, 1 nightmare, 2 hell and above.
	public static int GetGrade(int stage_table_index)
	{
		_TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		return tb == null ? 0 : Mathf.Clamp((int)tb.dwGradeNumber - 1, 0, 2);
	}

	// The menu a solo stage belongs to, or -1 for stages played through multi play.
	public static int GetType(int stage_table_index)
	{
		uint index = (uint)stage_table_index;
		if (_TABLE_STAGE.IsChallengeStage(index))
			return (int)STAGE_MENU_LIST.CHALLENGE;
		if (_TABLE_STAGE.IsEventStage(index))
			return (int)STAGE_MENU_LIST.NORMAL;
		if (!_TABLE_STAGE.IsNormalStage(index))
			return -1;
		_TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find(stage_table_index);
		return (int)(tb != null && tb.dwGradeNumber >= 5 ? STAGE_MENU_LIST.NORMAL50 : STAGE_MENU_LIST.NORMAL);
	}

	public static void SetBackImage(_TABLE_STAGE stage, UISprite img_back, System.Func<uint, bool> is_valid)
	{
		if (img_back == null || stage == null)
			return;
		img_back.atlas = null;
		img_back.spriteName = null;
		if (string.IsNullOrEmpty(stage.szBackAtlasPath))
			return;
		uint stage_id = stage.dwID;
		SingletonBase<ResourceManager>.Inst.LoadAsync(StringMng.Format("{0}.prefab", stage.szBackAtlasPath), (Object result) =>
		{
			GameObject prefab = result as GameObject;
			if (img_back == null || prefab == null || (is_valid != null && !is_valid(stage_id)))
				return;
			img_back.atlas = prefab.GetComponent<UIAtlas>();
			img_back.spriteName = stage.szBackSpriteName;
			if (stage.vBackSprite_Position != null)
				img_back.transform.localPosition = new Vector3(stage.vBackSprite_Position.x, stage.vBackSprite_Position.y, stage.vBackSprite_Position.z);
		}, 5000L);
	}
}

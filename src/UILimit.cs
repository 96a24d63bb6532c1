/*
 * Decides whether a piece of game content is locked for the current player, and shows this object
 * only while it is locked. Init looks up the stage, content-limit and schedule table rows from the
 * inspector indices, fills the labels through SetUI, and then sets the active state through
 * check_Active. The static limitContents overloads run a chain of checks and return true as soon
 * as any one of them locks the content. The avatar-equip event and the once-a-second TimeUpdate
 * run the check again later, and on_ClickUI explains the lock in a message box.
 */
using UnityEngine;
using static JalbeRix.Table;

public class UILimit : MonoBehaviour
{
	/// <summary>
	/// Each value is cast to int and used as the row key in the content-limit table. Values without
	/// an explicit number follow the previous one, so GUILDWAR is 102. DAY_STAGE and
	/// DAY_STAGE_NORMAL are both 901, which makes them the same value.
	/// </summary>
	public enum Type
	{
	    NONE = 0,

	    STAGE = 1,

	    GUILD = 101,
        GUILDWAR,

        PVP = 201,
        TPVP = 301,

        SIEGEWAR = 401,
        INDUN_MOHABI = 501,
        INDUN_LABYRINTH = 601,

        MAKING = 701,
        ROULETTE = 702,
        FIRSTCHARGE = 703,
        ACCOUNTCHANGE = 704,
        RESTREWARD = 705,

        TRANSCEND = 801,

        DAY_STAGE = 901,
        DAY_STAGE_NORMAL = 901,
        DAY_STAGE_NIGHTMARE = 902,
        DAY_STAGE_HELL = 903,

        COMBINE = 1001,

        WAKE = 1101,
        EVOLUTION = 1102,

        ITEM_TRANSCEND = 1201,
        ITEM_EVOLUTION = 1202,
	}

    public UILabelLocalization ui_loc_inform;
	public UILabel ui_inform;
	public UILabel ui_schedule;
    public UILabel ui_stage_number;

	public Type limitUIType;

    /// <summary>
    /// These two indices are row keys for the schedule and stage tables, which Init reads.
    /// </summary>
    public int schedule_index = 0;
    public int stage_table_index = 0;

    /// <summary>
    /// When true, clicking the object shows the lock text in a message box.
    /// </summary>
    public bool mClickMessageBox;

	_TABLE_STAGE tb_stage;
	_TABLE_CONTENT_LIMIT tb_Contentlimit;
    JalbeRix.Table._TABLE_SCHEDULE tb_Schedule;

    /// <summary>
    /// Stored at Start so that OnDestroy removes the handler from the same player slot it was added
    /// to, even if the current player changes in between.
    /// </summary>
    private uint cur_player_id;

	/// <summary>
	/// Init must run before check_Active, on_ClickUI or TimeUpdate can do anything, because those
	/// read the cached rows it sets. If no content-limit row is found, the labels are left as they
	/// are and the active state is not touched.
	/// </summary>
	public void Init()
	{
		tb_stage = TableManager.Inst.m_TABLE_STAGE.Find((int)stage_table_index);
		tb_Contentlimit = TableManager.Inst.m_TABLE_CONTENT_LIMIT.Find((int)limitUIType);
        tb_Schedule = TableManager.Inst.m_TABLE_SCHEDULE.Find((int)schedule_index);

        if (tb_Contentlimit != null && gameObject != null)
		{
            SetUI(tb_Contentlimit, tb_stage, tb_Schedule);
			
			if(tb_Contentlimit != null && gameObject != null)
			{
				check_Active();
			}
        }
	}

	void Start()
	{
		Init();

        cur_player_id = (uint)SingletonBase<GameDataMng>.Inst.cur_player_id;

        // Re-runs the lock check whenever this player's avatar equipment changes. Some of the
        // checks depend on the current avatar's level.
        SingletonBase<ItemMng>.Inst.On_EquipAvatar[cur_player_id, 0] += new ItemMng.EquipAvatarHandler(On_resetUI);
    }

    void OnDestroy()
    {
        if (IsInvoking())
        {
            CancelInvoke("TimeUpdate");
        }

        // The manager is read through Get and checked first, so removing the handler is skipped
        // when no ItemMng exists during teardown.
        if (SingletonBase<ItemMng>.Get)
        {
            SingletonBase<ItemMng>.Get.On_EquipAvatar[cur_player_id, 0] -= new ItemMng.EquipAvatarHandler(On_resetUI);
        }
    }

    /// <summary>
    /// Stops the schedule polling while the object is inactive. SetUI starts it again on the next
    /// Init.
    /// </summary>
    void OnDisable()
    {
        if (IsInvoking())
        {
            CancelInvoke("TimeUpdate");
        }
    }

    void On_resetUI(uint dwPlayerID, int nAvatarSerial)
    {
        if (this != null &&
            gameObject != null &&
            tb_Contentlimit != null)
        {
            check_Active();
        }
    }

    public void check_Active()
    {
        // A true result means the content is locked, so the object is visible exactly while a
        // restriction applies.
        bool active = limitContents(tb_stage, tb_Contentlimit, tb_Schedule);

        if (gameObject)
        {
            gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Uses only limitUIType. The static overload then looks up stage and schedule rows with index
    /// 0, so this instance's stage_table_index and schedule_index are ignored.
    /// </summary>
    public void check_EnableActive()
    {
        bool active = limitContents(limitUIType);

        if (gameObject)
        {
            gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Shows the object with a "ScheduleLoading" placeholder in the schedule label, before any
    /// schedule text is known.
    /// </summary>
    public void SetScheduleLoading()
    {
        if (gameObject)
        {
            gameObject.SetActive(true);
        }

        if (ui_schedule)
        {
            ui_schedule.text = I2.Loc.ScriptLocalization.Get("ScheduleLoading");
        }
    }

    public static bool limitContents(Type limitUIType, int stage_table_index = 0, int schedule_index = 0, bool bMessageBox = false)
    {
        _TABLE_STAGE tb_stage = TableManager.Inst.m_TABLE_STAGE.Find((int)stage_table_index);
        _TABLE_CONTENT_LIMIT tb_limit = TableManager.Inst.m_TABLE_CONTENT_LIMIT.Find((int)limitUIType);
        JalbeRix.Table._TABLE_SCHEDULE tb_schedule = TableManager.Inst.m_TABLE_SCHEDULE.Find((int)schedule_index);

        return limitContents(tb_stage, tb_limit, tb_schedule, bMessageBox);
    }
	
    /// <summary>
    /// Returns false when tb_limit is null, whatever the stage and schedule rows say. The checks
    /// are joined with ||, so they stop at the first one that locks, in the order written. Both
    /// player levels are read before any check runs, so cur_player must be set whenever tb_limit is
    /// not null. The message box shows the localized szText of the limit row, and only when the
    /// content is locked.
    /// </summary>
    public static bool limitContents(_TABLE_STAGE tb_stage, _TABLE_CONTENT_LIMIT tb_limit, JalbeRix.Table._TABLE_SCHEDULE tb_schedule, bool bMessageBox = false)
    {
		if(tb_limit != null)
		{
            int nAccountMaxAvatarLv = SingletonBase<GameDataMng>.Inst.cur_player.GetAccountMaxAvatarLv();
            int nCurrentLv = SingletonBase<GameDataMng>.Inst.cur_player.cur_avatar_level;
            if (GetLimitStage(tb_stage) ||
                GetLimitBlock(tb_limit) || 
				GetLimitGuild(tb_limit) ||
				GetLimitLv(tb_limit, nCurrentLv) ||
				GetLimitSchedule(tb_schedule) ||
				GetLimitlaststage(tb_limit) ||
                GetLimitAccountLv(tb_limit, nAccountMaxAvatarLv)
                )
            {
                if (bMessageBox)
                {
                    SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get(tb_limit.szText));
                }

                return true;
            }
        }

		return false;
    }

	public void on_ClickUI()
	{
		if (tb_Contentlimit == null)
			return;

		if (mClickMessageBox)
		{
            string strText = I2.Loc.ScriptLocalization.Get(tb_Contentlimit.szText);

			if (tb_Schedule != null)
			{
				strText = StringMng.Format("{0}\n{1}", strText, StringMng.GetScheduleString(tb_Schedule));
			}

			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(strText);
		}
	}



	//블락에 의한
	static bool GetLimitBlock(_TABLE_CONTENT_LIMIT tb_limit)
	{
		// Any positive dwcontentlimit blocks the content outright, with no other condition.
		if (tb_limit != null && tb_limit.dwcontentlimit > 0)
		{
			return true;
		}

		return false;
	}

	//계정 레벨에 의한
	static bool GetLimitAccountLv(_TABLE_CONTENT_LIMIT tb_limit,int nAccountMaxAvatarLv)
	{
		// Compares against the highest avatar level on the account. With dwReqLevel1 = 20 and a
		// best avatar at level 15, the content is locked.
		if (tb_limit != null && nAccountMaxAvatarLv < (int)tb_limit.dwReqLevel1)
		{
			return true;
		}

		return false;
    }

    //레벨에 의한
    static bool GetLimitLv(_TABLE_CONTENT_LIMIT tb_limit, int nCurrentLv)
	{
        // Compares against the current avatar's level instead. With dwReqLevel2 = 30 and a current
        // level of 25, the content is locked.
        if (tb_limit != null && nCurrentLv < (int)tb_limit.dwReqLevel2)
		{
			return true;
		}

		return false;
    }

	static bool GetLimitGuild(_TABLE_CONTENT_LIMIT tb_limit)
	{
		// Locks the content only when the row requires a guild and the player is not a guild
		// member.
		if(tb_limit != null && tb_limit.dwReqGuild > 0)
		{
            if (!SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMember())
            {
                return true;
            }
		}

		return false;
	}

    static bool GetLimitlaststage(_TABLE_CONTENT_LIMIT tb_limit)
    {
        // Locks the content when the required stage index is at or beyond the index returned by
        // UINewStageList.GetLastStageTableIndex.
        if (tb_limit != null && tb_limit.dwReqStage >= UINewStageList.GetLastStageTableIndex())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

	//스케줄에 의한
	static bool GetLimitSchedule(JalbeRix.Table._TABLE_SCHEDULE tb_schedule)
	{
		// A missing schedule row never locks the content. Otherwise the content is locked by
		// default, and it opens only when the weekday flag for today is set and the server time
		// falls inside one of the schedule windows.
		if (tb_schedule == null) return false;

        System.DateTime dt = SingletonBase<GameDataMng>.Inst.cur_server_time;
        // nWeek is indexed from Sunday at 0 to Saturday at 6, which matches System.DayOfWeek.
        if((dt.DayOfWeek == System.DayOfWeek.Sunday && tb_schedule.nWeek[0] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Monday && tb_schedule.nWeek[1] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Tuesday && tb_schedule.nWeek[2] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Wednesday && tb_schedule.nWeek[3] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Thursday && tb_schedule.nWeek[4] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Friday && tb_schedule.nWeek[5] > 0) ||
		(dt.DayOfWeek == System.DayOfWeek.Saturday && tb_schedule.nWeek[6] > 0))
		{
			// Three open/close windows are checked, and both ends count as inside. With a window
			// from 10:00 to 12:00, a server time of exactly 12:00 is still open.
			for (int i = 0; i < 3; i++)
			{
                System.DateTime dtStart = Util.GetDateTime(tb_schedule.Schedule[i].nOpenTime);
                System.DateTime dtClose = Util.GetDateTime(tb_schedule.Schedule[i].nCloseTime);

				if(dtStart <= dt && dt <= dtClose)
					return false;
			}
		}

		return true;
	}
	
	public static bool GetLimitStage(_TABLE_STAGE tb_stage)
	{
		if(tb_stage == null)
			return false;

        // The player's stage progress is looked up under the stage's dwReserve value, not under
        // the stage's own index.
        JalbeRix.Struct._STAGE_DATA stage_data = null;
        if (SingletonBase<GameDataMng>.Inst.cur_stage_datas != null &&
            SingletonBase<GameDataMng>.Inst.cur_stage_datas.ContainsKey((int)tb_stage.dwReserve))
        {
            stage_data = SingletonBase<GameDataMng>.Inst.cur_stage_datas[(int)tb_stage.dwReserve];
        }

        // With no progress record, the stage is locked unless dwConditionType and dwReserve are
        // both 0.
        if (stage_data == null)
        {
            if (tb_stage.dwConditionType == 0
                && tb_stage.dwReserve == 0)
            {
                return false;
            }

            return true;
        }

        // With a progress record, the stage is locked only when dwConditionType is 0, dwReserve is
        // set, and the referenced stage has never been cleared. Any other combination leaves it
        // open.
        if (tb_stage.dwConditionType == 0
            && tb_stage.dwReserve != 0
            && !(stage_data.nClearCount > 0))
        {
            return true;
        }

        return false;
	}

    void SetUI(_TABLE_CONTENT_LIMIT tb_limit, _TABLE_STAGE tb_stage, JalbeRix.Table._TABLE_SCHEDULE tb_schedule)
    {
        if (tb_limit == null) return;

		if(ui_inform) ui_inform.text = I2.Loc.ScriptLocalization.Get(tb_limit.szuitext);
        if (ui_loc_inform) ui_loc_inform.Set(tb_limit.szuitext);
        if (ui_schedule) {
			ui_schedule.text = tb_schedule == null ? string.Empty : StringMng.GetScheduleString(tb_schedule);
            
            // Cancels any earlier invocation first, so that calling Init again does not stack
            // several TimeUpdate loops.
            if (IsInvoking())
            {
                CancelInvoke("TimeUpdate");
            }
            // The first tick is after 1 second, and it then repeats every second until TimeUpdate
            // stops itself or the object is disabled or destroyed.
            InvokeRepeating("TimeUpdate", 1, 1);
        }
        
        if (ui_stage_number && tb_stage != null)
        {
            // The stage number comes from the stage referenced by dwReserve, not from tb_stage
            // itself.
            _TABLE_STAGE tb = TableManager.Inst.m_TABLE_STAGE.Find((int)tb_stage.dwReserve);
            ui_stage_number.text = tb == null ? string.Empty : I2.Loc.ScriptLocalization.Get(tb.szStageNumber);
        }
    }

	/// <summary>
	/// Refreshes the schedule text every second. Once the schedule no longer locks the content, it
	/// runs the full check again and stops polling. Another check may still keep the object
	/// visible.
	/// </summary>
	void TimeUpdate()
	{
		if(ui_schedule)
            ui_schedule.text = tb_Schedule == null ? string.Empty : StringMng.GetScheduleString(tb_Schedule);

		if(!GetLimitSchedule(tb_Schedule))
		{
			check_Active();

			CancelInvoke ("TimeUpdate");
		}
	}
}

/*
 * Drives a ten-section prize wheel whose contents and results come from the server. OnEnable
 * registers a one-shot reply handler and then requests the wheel; Opened fills the reward slots
 * and sets READY. A click in READY sends a spin request and moves to NETWORK. Spun then either
 * starts the RunRoulette coroutine in RUN or returns to READY on a failed code. RunRoulette
 * decelerates the wheel onto the chosen section, sets RESULT, shows the reward popup and goes back
 * to READY. The normal type also shows a countdown to the next reset and closes itself when the
 * reset event fires.
 */
using UnityEngine;
using System.Collections;
using JalbeRix;
using static JalbeRix.Table;

public class UIRoulette : UIBase {
	public enum STATE
	{
		READY,
		NETWORK,
		RUN,
		RESULT,
	}

	public enum ROULETTE_TYPE
	{
		NORMAL_ROULETTE,
		PVP_ROULETTE,
	}

	[System.Serializable]
	public struct RewardData
	{
		public UIIcon slot;
		public UILabel count;
	}

	[System.Serializable]
	public struct ResultPopup
	{
		public GameObject obj;
		public UIIcon icon;
		public UILabel infotext;
	}

	/// <summary>
	/// Number of wheel sections; it sizes rewarditemdata and bounds lookups into m_sectionArray.
	/// </summary>
	const int m_maxSection = 10;


    public GameObject m_rotation;

    public RewardData[] m_slotlist;
    public RewardData[] m_reward_slotlist;

	/// <summary>
	/// Allocated in Awake and then refilled in place, so the slot UI reads these same instances
	/// every time.
	/// </summary>
	private _ROULETTE[] rewarditemdata = new _ROULETTE[m_maxSection];

	public UILabel m_LabelremainTime;
	public UILabel m_LabelremainCount;

	public ResultPopup m_ResultPopup;

	public STATE stateRoulette { get; set; }

	private float m_friction1 = 200.0f;
	private float m_friction2 = 200.0f;

	private int m_resultIndex = 2;
	/// <summary>
	/// Six full turns (6 × 360) added to every spin before the section offset.
	/// </summary>
	private int m_rotationDistance = 2160;

	/// <summary>
	/// Stop angle in degrees for each section, 36 apart starting at 16, covering the full circle
	/// for ten sections.
	/// </summary>
	private int[] m_sectionArray = new int[]{16,52,88,124,160,196,232,268,304,340};
	
	public ROULETTE_TYPE m_Type;

	/// <summary>
	/// Read from the current player on every access, so a new reset time shows on the next SetTime
	/// tick.
	/// </summary>
	System.DateTime end_time
	{
		get
		{
			return SingletonBase<GameDataMng>.Inst.cur_player.next_roulette_time;
		}
	}

	void Awake()
	{
		m_UIID = UIMng.UIID.ROULETTE;
		
		for(int a = 0; a < m_maxSection;a++)
		{
			rewarditemdata [a] = new _ROULETTE ();
		}
		
		// m_Type must already be set when Awake runs, because only the normal wheel subscribes to
		// reset events here and OnDestroy removes the same subscription.
		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		{
			SingletonBase<GameDataMng>.Inst.On_RouletteUpdate += On_RouletteUpdate;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Uses Get and skips the unsubscribe when it returns null.
		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		if(SingletonBase<GameDataMng>.Get != null)
		{
			SingletonBase<GameDataMng>.Get.On_RouletteUpdate -= On_RouletteUpdate;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		// The countdown repeats every second, first after 0.1 s; the IsInvoking check keeps
		// repeated enables from stacking timers.
		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		if(IsInvoking("SetTime") == false)
		{
			InvokeRepeating("SetTime", 0.1f, 1f);
		}

		// The wheel comes from the server: its answer opens it.
		PacketManager packets = SingletonBase<SocketMng>.Inst.PacketManager;
		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		{
			packets.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE_ID, o =>
			{
				var p = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE)o;
				return Opened(p.nReturnCode, p.RouletteData, p.nCount);
			});
			packets.Send_OpenRoulette();
		}
		else if(m_Type == ROULETTE_TYPE.PVP_ROULETTE)
		{
			packets.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE_ID, o =>
			{
				var p = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE)o;
				return Opened(p.nReturnCode, p.RouletteData, p.nCount);
			});
			packets.Send_OpenRoulette2();
		}
	}

	/// <summary>
	/// Unity's overloaded null check is true for a destroyed component, so a reply arriving after
	/// the UI is gone is ignored; the return code is handed back to the packet handler either way.
	/// </summary>
	int Opened(int code, JalbeRix.Table._TABLE_ROULETTE data, int count)
	{
		if(this != null && code > 0)
			OpenRoulette(data, count);
		return code;
	}

	/// <summary>
	/// A code of zero or below puts the wheel back to READY so the player can click again; success
	/// passes the index and remaining count to RoulletteStart.
	/// </summary>
	int Spun(int code, int index, int count)
	{
		if(this != null && code > 0)
			RoulletteStart(index, count);
		else if(this != null)
			stateRoulette = STATE.READY;
		return code;
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		if(IsInvoking("SetTime"))
		{
			CancelInvoke("SetTime");
		}
	}

	void SetTime()
	{
		System.DateTime now = System.DateTime.Now;
		// Once the reset time has passed, the label is no longer updated and keeps its last text.
		bool isComplete = now > end_time;
		
		if(!isComplete)
		{
			System.TimeSpan remainTime = end_time - now;
			
			if(m_LabelremainTime)
			{
				m_LabelremainTime.text = StringMng.GetSimpleTimeString(remainTime.Days, remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
			}
		}
	}

	void On_RouletteUpdate()
	{
		// Only an active wheel reports the reset and hides itself; an inactive one ignores the
		// event.
		if (gameObject.activeSelf )	
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox( I2.Loc.ScriptLocalization.Get("roulettereset") );

			CloseUI();
		}
	}
	
	public void CloseUI()
	{
		gameObject.SetActive(false);
	}

	public void OpenRoulette(JalbeRix.Table._TABLE_ROULETTE data_roulette, int count)
	{
		// A missing table hides the wheel instead of showing stale rewards.
		if(data_roulette == null)
		{
			gameObject.SetActive(false);
			return;
		}

        for (int a = 0; a < m_maxSection; a++)
        {
			// Sections with no server entry keep whatever was copied into them earlier.
			if(data_roulette.nRoulette[a] != null)
			{
				if(rewarditemdata[a] != null)
				{
					setRewardData(rewarditemdata[a], data_roulette.nRoulette[a]); 
				}
			}
        }

        setItemUI(rewarditemdata, m_slotlist);
		setItemUI(rewarditemdata, m_reward_slotlist);

		if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
		{
			SetTime();
		}
		
		if(m_LabelremainCount)
		{
			m_LabelremainCount.text = count.ToString();
		}

		stateRoulette = STATE.READY;
    }

	/// <summary>
	/// Copies field by field into the existing entry rather than replacing it, so the array
	/// allocated in Awake stays in place.
	/// </summary>
	void setRewardData(_ROULETTE roulette1, _ROULETTE roulette2)
	{
		roulette1.nMailType = roulette2.nMailType;
		roulette1.nItemID = roulette2.nItemID;
		roulette1.nCount = roulette2.nCount;
		roulette1.nRate = roulette2.nRate;
	}

    /// <summary>
    /// Fills one slot per UI entry from the matching index of the reward array; both slot lists
    /// show the same rewards.
    /// </summary>
    void setItemUI(_ROULETTE[] rewarditemdata, RewardData[] data)
    {
        if (data != null)
        {
            for (int a = 0; a < data.Length; a++)
            {
				if(rewarditemdata[a] != null)
				{
					data[a].slot.SetTextureFromItemIndex( rewarditemdata[a].nItemID );
					data[a].count.text = rewarditemdata[a].nCount.ToString(); 
				}
            }
        }
    }

	public void RoulletteStart(int index, int remainCount)
	{
        m_resultIndex = index;

		stateRoulette = STATE.RUN;

		m_LabelremainCount.text = remainCount.ToString();
		
		// Stopping by name first keeps a second start from leaving two spin coroutines turning the
		// wheel.
		StopCoroutine ("RunRoulette");
		StartCoroutine ("RunRoulette");
	}

	public void RoulletteClick()
	{
		// Only READY accepts a click; switching to NETWORK afterwards blocks repeat requests until
		// the reply arrives.
		if(stateRoulette == STATE.READY)
		{
			if(m_Type == ROULETTE_TYPE.NORMAL_ROULETTE)
			{
				// The handler is registered before the send so the reply cannot arrive unhandled.
				SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE_REQUEST_ID, o =>
				{
					var p = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_ROULETTE_REQUEST)o;
					return Spun(p.nReturnCode, p.nIndex, p.nCount);
				});
				SingletonBase<SocketMng>.Inst.PacketManager.Send_RouletteStart();
			}
			else if(m_Type == ROULETTE_TYPE.PVP_ROULETTE)
			{
				SingletonBase<SocketMng>.Inst.PacketManager.AddEventOnce(JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST_ID, o =>
				{
					var p = (JalbeRix.Protocol._PACKET_SERVER_CLIENT_REWARD_ROULETTE_REQUEST)o;
					return Spun(p.nReturnCode, p.nIndex, p.nCount);
				});
				SingletonBase<SocketMng>.Inst.PacketManager.Send_RouletteStart2();
			}

			stateRoulette = STATE.NETWORK;
		}
	}

	/// <summary>
	/// Indexes outside 1..9 fall back to section 0. The result is the spin distance plus the stop
	/// angle; for example, index 3 gives 2160 + 124 = 2284.
	/// </summary>
	int CaculateRotationAngle(int select)
	{
		if (select >= m_maxSection || select <= 0)
            select = 0;
		return m_rotationDistance + m_sectionArray[ select ];
	}
	
	IEnumerator RunRoulette()
	{
		yield return null;
		
		int rotationAngle = CaculateRotationAngle(m_resultIndex);
		// 2160 is a multiple of 360, so the goal is just the section's stop angle, e.g. 2284 % 360
		// = 124.
		int goalAngle = rotationAngle % 360;
		// Remaining travel: a wheel at z 30 heading for 2284 has 2254 degrees to go. Speed and
		// friction both start at 1.5 times this, and remainDis is a quarter of it (563.5 here).
		float curDegree =  rotationAngle - (int)m_rotation.transform.localEulerAngles.z;
		float anglespeed = curDegree * 1.5f;
		float friction = curDegree * 1.5f;
		float remainDis = curDegree * 0.25f;
		
		float curTime = 0.0f;
		
		while(true)
		{
			// Braking happens in stages: hard braking until only remainDis is left, then 200
			// deg/s² with speed floors of 270, 90 and 40 deg/s as the remaining angle drops past
			// 270 and 60 degrees, so the wheel creeps into the final section.
			if(curDegree > remainDis)
			{
                anglespeed -= friction * Time.deltaTime;

                if( anglespeed < remainDis ) anglespeed = remainDis;
            }
            else if (curDegree > 270)
            {
				anglespeed -= m_friction1 * Time.deltaTime;
                if (anglespeed < 270.0f) anglespeed = 270.0f;
            }
            else if (curDegree > 60.0f)
            {
				anglespeed -= m_friction2 * Time.deltaTime;
                if (anglespeed < 90.0f) anglespeed = 90.0f;
            }
            else
			{
				anglespeed -= m_friction2 * Time.deltaTime;
                if (anglespeed < 40.0f) anglespeed = 40.0f;
            }
			
			// RotateRoulette reports false once the distance is used up or 5 seconds have passed;
			// the wheel is then snapped to the exact goal angle, so even a timed-out spin lands on
			// the server's section.
			if(RotateRoulette(ref curDegree, ref curTime, anglespeed, goalAngle, 5.0f) == false)
			{
				m_rotation.transform.localEulerAngles = new Vector3(m_rotation.transform.localEulerAngles.x, m_rotation.transform.localEulerAngles.y, goalAngle);
				stateRoulette = STATE.RESULT;
			}	
			
			if(stateRoulette == STATE.RESULT)
				break;
			
			yield return null;
		}
		
		// The flash effect fires at the wheel's position, and the result popup follows 0.3 s
		// later.
		string fxPath = "Fx/FxPacks/UI/fxPack_UI_RouletteFlash";
		SingletonBase<FXMng>.Inst.FirePack(fxPath
			, new Vector3(m_rotation.transform.position.x, m_rotation.transform.position.y, m_rotation.transform.position.z)
			, Vector3.zero
			, 3.0f);
		
		yield return new WaitForSeconds(0.3f);
		
		setResultMessage();
	}
	
	IEnumerator RunRoulette_2()
	{
		yield return null;
		
		int rotationAngle = CaculateRotationAngle(m_resultIndex);
        int goalAngle = rotationAngle % 360;
        float curDegree =  rotationAngle - (int)m_rotation.transform.localEulerAngles.z;
		float anglespeed = curDegree * 1.5f;
        float friction = curDegree * 1.5f;
		
		float curTime = 0.0f;
		
		float fEffectDis = 20;
		
		float fsectionDis = 16;
		
		int nShakeType = UnityEngine.Random.Range(1, 3);
		
		if(nShakeType == 1)
		{
			fEffectDis = 20;
		}
		else
		{
			fEffectDis = 20 + fsectionDis*2;
		}
		
		curDegree -= fEffectDis;
		
		while(curDegree > 400)
		{
			anglespeed -= friction * Time.deltaTime;
			
			if(anglespeed < 400.0f) anglespeed = 400.0f;
			
			if(RotateRoulette(ref curDegree, ref curTime, anglespeed, goalAngle, 15.0f) == false)
			{
				m_rotation.transform.localEulerAngles = new Vector3(m_rotation.transform.localEulerAngles.x, m_rotation.transform.localEulerAngles.y, goalAngle);
				stateRoulette = STATE.RESULT;
				break;
			}
			
			yield return null;
		}
		
		anglespeed = 360.0f;
		
		while(true)
		{
			anglespeed -= 50 * Time.deltaTime;
			
			if(curDegree > 120.0f)
			{	
				if(anglespeed < 90.0f) anglespeed = 90.0f;
			}
			else if(curDegree > 90.0f)
            {
				if(anglespeed < 70.0f) anglespeed = 70.0f;
            }
            else if(curDegree > 50.0f)
            {
				if(anglespeed > 70.0f)
				{
					anglespeed = 70.0f;
				}
				else if(anglespeed <= 40.0f)
				{
					anglespeed = 40.0f;
				}
            }
			else if(curDegree > 30.0f)
            {
				if(anglespeed <= 30.0f) anglespeed = 30.0f;
            }
			else
			{
				if(anglespeed <= 10.0f) anglespeed = 10.0f;
            }
			
			if(RotateRoulette(ref curDegree, ref curTime, anglespeed, goalAngle, 15.0f) == false)
			{
				m_rotation.transform.localEulerAngles = new Vector3(m_rotation.transform.localEulerAngles.x, m_rotation.transform.localEulerAngles.y, goalAngle);
				stateRoulette = STATE.RESULT;
				
				break;
			}	
			
			if(stateRoulette == STATE.RESULT)
				break;
			
			yield return null;
		}
		
		if(curTime < 15.0f)
		{
			if(nShakeType == 1)
			{
				float shakeRateTime = 0;
			
				while(shakeRateTime < 1f)
				{
					shakeDegree(ref shakeRateTime, ref curTime, 0.3f, goalAngle - fEffectDis + Mathf.Lerp(0, fEffectDis + fsectionDis, shakeRateTime));
					yield return null;
				}
				
				shakeRateTime = 0;
				
				while(shakeRateTime < 1f)
				{
					shakeDegree(ref shakeRateTime, ref curTime, 0.5f, goalAngle - fEffectDis + Mathf.Lerp(fEffectDis + fsectionDis, fEffectDis, shakeRateTime));
					yield return null;
				}
			}
			else
			{
				float shakeRateTime = 0;
				
				while(shakeRateTime < 1f)
				{
					shakeDegree(ref shakeRateTime, ref curTime, 0.3f, goalAngle - fEffectDis + Mathf.Lerp(0, fEffectDis, shakeRateTime));
					yield return null;
				}
			}			
			
			m_rotation.transform.localEulerAngles = new Vector3(m_rotation.transform.localEulerAngles.x, m_rotation.transform.localEulerAngles.y, goalAngle);
		}
		
		string fxPath = "Fx/FxPacks/UI/fxPack_UI_RouletteFlash";
		SingletonBase<FXMng>.Inst.FirePack(fxPath
			, new Vector3(m_rotation.transform.position.x, m_rotation.transform.position.y, m_rotation.transform.position.z)
			, Vector3.zero
			, 3.0f);
		
		yield return new WaitForSeconds(0.3f);
		
		setResultMessage();
	}

	void setResultMessage()
	{
		// READY is restored before the popup data is checked, so an out-of-range index or an
		// unknown item still unlocks the wheel and shows the popup with its previous content.
		stateRoulette = STATE.READY;
		
		m_ResultPopup.obj.gameObject.SetActive(true);
		
		if(m_resultIndex < 0 || m_resultIndex >= rewarditemdata.Length) return;

		_TABLE_ITEM itemtabledata = TableManager.Inst.m_TABLE_ITEM.Find (rewarditemdata[m_resultIndex].nItemID);
		
		if(itemtabledata == null) return;
		
		m_ResultPopup.icon.SetTexture(itemtabledata);
		m_ResultPopup.infotext.text = StringMng.Format("{0} {1}", I2.Loc.ScriptLocalization.Get(itemtabledata.szItemName), rewarditemdata[m_resultIndex].nCount);
	}
	
	void shakeDegree(ref float shakeRateTime, ref float curTime, float shakeSpeed, float shakeGoalAngle)
	{
		shakeRateTime += Time.deltaTime * shakeSpeed;
		curTime += Time.deltaTime;
		
		m_rotation.transform.localEulerAngles = new Vector3(m_rotation.transform.localEulerAngles.x, m_rotation.transform.localEulerAngles.y, shakeGoalAngle);
	}
	
	/// <summary>
	/// Subtracts this frame's travel from the remaining distance and turns the wheel by the same
	/// amount. It returns false without applying that last step once the distance falls to 0.001 or
	/// less, or once total time reaches maxTime.
	/// </summary>
	bool RotateRoulette(ref float curDegree, ref float curTime, float anglespeed, float goalAngle, float maxTime)
	{
		curDegree -= anglespeed * Time.deltaTime;

        if (curDegree > 0.001f)
        {
            m_rotation.transform.Rotate(Vector3.forward, anglespeed * Time.deltaTime);
        }
        else
        {
			return false;
        }
		
		curTime += Time.deltaTime;
		
		if(curTime >= maxTime)
		{
			return false;	
		}

		return true;
	}
}

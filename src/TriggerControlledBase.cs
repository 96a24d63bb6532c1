/*
 * Provides the common base for scene triggers that run an action, Apply, once their conditions
 * hold. Awake registers the trigger with TriggerMng and disables it according to its state flags.
 * Init then makes the collider a trigger and fires at once for START_APPLY. OnTrigger is the
 * shared entry point: it refuses a one-shot trigger that is already disabled, disables it through
 * End, optionally reports to PlayerSyncMng and invokes Apply after m_delay seconds. Subclasses
 * call IsPossible and the player and party checks from their collision handlers.
 */
using UnityEngine;

public abstract class TriggerControlledBase : MonoBehaviour
{
    /// <summary>
    /// The values are bit flags combined in state. For example, state 6 holds START_ENABLE and
    /// STAGE_READY_ENABLE.
    /// </summary>
    public enum STATE
    {
        START_APPLY = (1 << 0)              /*  게임 시작하자마자 OnTrigger */,
        START_ENABLE = (1 << 1)             /*  게임 시작하자마자 Enable */,
        STAGE_READY_ENABLE = (1 << 2)       /*  스테이지 시작전 Enable */,
        STAGE_START_ENABLE = (1 << 3)       /*  스테이지 시작후 Enable */,
        STAGE_COMPLETE_ENABLE = (1 << 4)    /*  스테이지 완료후 Enable */,
    }

    /// <summary>
    /// Equals the number of STATE flags.
    /// </summary>
    public static readonly int                      state_max = 5;

    /* 공용 변수 */
    public float m_delay;                           /*  TriggerContorlled 시 비행기등은 적용 대기 시간 */
    public bool m_bOnce = true;                     /*  해당 트리거는 각 각 1번만 동작 */
    public int m_party_id = 1;                      /*  트리거 대상(플레이어 아군) */
    public uint m_sequence_id;                      /*  트리거 이벤트 시퀀스 구간 번호, 클라이언트끼리 동기화 목적 */
    [HideInInspector]
    public int state = 0;

    virtual protected void Awake()
    {
        if(SingletonBase<TriggerMng>.Inst)
        {
            SingletonBase<TriggerMng>.Inst.Add(this);
        }
        // When m_bOnce is set, disabling here makes the OnTrigger call in Init below return early,
        // so START_APPLY does not fire during loading.
        if (enabled && GetState(STATE.START_APPLY) && UILoading.Get && UILoading.Get.is_loading)
        {
            enabled = false;    // 튜토리얼 시 진입시 start_enable 보단 start_apply가 유효한 시점이 늦어서, 분리 테스트
        }

        // Awake()시점에 비활성화 시키면, 실행시 useGUILayout의 이상 로그 발생
        if (enabled)
        {
            // Any delayed-enable flag leaves the component disabled until other code enables it.
            if (GetState(STATE.START_ENABLE) ||
                GetState(STATE.STAGE_READY_ENABLE) || GetState(STATE.STAGE_START_ENABLE) || GetState(STATE.STAGE_COMPLETE_ENABLE))
            {
                enabled = false;
            }
        }

        // Init runs after the flags have settled enabled, so its START_APPLY check sees the final
        // state.
        Init();
    }

    void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if(SingletonBase<TriggerMng>.Get)
        {
            SingletonBase<TriggerMng>.Get.Del(this);
        }
    }

    virtual protected void Init()
    {
        Collider collider = GetComponent<Collider>();
        if (collider)
        {
            // Marking the collider as a trigger is needed for the OnTrigger* callbacks that the
            // subclasses handle.
            collider.isTrigger = true;
        }

        if(GetState(STATE.START_APPLY))
        {
            OnTrigger();
        }
    }

    abstract protected void Apply();

    [ContextMenu("OnTrigger")]
    public void OnTrigger()
    {
        OnTrigger(false);
    }

    public void OnTrigger(bool broad_cast)
    {
        // With m_bOnce false, the trigger fires whatever its enabled state.
        if (m_bOnce && false == enabled)
        {
            return;
        }

        // Disabling comes before the delayed Apply, so further contacts during the m_delay wait
        // are refused by IsPossible and by the check above.
        End();

        if (SingletonBase<PlayerSyncMng>.Inst)
        {
            if (broad_cast)
            {
                SingletonBase<PlayerSyncMng>.Inst.OnTrigger(true, m_sequence_id);
            }
        }

         // The call is by name, so it reaches the subclass override after m_delay seconds.
         Invoke("Apply", m_delay);
    }

    [ContextMenu("Skip")]
    public virtual void Skip()
    {
    }

    protected void End()
    {
        if (m_bOnce)
        {
            this.enabled = false;
        }
    }

    void SetState(STATE _state, bool b)
    {
        SetState((int)_state, b);
    }

    void SetState(int _state, bool b)
    {
        if (b)
        {
            state |= (int)_state;
        }
        else
        {
            state &= (~(int)_state);
        }
    }

    public bool GetState(STATE _state)
    {
        return GetState((int)_state);
    }

    public bool GetState(int _state)
    {
        // True only when the masked bits are positive.
        return (state & _state) <= 0 ? false : true;
    }

    [ContextMenu("CalcState")]
    public void CalcState()
    {
    }


    protected bool IsPossible(Collider other)
    {
        // A disabled collider is never accepted.
        if (false == this.enabled || false == other.enabled)
        {
            return false;
        }

        // An m_party_id of 0 or less turns off the party filter. Otherwise, a collider with no
        // character, or one in another party, is rejected.
        if (m_party_id > 0)
        {
            if (IsCurParty(other) == false)
            {
                return false;
            }
        }

        return true;
    }

    protected bool IsPlayer(Collider other)
    {
        Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
        if(character && character.info.is_player && !character.IsSummon() && !character.IsSummonType())
        {
            return true;
        }

        return false;
    }

    protected bool IsCurPlayer(Collider other)
    {
        Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
        if (character && character.info.is_player && character.info.is_cur_player && !character.IsSummon() && !character.IsSummonType())
        {
            return true;
        }

        return false;
    }

    protected bool IsCurParty(Collider other)
    {
        Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
        return character && IsCurParty((int)character.info.party_id);
    }

    protected bool IsCurParty(int party_id)
    {
        return m_party_id == party_id;
    }

    protected bool IsOnlinePlayer(Collider other)
    {
        Character character = SingletonBase<CharacterMng>.Inst.GetCharacter(other);
        // Unlike IsPlayer and IsCurPlayer, this check does not exclude summons.
        if (character && character.info.is_player && character.info.is_online)
        {
            return true;
        }

        return false;
    }
}

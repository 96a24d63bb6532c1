/*
 * Turns a touch or mouse drag into a 2D stick vector and sends it to a receiver GameObject with
 * SendMessage. OnTouchStart and OnTouchEnd switch isTouch on and off; they are public, and OnPress
 * also calls them when dynamic-area mode is on. While isTouch is set, JoystickUpdate runs from
 * LateUpdate or FixedUpdate, chosen by m_bFixedUpdate. It maps the pointer to local space, keeps
 * the knob within m_Radius_Area (by clamping it or by dragging the base along), subtracts the dead
 * zone and sends On_JoystickMove or On_JoystickMoveEnd. An OptionMng setting picks whether the
 * touch button or the large collider receives input.
 */
using UnityEngine;

/** 가상  조이스틱 
 * prefab: resource/UI/UIEtc/prefab/Joystick
 * 2015-01-10 UIButton(m_btn_Touch)조작으로 변경
*/
public class UIJoyStick : MonoBehaviour
{
    public UISprite m_img_Area;                 // 조이스틱 해당 이미지
    public UISprite m_img_Dead;                 // 조이스틱 
    public UIButton m_btn_Touch;                // 터치 컨트롤
    /// <summary>
    /// Radius in the touch button parent's local units. The knob is never drawn farther than this
    /// from its rest point.
    /// </summary>
    public int      m_Radius_Area;              // 동작 반경
    /// <summary>
    /// Below this distance joystickValue is zero. Beyond it the magnitude is distance minus this,
    /// so Area 100 with Dead 20 gives a maximum of 80.
    /// </summary>
    public int      m_Radius_Dead;              // Dead존.
    public bool     m_bFixedUpdate;             // FixedUpdate에서 연산?
    public bool     m_bDynamicArea;             // 동적 영역

    /// <summary>
    /// Enabled only in dynamic mode, where it replaces the touch button as the input area so that
    /// OnPress fires anywhere inside it.
    /// </summary>
    public BoxCollider m_Dynamic_collider;
    public GameObject m_Event_Reeceiver;        // 이벤트 Receiver
    private Transform  joystic_parent = null;   // 조이스틱 부모 transform..
    private Transform btn_touch_parent;

    /// <summary>
    /// Offset past the dead zone in local units. It is reset to zero on every update while nothing
    /// is touching.
    /// </summary>
    public Vector2  joystickValue;              // 조이스틱 값
    private Vector3 joystickPosition;           // 조이스틱 위치
    private Vector3 originPosition;             // 조이스틱 원래 위치
    private bool    isTouch;                    // 입력 유무
    private float press_time; // 마지막 터치한 시간..
    private bool isDoubleTouch; // 더블터치 여부
    /// <summary>
    /// fingerId of the finger that pressed this joystick, or -1 when none. GetTouchPosition uses it
    /// when several fingers are down.
    /// </summary>
    private int currentTouchID = -1; // 손가락 체크를 위해 필요함.
    private enum MessageName
    {
        On_JoystickMove = 0,
        On_JoystickMoveEnd,
        On_Joystic_Double_Touch,
    }
    /// <summary>
    /// Seconds of Time.fixedTime between two OnTouchStart calls below which the second press counts
    /// as a double touch.
    /// </summary>
    private float double_press_time_limit = 0.25f;

    void Start()
    {
        // Kept so that OnPress can move the base back here after a dynamic press has moved it
        // under the finger.
        originPosition = this.transform.localPosition;
        joystic_parent = transform.parent;  // 조이스틱 부모 transform..
        if ( m_btn_Touch )
        {
            btn_touch_parent = m_btn_Touch.transform.parent;
        }
        // Applies the current option once, then subscribes so later option changes switch the
        // mode. OnDestroy removes the handler.
        On_Joystic_Dynamic_Area_Change(SingletonBase<OptionMng>.Inst.Joystic_Dynamic_Area);
        SingletonBase<OptionMng>.Inst.On_Joystic_Dynamic_Area_Change += new OptionMng.On_Joystic_Dynamic_Area_Change_Handler( On_Joystic_Dynamic_Area_Change );
    }
    void OnDestroy()
    {
        // Unsubscribes only when the singleton can still be obtained through Get.
        if (SingletonBase<OptionMng>.Get)
        {
            SingletonBase<OptionMng>.Get.On_Joystic_Dynamic_Area_Change -= new OptionMng.On_Joystic_Dynamic_Area_Change_Handler(On_Joystic_Dynamic_Area_Change);
        }
    }
    void OnDisable()
    {
        // Ends an active touch on disable. The receiver then gets On_JoystickMoveEnd and the knob
        // recenters instead of staying pushed while hidden.
        if ( isTouch )
        {
            OnTouchEnd();
        }
    }
    
    void LateUpdate()
    {
        if ( !m_bFixedUpdate )
        {
            JoystickUpdate();
        }
    }

    void FixedUpdate()
    {
        if ( m_bFixedUpdate )
        {
            JoystickUpdate();
        }
    }

    void JoystickUpdate()
    {            
        if ( isTouch )
        {
            if ( m_btn_Touch != null )
            {       
                // Pointer position in the button parent's space, which is the knob's offset from
                // its rest point.
                joystickPosition = GetJoysticPosition(GetTouchPosition(), true);
                
                if ( joystickPosition.magnitude > m_Radius_Area )
                {// dynamic
                    if (m_bDynamicArea)
                    {
                        // Dynamic mode: the base is placed m_Radius_Area back along the drag
                        // direction from the pointer, and the offset is then recomputed after the
                        // move. A pull to 150 with radius 100 moves the base 50 toward the finger.
                        Vector3 position = GetJoysticPosition(GetTouchPosition(), false);
                        
                        this.transform.localPosition = position - (joystickPosition.normalized * m_Radius_Area);
                        joystickPosition = GetJoysticPosition(GetTouchPosition(), true);
                    }
                    else
                    {
                        // Fixed mode clamps the knob to the rim. For example, an offset of
                        // (300,400) with length 500 and radius 100 becomes (60,80).
                        joystickPosition = joystickPosition.normalized * m_Radius_Area; 
                    }   
                }

                if ( joystickPosition.magnitude > m_Radius_Dead ) 
                {
                    // Removes the dead zone but keeps the direction. An offset of length 60 with
                    // dead zone 20 gives a value of length 40.
                    joystickValue = joystickPosition.normalized * (joystickPosition.magnitude - m_Radius_Dead);
                    CreateEvent(MessageName.On_JoystickMove.ToString());
                }
                else 
                {
                    joystickValue = Vector2.zero;
                    // Sent on every update while the finger rests inside the dead zone, not just
                    // once.
                    CreateEvent(MessageName.On_JoystickMoveEnd.ToString());                    
                }
            
                if ( m_btn_Touch )
                {
                    m_btn_Touch.transform.localPosition = joystickPosition;
                }
            }
        }
        else 
        {
            joystickValue = Vector2.zero;
        }

        // Checked even when not touching, so a double touch flagged by OnTouchStart is reported
        // exactly once on the next update and then cleared.
        if (isDoubleTouch == true)
        {
            CreateEvent(MessageName.On_Joystic_Double_Touch.ToString());
            isDoubleTouch = false;
        }
    }

    /// <summary>
    /// One instance is reused for every event and overwritten before each send, so receivers see
    /// its fields change on later events.
    /// </summary>
    MovingJoystick move_info = null;
    void CreateEvent(string name)
    {
        if (m_Event_Reeceiver == null)
            return;

        if ( move_info == null )
        {
            move_info = new MovingJoystick();
        }

        move_info.joystickName = this.gameObject.name;
        move_info.joystickAxis = joystickValue.normalized;
        move_info.joystickValue = joystickValue;

        // DontRequireReceiver means no error is raised when the receiver has no method with this
        // name.
        m_Event_Reeceiver.SendMessage( name, (object)move_info, SendMessageOptions.DontRequireReceiver );
    }

    /// <summary>
    /// Converts screen coordinates to world space through the current NGUI camera. It then goes
    /// into the button parent's local space (when button_local is set and that parent exists),
    /// otherwise into the joystick parent's space, and drops depth.
    /// </summary>
    Vector3 GetJoysticPosition(Vector2 touchPosition, bool button_local)
    {
        Vector3 result = UICamera.currentCamera.ScreenToWorldPoint(touchPosition);                 // 월드 좌표로 변경하고
        if ( button_local && btn_touch_parent )
        {
            Matrix4x4 worldToLocal = btn_touch_parent.worldToLocalMatrix;
            result = worldToLocal.MultiplyPoint(result);
        }
        else
        {
            result = joystic_parent.worldToLocalMatrix.MultiplyPoint(result);   // 조이스틱 트랜스폼 공간으로 변경하고..
        }
        result.z = 0;                                                       // 깊이축은 사용하지 않으므로 강제 0화

        return result;
    }

    /// <summary>
    /// With more than one touch, reads the tracked finger from UICamera by currentTouchID.
    /// Otherwise it uses Input.mousePosition, which Unity also fills from a single touch.
    /// </summary>
    Vector2 GetTouchPosition()
    {
        Vector2 result = Input.mousePosition;

        if (Input.touchCount == 1) 
        {   // 터치가 1개라면 최신값을 사용
            result = Input.mousePosition;
        }
        else if (Input.touchCount > 1) 
        {   // 터치카운트가 1개 이상이면
            result = UICamera.GetTouch( currentTouchID ).pos;
        }

        return result;
    }
    /// <summary>
    /// The loop stops at the touch whose UICamera target is this object or the button. If none
    /// matches, currentTouchID keeps the last touch's fingerId.
    /// </summary>
    public void OnTouchStart()
    {
        isTouch = true;
        Touch touch;
        int i = 0;
        UICamera.MouseOrTouch cMouseOrTouch;
        for( ; i < Input.touchCount; ++i ) {
            touch = Input.GetTouch(i);
            currentTouchID = touch.fingerId;
            cMouseOrTouch = UICamera.GetTouch(currentTouchID);
            
            if(cMouseOrTouch.current == this.gameObject || cMouseOrTouch.current == m_btn_Touch.gameObject )
            {
                break;
            }
        }
        
        // 더블터치 체크
        float new_touch_time = Time.fixedTime;

        // 마지막 터치와 2배 터치 제한 시간을 비교해 체크한다. 
        if (new_touch_time - press_time < double_press_time_limit)
        {
            // Presses at 1.00 s and 1.20 s differ by 0.20, which is under 0.25, so the second
            // press is flagged.
            isDoubleTouch = true;
        }

        // Updated on every press, so three quick presses flag the second and the third.
        press_time = new_touch_time;
    }
    public void OnTouchEnd()
    {
        isTouch = false;
        currentTouchID = -1;
        
        if ( m_btn_Touch != null ) {
            m_btn_Touch.transform.localPosition = Vector3.zero;
        }

        CreateEvent(MessageName.On_JoystickMoveEnd.ToString());
    }
    /// <summary>
    /// NGUI press callback, active only in dynamic mode. A press jumps the base under the finger; a
    /// release returns it to originPosition and ends the touch.
    /// </summary>
    void OnPress( bool pressed )
    {
        if (m_bDynamicArea == false)
            return;

        if (pressed == true)
        {
            OnTouchStart();
            Vector3 position = GetJoysticPosition(GetTouchPosition(), false);
            this.transform.localPosition = position;
        }
        else
        {
            this.transform.localPosition = originPosition;
            OnTouchEnd();
        }
    }
    void On_Joystic_Dynamic_Area_Change(int joystic_dynamic_area)
    {
        // Any positive option value turns on dynamic mode.
        SetDynamicArea(joystic_dynamic_area > 0);
    }
    /// <summary>
    /// The button and the dynamic collider are enabled as opposites, so only one of them takes
    /// input at a time.
    /// </summary>
    public void SetDynamicArea( bool bDynamicArea )
    {
        m_bDynamicArea = bDynamicArea;
        if( m_btn_Touch )
        {
            m_btn_Touch.isEnabled = !m_bDynamicArea;
        }
        if( m_Dynamic_collider )
        {
            m_Dynamic_collider.enabled = m_bDynamicArea;
        }
    }

}
//-------------------------EOF-----------------------------

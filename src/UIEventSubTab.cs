/*
 * Acts as one row of the popup's reusable sub-tab table. The reuse table calls UpdateReuseItem
 * with itself and a row index, and the row shows the matching entry of the popup's tb_sub_events.
 * When the popup raises OnMainChange, the row holding the first sub event selects itself, and
 * every row's deactivate objects follow its toggle state. Turning a toggle on records its event as
 * the popup's selection and shows the child of m_EventView named after szSubPath. If no such child
 * exists yet, that prefab is instantiated under m_EventView.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static JsonStruct;

/// <summary>
/// 스케줄 이벤트 탭 설정 
/// </summary>
public class UIEventSubTab : UIEventMainTab {

    public UIReuseTable ui_reuse_table = null;
    public GameObject m_EventView = null;

    void Awake()
    {
        UIReuseItem item = GetComponent<UIReuseItem>();
        if (item != null)
        {
            item._UpdateReuseItem = new UIReuseItem.UpdateReuseItem(UpdateReuseItem);
        }
        if(ui_event_popup != null)
        {
            // The subscription made here is removed in OnDestroy, so a destroyed row is no longer
            // called by the popup.
            ui_event_popup.OnMainChange += OnMainChange;
        }
        
    }
    void OnDestroy()
    {
        if (ui_event_popup != null)
        {
            ui_event_popup.OnMainChange -= OnMainChange;
        }
    }
    
    void UpdateReuseItem(object arg)
    {
        // The argument is a list holding the owning UIReuseTable at 0 and the row index at 1;
        // other types throw on these casts.
        List<System.Object> list = (List<System.Object>)arg;
        ui_reuse_table = (UIReuseTable)list[0];
        int nIndex = (int)list[1];
        if (ui_event_popup != null)
        {
            SetSubEventInfo(nIndex);
        }
    }
    
    void SetSubEventInfo(int _index)
    {
        if (ui_event_popup.tb_sub_events != null)
        {
            int tempCount = ui_event_popup.tb_sub_events.Count;
            // valuecount is refreshed from the current list on every row update.
            ui_reuse_table.valuecount = tempCount;
            if (tempCount > 0)
            {
                if (_index < 0 || _index >= tempCount)
                {
                    return;
                }
                List<_TABLE_EVENT> sub_events = ui_event_popup.tb_sub_events;
                // The reference comparison skips refilling a row that already shows this event, so
                // scrolling does not rebuild it.
                if (!object.ReferenceEquals(tb_event, sub_events[_index]))
                {
                    tb_event = sub_events[_index];
                    Set(tb_event);
                }
            }
        }
    }

    void OnMainChange()
    {
        UIToggle thisToggle = GetComponent<UIToggle>();
        // Only the row showing the first sub event selects itself. For example, after a group
        // switch, row 0 becomes the popup's selection and is turned on, and OnChangeSubToggle then
        // shows its view.
        if (thisToggle 
            && thisToggle.gameObject.activeSelf
            && ui_event_popup.tb_sub_events.Count > 0
            && ui_event_popup.tb_sub_events[0].Equals(tb_event))
        {
            if(ui_event_popup != null)
            {
                ui_event_popup.m_Select_Event = tb_event;
            }
            
            if (thisToggle.value == false)
            {
                thisToggle.value = true;
                OnChangeSubToggle(thisToggle);
            }
        }

        UIToggledObjects toggleObject = GetComponent<UIToggledObjects>();
        if (thisToggle && toggleObject)
        {
            for (int index = 0; index < toggleObject.deactivate.Count; index++)
            {
                GameObject deactivateObject = toggleObject.deactivate[index];
                if (deactivateObject != null)
                {
                    // Each deactivate object is shown exactly when this toggle is off.
                    deactivateObject.SetActive(!thisToggle.value);
                }
            }
        }
    }

    public override void Set(_TABLE_EVENT _tb_event)
    {
        base.Set(_tb_event);
        // The row label is set to the stored event's szSubEventName.
        ChangeName(tb_event.szSubEventName);

        UIToggle thisToggle = GetComponent<UIToggle>();
        if (thisToggle && ui_event_popup != null)
        {
            // Until any selection exists, the toggle is left as it is.
            if (ui_event_popup.m_Select_Event == null)
            {
                return;
            }
            // MainTab에 없는 SubTab일경우 기본 체크 
            if (!object.ReferenceEquals(ui_event_popup.m_Select_Event, tb_event))
            {
                if (thisToggle.value)
                {
                    // Rows for other events are forced off, with optionCanBeNone allowed briefly
                    // so the toggle group accepts the unset.
                    thisToggle.optionCanBeNone = true;
                    thisToggle.value = false;
                    thisToggle.optionCanBeNone = false;
                }
            }
            else if (object.ReferenceEquals(ui_event_popup.m_Select_Event, tb_event))
            {
                if (!thisToggle.value)
                {
                    // Marks that this switch-on came from Set, so the next OnChangeSubToggle call
                    // with the toggle on returns once without rebuilding the view.
                    bVisible = true;
                    thisToggle.value = true;
                }
            }
        }
    }
    bool bVisible = false;
    public void OnChangeSubToggle(UIToggle ui_toggle)
    {
        if (m_EventView && ui_toggle.value)
        {
            // ReadOnly될경우 복수체크에 의해 2번 실행되므로 방지코드...    
            if (bVisible)
            {
                bVisible = false;
                return;
            }
            // 탭변경시 UIEvent 객체에서 정보 얻기위해서 
            if (ui_event_popup != null)
            {
                ui_event_popup.m_Select_Event = tb_event;
            }

            bool bEventExist = false;
            // 이벤트 ui 활성화    
            int nChildCount = m_EventView.transform.childCount;
            // Every child is hidden, and only those named exactly szSubPath are shown and filled
            // with the event.
            for (int nCount = 0; nCount < nChildCount; nCount++)
            {
                Transform eventTr = m_EventView.transform.GetChild(nCount);
                eventTr.gameObject.SetActive(false);
                if (tb_event.szSubPath.Equals(eventTr.name))
                {
                    eventTr.gameObject.SetActive(true);
                    bEventExist = true;
                    UIEvent thisUIEvent = eventTr.GetComponent<UIEvent>();
                    if (thisUIEvent != null)
                    {
                        thisUIEvent.Set(tb_event);
                    }
                }
            }
            if (bEventExist)
            {
                return;
            }

            // 이벤트 ui 생성   
            string szResourcePath = "UI/Prefab/" + tb_event.szSubPath + ".prefab";
            Component comp = Util.InstantiateComponent<Component>(szResourcePath);
            if (comp != null)
            {
                comp.name = tb_event.szSubPath;
                // NGUITools.AddChild(Parent, GameObject) 에서 함수를 거치면서 Scale이 초기화 되고 コンポーネントAdd(AddComponent)때 Scale을 변경하여 이상해짐..원인 찾을수 없슴..
                // 그러므로 NGUITools.SetChild() 함수 사용 
                NGUITools.SetChild(m_EventView, comp.gameObject);
                UIEvent thisUIEvent = comp.GetComponent<UIEvent>();
                if (thisUIEvent != null)
                {
                    thisUIEvent.Set(tb_event);
                }
            }
        }
    }
}

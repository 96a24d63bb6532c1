/*
 * Points the tutorial at UI targets. SetArrow reparents one of two pooled arrow objects beside a
 * target, one for vertical and one for horizontal directions, and sets a position tween that
 * slides between a start and an end point along the arrow's axis. The SetFx overloads and
 * SetCustomFx attach highlight effects as children of targets. arrow_store is the parking parent
 * that Init and the hide path move the arrows and stage effect back under. Init also removes the
 * per-call effects, so it belongs before a new tutorial step reuses this UI. The string variants
 * look targets up with GameObject.Find.
 */
using UnityEngine;
using System.Collections.Generic;
using static TriggerControlledTutorialArrow;

public class UIArrow : UIBase
{
    public GameObject arrow_store;
    public UIFxAgent fx_pack_new_stage;
    public GameObject tween_arrow_1;
    public TweenScale tween_scale_1;
    public UIWidget tween_widget_1;

    public GameObject tween_arrow_2;
    public TweenScale tween_scale_2;
    public UIWidget tween_widget_2;

    public csFxPack fx_pack_custom;
    /// <summary>
    /// Extra travel, in the target's local units, from the tween start to its end along the arrow's
    /// axis.
    /// </summary>
    public float move_offset = 20.0f;

    /// <summary>
    /// Effect roots created by the list overload of SetFx; they are owned here and destroyed by
    /// Init.
    /// </summary>
    List<GameObject> fx_pack_others = new List<GameObject>();
    public bool bEmptyArrow;

    /// <summary>
    /// bEmptyArrow picks which UIMng id this instance carries, ARROW_2 or ARROW.
    /// </summary>
    void Awake()
    {
        if(bEmptyArrow)
			m_UIID = UIMng.UIID.ARROW_2;
		else
			m_UIID = UIMng.UIID.ARROW;
    }

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
        if (UIMng.Get == null) return;

	}
	
	public void Init()
    {
        if(tween_arrow_1.activeSelf)
        {
            tween_arrow_1.SetActive(false);
            tween_arrow_1.transform.parent = arrow_store.transform;
        }

        if(tween_arrow_2.activeSelf)
        {
            tween_arrow_2.SetActive(false);
            tween_arrow_2.transform.parent = arrow_store.transform;
        }

        if(fx_pack_new_stage != null)
        {
            fx_pack_new_stage.Hide();
            fx_pack_new_stage.gameObject.transform.parent = arrow_store.transform;
        }		

        if(fx_pack_custom != null)
        {
            fx_pack_custom.gameObject.SetActive(false);
            Destroy(fx_pack_custom);
            fx_pack_custom = null;
        }

        // These are destroyed immediately rather than at the end of the frame.
        for(int i=0; i<fx_pack_others.Count; ++i)
        {
            fx_pack_others[i].SetActive(false);
            DestroyImmediate(fx_pack_others[i]);
        }
        fx_pack_others.Clear();
    }	

    public void SetTutorialBtnFx(string target_name)
    {					
        GameObject target_object = GameObject.Find(target_name);
        SetFx(target_object);		
    }	

    public void SetFx(GameObject target_object)
    {		
        // The single stage effect is moved, not copied, so a second call takes it off the previous
        // target.
        if(target_object != null && fx_pack_new_stage != null)
        { 
            fx_pack_new_stage.SetActive(true);
            NGUITools.SetChild(target_object, fx_pack_new_stage.gameObject);
            NGUITools.SetLayer(fx_pack_new_stage.gameObject, target_object.layer);
            NGUITools.MarkParentAsChanged(fx_pack_new_stage.gameObject);
        }			
    }

    public void SetFx(List<GameObject> target_object)
    {		
        if(target_object != null && target_object.Count > 0)
        { 
            for(int i=0; i<target_object.Count; ++i )
            {
                // Each target gets its own wrapper object holding a fresh instance of the tutorial
                // target prefab at scale 1, tracked in fx_pack_others.
                GameObject go = new GameObject("CustomFxLsit_"+i);
                UIFxAgent ui_fx = go.AddComponent<UIFxAgent>();
                ui_fx.fx_original = Util.InstantiateComponent<csFxPack>("Fx/FxPacks/UI/fxPack_UI_Tutorial_Target.prefab");
                ui_fx.fx_original.FxScaleAdjustment = 1.0f;
                NGUITools.SetChild(go, ui_fx.fx_original.gameObject);
                ui_fx.SetActive(true);
                NGUITools.SetChild(target_object[i], ui_fx.gameObject);
                NGUITools.SetLayer(ui_fx.gameObject, target_object[i].layer);
                NGUITools.MarkParentAsChanged(ui_fx.gameObject);
                fx_pack_others.Add(go);
            }
        }			
    }

    public void SetCustomFx(GameObject target_object, csFxPack fx_pack = null, Vector3 fxOffset = new Vector3(), float fxScale = 1.0f)
	{		
        // Only one custom effect exists at a time. Any previous one is destroyed first, so a call
        // with a null target or pack simply clears it.
        if(fx_pack_custom != null)
        {
            Destroy(fx_pack_custom.gameObject);
            fx_pack_custom = null;
        }

        if(target_object != null && fx_pack != null)
        {
            fx_pack_custom = (csFxPack)Instantiate(fx_pack, Vector3.zero, Quaternion.identity);
            fx_pack_custom.gameObject.SetActive(true);
            NGUITools.SetChild(target_object, fx_pack_custom.gameObject);
            // The offset is added after parenting, so it is measured in the target's local space.
            fx_pack_custom.transform.localPosition += fxOffset;
            if(fxScale != 1.0f)
                fx_pack_custom.SCALE(fxScale);
        }
    }
	/**
	 * Arrow Setting
	 * 
	 * @param1	: Arrow direction enumerater
	 * @param2	: Spacing between the arrow and the target
	 * @param3	: Arrow Target
	 * */
	public void SetArrowWithString(int arrow_direction, float offset, string target_name, float fScale = 1.0f) 
	{		
		GameObject target_object = GameObject.Find(target_name);
		
		SetArrow(arrow_direction, offset, target_object, fScale);
	}
	
	/**
	 * Arrow Setting
	 * 
	 * @param1	: Arrow direction enumerater
	 * @param2	: Spacing between the arrow and the target
	 * @param3	: Arrow Target
	 * */
	public void SetArrow(int arrow_direction, float offset, GameObject target_object, float fScale = 1.0f) 
	{		
		// NONE or a missing target hides the arrow by parking the active one back under
		// arrow_store, then returns.
		if(arrow_direction == (int)ARROW_DIRECTION.NONE ||  target_object == null)
		{	
			if(tween_arrow_1.activeSelf)
			{
				tween_arrow_1.SetActive(false);
				tween_arrow_1.transform.parent = arrow_store.transform;
			}
			else if(tween_arrow_2.activeSelf)
			{
				tween_arrow_2.SetActive(false);
				tween_arrow_2.transform.parent = arrow_store.transform;
			}
			
			return;
		}
		
		GameObject arrow = null;
		UIWidget arrow_widget = null;
		// Sign of travel on the chosen axis: UP and LEFT use -1, DOWN and RIGHT use +1. The arrow
		// is placed offset away from the target and moves move_offset further in that direction.
		float arrow_direction_value = 1.0f;


		switch(arrow_direction)
		{
			case (int)ARROW_DIRECTION.UP:
			{
				arrow_direction_value = -1.0f;
				tween_arrow_1.SetActive(true);
				tween_arrow_2.SetActive(false);
				// tween_arrow_1 serves both vertical directions and tween_arrow_2 both horizontal
				// ones. Rotation and widget pivot are set per direction.
				tween_arrow_1.transform.localRotation = Quaternion.Euler(0,0,-180);
				arrow = tween_arrow_1;	
				arrow_widget = tween_widget_1;
				arrow_widget.pivot = UIWidget.Pivot.Top;	
			}
			break;
			
			case (int)ARROW_DIRECTION.DOWN:
			{
				arrow_direction_value = 1.0f;					
				tween_arrow_1.SetActive(true);
				tween_arrow_2.SetActive(false);
				tween_arrow_1.transform.localRotation = Quaternion.Euler(0,0,0);
				arrow = tween_arrow_1;	
				arrow_widget = tween_widget_1;
				arrow_widget.pivot = UIWidget.Pivot.Bottom;
			}
			break;
			
			case (int)ARROW_DIRECTION.LEFT:
			{
				arrow_direction_value = -1.0f;
				tween_arrow_1.SetActive(false);
				tween_arrow_2.SetActive(true);
				tween_arrow_2.transform.localRotation = Quaternion.Euler(0,0,90);
				arrow = tween_arrow_2;
				arrow_widget = tween_widget_2;
				arrow_widget.pivot = UIWidget.Pivot.Left;	
			}
			break;
			
			case (int)ARROW_DIRECTION.RIGHT:
			{
				arrow_direction_value = 1.0f;
				tween_arrow_1.SetActive(false);
				tween_arrow_2.SetActive(true);
				tween_arrow_2.transform.localRotation = Quaternion.Euler(0,0,-90);
				arrow = tween_arrow_2;
				arrow_widget = tween_widget_2;
				arrow_widget.pivot = UIWidget.Pivot.Right;
			}
			break;
		}
		
		// The arrow becomes a sibling of the target, so the target's localPosition can be used
		// directly as the arrow's coordinates.
		arrow.transform.parent = target_object.transform.parent;
		
		// The layer comes from arrow_store, not the target, so the arrow stays on this UI's layer.
		NGUITools.SetLayer(arrow, arrow_store.layer);
		
		TweenPosition tween_pos = arrow.GetComponent<TweenPosition>();
	    // Without a TweenPosition, the arrow is still reparented and shown but keeps its previous
	    // position.
	    if (tween_pos != null)
		{
			if(arrow_direction == (int)ARROW_DIRECTION.UP || arrow_direction == (int)ARROW_DIRECTION.DOWN)
			{
				// Example for UP with offset 50, move_offset 20 and target y 100: the start is y
				// 100 - 50 = 50 and the end is 50 - 20 = 30. For DOWN the same numbers give a
				// start of 150 and an end of 170.
				tween_pos.value = new Vector3(target_object.transform.localPosition.x, target_object.transform.localPosition.y + (offset * arrow_direction_value), target_object.transform.localPosition.z);
				tween_pos.SetStartToCurrentValue();
				tween_pos.value = new Vector3(tween_pos.value.x, tween_pos.value.y + (move_offset * arrow_direction_value), tween_pos.value.z);
				tween_pos.SetEndToCurrentValue();
			}
			else
			{
				// Horizontal case on x: for RIGHT with offset 40, move_offset 20 and target x 0,
				// the start is 40 and the end is 60.
				tween_pos.value = new Vector3(target_object.transform.localPosition.x + (offset * arrow_direction_value), target_object.transform.localPosition.y, target_object.transform.localPosition.z);
				tween_pos.SetStartToCurrentValue();				
				tween_pos.value = new Vector3(tween_pos.value.x + (move_offset * arrow_direction_value), tween_pos.value.y , tween_pos.value.z);
				tween_pos.SetEndToCurrentValue();
			}
			
		}		
    }
	
	/// <summary>
	/// Multiplies the tween's start scale in place, and only while the arrow is active, so repeated
	/// calls compound; for example, 2 then 2 gives 4 times.
	/// </summary>
	private void SetArrowFromSacle(TweenScale ts, float fScale)
	{
		if(ts != null && ts.gameObject && ts.gameObject.activeSelf)
			ts.from = new Vector3(ts.from.x * fScale, ts.from.y * fScale, ts.from.z * fScale);
	}
	
	/// <summary>
	/// Same as the start-scale helper, but applied to the tween's end scale.
	/// </summary>
	private void SetArrowToSacle(TweenScale ts, float fScale)
	{
		if(ts != null && ts.gameObject && ts.gameObject.activeSelf)
			ts.to = new Vector3(ts.to.x * fScale, ts.to.y * fScale, ts.to.z * fScale);
	}
}

/*
 * Pools UINavigation arrows and keys each active one by its target Transform. Add reuses the arrow
 * already mapped to that target; otherwise it takes one from the pool or loads the prefab, then
 * parents it under this object and configures it. Remove and Collection unmap an arrow, clear its
 * target, deactivate it and return it to the pool. On start inside a stage, the manager adds one
 * arrow toward the first group of the current sub stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINavigationMng : SingletonBase<UINavigationMng>
{
    void Awake()
    {
        // Assigned in Awake so that Start, including its own call through Get, finds this
        // instance.
        instance = this;
    }
    void Start()
    {
        if(SingletonBase<GameDataMng>.Inst.stage_in)
        {
            StageMng.SubStage cur_substage = SingletonBase<StageMng>.Inst.GetCurSubStage();
            if( cur_substage != null && 
                cur_substage.sub_stage != null && 
                cur_substage.sub_stage.groups.Length > 0)
            {
                SingletonBase<UINavigationMng>.Get.Add(
                    cur_substage.sub_stage.groups[0].transform, 
                    UIHPMng.GetColor(null),
                    true);
            }
        }
    }

    // 계속 생성하면 매 프레임마다 비효율적으로 해제가 됨. 필요 이상 생성되면 버그 의심해보자.
    List<UINavigation>                      list_collection = new List<UINavigation>();
    Dictionary<Transform, UINavigation>     dic_active      = new Dictionary<Transform, UINavigation>();

    public float distance_weight = 30.0f;

    UINavigation GetNavigation(Transform target)
    {
        // A target that already has an arrow gets the same one back, so Add on it only
        // reconfigures that arrow and never creates a second one.
        if(dic_active.ContainsKey(target))
            return dic_active[target];

        UINavigation ui_navigation = null;
        if(list_collection.Count > 0)
        {
            ui_navigation = list_collection[0];
            list_collection.RemoveAt(0);
            return ui_navigation;
        }
        else
        {
            // Arrows are reused from the head of the pool; a new instance is loaded only when the
            // pool is empty. If the load yields null, Add returns without mapping anything.
            return Util.InstantiateComponent<UINavigation>("UI/Prefab/Game/UINavigation.prefab");
        }
    }

    public void Add(Transform target, Color color, bool use_nav_path = false)
    {
        UINavigation ui_navigation = GetNavigation(target);
        if(ui_navigation == null)
            return;

        NGUITools.SetChild(gameObject, ui_navigation.gameObject);
        ui_navigation.gameObject.SetActive(true);
        ui_navigation.Set(target, color, use_nav_path);
        dic_active[target] = ui_navigation;
    }

    public void Remove(Transform target)
    {
        if(!dic_active.ContainsKey(target))
            return;

        Collection(dic_active[target]);
    }

    public void Collection(UINavigation ui_navigation)
    {
        if (ui_navigation == null ||
            ui_navigation.target == null)
        {
            return;
        }

        if (dic_active.ContainsKey(ui_navigation.target))
        {
            dic_active.Remove(ui_navigation.target);
        }

        // Clearing target makes a repeated Collection of the same arrow stop at the first check,
        // so the arrow enters the pool once.
        ui_navigation.target = null;
        ui_navigation.gameObject.SetActive(false);
        list_collection.Add(ui_navigation);
    }
}

/*
 * Holds a sub-stage's enemy groups and party start points. Awake numbers the groups and links them
 * back here. Start waits two frames and then for character loading, starts each group, and only
 * then opens group 0. Further groups open through OpenGroup, and AllDieEnemy tells a cleared group
 * to open the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewSubStage : MonoBehaviour
{
    public SubStageGroup[] groups = new SubStageGroup[0];
    public Transform[] party_starts = new Transform[0];
    public bool result_show_ignore;
    int m_sub_stage_index;
    HashSet<int> open_groups = new HashSet<int>();

    public int sub_stage_index
    {
        get { return m_sub_stage_index; }
        set { m_sub_stage_index = value; }
    }

    void Awake()
    {
        // Falls back to child groups, inactive ones included, only when none are assigned. Each
        // group's index is its position in this array.
        if (groups == null || groups.Length == 0) groups = GetComponentsInChildren<SubStageGroup>(true);
        for (int i = 0; i < groups.Length; i++)
        {
            if (groups[i] == null) continue;
            groups[i].group_index = i;
            groups[i].sub_stage = this;
        }
    }

    IEnumerator Start()
    {
        yield return null;
        yield return null;
        while (SingletonBase<CharacterMng>.Get && !SingletonBase<CharacterMng>.Get.LoadingComplete())
            yield return null;
        for (int i = 0; i < groups.Length; i++)
            if (groups[i] != null) groups[i].StartDeferred();
        // IsOpenGroup(0) stays false until loading has finished and every group has started.
        open_groups.Add(0);
    }

    public bool IsOpenGroup(int group_index)
    {
        return open_groups.Contains(group_index);
    }

    public void OpenGroup(int group_index)
    {
        open_groups.Add(group_index);
    }

    public void AllDieEnemy(int group_index)
    {
        if (!Util.IsOutOfIndex(groups.Length, group_index) && groups[group_index] != null)
            groups[group_index].NextGroupOpen(true);
    }

    public Transform GetPartyStart(int index, bool rotation, bool must)
    {
        // An in-range, assigned start point wins. Otherwise the result is null unless must is set,
        // in which case it is the child named "SubStageStart" or, failing that, this transform.
        if (!Util.IsOutOfIndex(party_starts.Length, index) && party_starts[index] != null) return party_starts[index];
        if (!must) return null;
        Transform start = transform.FindChild("SubStageStart");
        return start != null ? start : transform;
    }
}

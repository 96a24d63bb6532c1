/*
 * Serializable table row holding IDs, gold and jewel costs and a completion time and cash; the
 * cash for remaining time comes from the siege upgrade table's calculation.
 */
using System;

[Serializable]
public class _TABLE_FORMATION_SKILL
{
    public uint dwID;                              // 포메이션 ID
    
    public uint dwSkillID;
    public uint dwReqGold;                          // 비용
    public uint dwReqJewel;
    
    public uint dwCompleteTime;                    // 컴플릿 시간
    public uint dwCompleteCash;
    
    /// <summary>
    /// Passes the remaining seconds with this row's full completion time and cash.
    /// </summary>
    public uint CalcCash(int remain_second)
    {
        return _TABLE_SIEGE_LEVEL_UPGRADE.CalcCash(remain_second, dwCompleteTime, dwCompleteCash);
    }

    public _TABLE_FORMATION_SKILL()
    {
    }
};

/*
 * Serializable data record holding five unsigned integer fields, with no behaviour.
 */
using System;

[Serializable]
public class _TABLE_FORMATIONSKILL
{
    public uint dwID;
    public uint dwSkillID;
    public uint dwReqSkill_ID;
    public uint dwReqGold;
    public uint dwReqJewel;
}

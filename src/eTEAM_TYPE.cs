/// <summary>
/// Team types whose values are the team-slot constants from JalbeRix.Define.
/// </summary>
public enum eTEAM_TYPE
{
    ARENA = JalbeRix.Define.ARENA_TEAM_SLOT,
    PARTY = JalbeRix.Define.PARTY_TEAM_SLOT,
    CHALLENGE = JalbeRix.Define.CHALLENGE_TEAM_SLOT_1,
}

/*
 * Gives patrol routes to AIPatrol components while the current player stays in the trigger. Each
 * OnTriggerStay checks the base rules, a non-empty patrolWayPoints and the current player. It
 * collects targets from the collider's hierarchy when none are set, then fires. Apply routes the
 * player's squad through SetPlayerPatrol when a target is a player, and otherwise passes the route
 * straight to the targets. SetPatrol nulls targets afterwards, so the next contact gathers them
 * again.
 */
using UnityEngine;

public class TriggerControlledAiPatrolPoint : TriggerControlledBase
{
    // 외부에서 설정될 수 있으며, OnConnect()와 Apply()에서 null 체크를 따로한다
    public AIPatrol[] targets;
    public bool loop;
    /// <summary>
    /// Passed unchanged, together with loop and both point lists, to each AIPatrol.Set.
    /// </summary>
    public int wayPointIndex;   // 일반 리스트의 index.
    // 아래 둘 중 하나를 설정해야 한다
    public Transform[] patrolWayPoints;
    public AIPatrol.WayPoints[] patrolWayMultiPoints;

    void OnTriggerStay(Collider other)
    {
        OnConnect(other);
    }

    void OnConnect(Collider other)
    {
        // This runs on every stay, so contact keeps being retried until all conditions hold.
        if (false == IsPossible(other) || null == patrolWayPoints || 0 == patrolWayPoints.Length)
        {
            return;
        }

        if(false == IsCurPlayer(other))
        {
            return;
        }

        if(null == targets || 0 == targets.Length)
        {
            // Passing true also collects components on inactive children. The result stays in
            // targets until SetPatrol clears it.
            targets = other.gameObject.GetComponentsInChildren<AIPatrol>(true);
        }

        int nLength = targets.Length;
        if(0 == nLength)
        {
            return;
        }

        // One null target, or one target without a character, abandons the whole contact instead
        // of skipping that entry.
        for(int nIndex = 0; nIndex < nLength; ++nIndex)
        {
            if(null == targets[nIndex] || null == targets[nIndex].character)
            {
                return;
            }
        }

        if(null == targets || 0 == targets.Length)
        {
            return;
        }

        OnTrigger();
    }

    protected override void Apply()
    {
        bool bPlayer = false;
        uint nPlayerID = 0;
        int nPartyID = 0;
        int nTeamID = 0;
        // The first target whose character is a player decides the mode and supplies the ids; the
        // loop stops there.
        for (int i = 0, nSize = targets.Length; i < nSize; ++i)
        {
            if (targets[i] != null && targets[i].character != null &&
                targets[i].character != null && targets[i].character.info.is_player)
            {
                bPlayer = true;
                nPlayerID = (uint)targets[i].character.info.player_id;
                nPartyID = (int)targets[i].character.info.party_id;
                nTeamID = (int)targets[i].character.info.team_id;
                break;
            }
        }

        if (bPlayer) // 이동 대상이 player이면 자율 이동 끊기긴 함 별도 처리 필요
        {
            SetPlayerPatrol(nPlayerID, nTeamID);

            // player 의 자율 이동 중지
            if (SingletonBase<PlayerSyncMng>.Inst && SingletonBase<PlayerSyncMng>.Inst.enabled && SingletonBase<PlayerSyncMng>.Inst.is_room_master)
            {
                foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA info in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
                {
                    if (info.player_id != nPlayerID && info.party_id == nPartyID && false == info.IsOnline())
                    {
                        SetPlayerPatrol(info.player_id, info.team_id);
                    }
                }
            }
        }
        else
        {
            SetPatrol();
        }
    }

    void SetPlayerPatrol(uint player_id, int team_id)
    {
        // If a controller is found for this player and team, its own auto patrol is turned off
        // before the route is handed out.
        PlayerControllerBase playerController = SingletonBase<PlayerControllerMng>.Get.Find(player_id, team_id);
        if(playerController)
        {
            playerController.AutoPatrolDisable();
        }

        // targets 크기는 4
        targets = new AIPatrol[4];

        // Slot nIndex holds the AI patrol of GetPlayer(..., nIndex). Missing players leave null
        // slots, which SetPatrol skips.
        for(int nIndex = 0; nIndex < 4; ++nIndex)
        {
            Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, nIndex);
            if (player == null || player.ai_controller == null)
            {
                continue;
            }

            targets[nIndex] = player.ai_controller.AI_Patrol;
        }

        SetPatrol();  // player 가 아닌 sub 와 summon 도 트리거 진입 시점부터 PatrolPoint 에 따라 움직일 수 있도록 한다
    }

    void SetPatrol()
    {
        // Each non-null target gets the route and its slot is then cleared. The array itself is
        // dropped at the end.
        for(int nIndex = 0, nLength = targets.Length; nIndex < nLength; ++nIndex)
        {
            if(null == targets[nIndex])
            {
                continue;
            }

            targets[nIndex].Set(loop, wayPointIndex, patrolWayPoints, patrolWayMultiPoints);

            targets[nIndex] = null;
        }
        targets = null;
    }
}

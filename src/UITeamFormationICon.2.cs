/*
 * Shows a creature's icon with one of three state markers: in the current team, owned by the
 * player, or neither.
 */
using UnityEngine;

public class UITeamFormationICon : MonoBehaviour
{
    int miconid;

    public UIIcon mCharIcon;

    /// <summary>
    /// Index 0 means in the current team, 1 means owned and 2 means not owned.
    /// </summary>
    public GameObject[] mStateIcon = new GameObject[3];

    public void setCreatureInfo(int iconid, int creatureid)
    {
        miconid = iconid;
        mCharIcon.SetTextureFromIconIndex(miconid);
        // Hides every marker first, so a reused icon keeps none from an earlier call.
        for (int i = 0; i < 3; i++)
        {
            mStateIcon[i].gameObject.SetActive(false);
        }
        GameDataStruct._PLAYER_DATA pPlayerData = SingletonBase<GameDataMng>.Inst.my_player;
        if (pPlayerData != null)
        {
            // Stored ids are divided by 10 before comparing, so an id of 1234 matches creatureid
            // 123, as does any id from 1230 to 1239.
            if (pPlayerData.cur_monster_1_id / 10 == creatureid || pPlayerData.cur_monster_2_id / 10 == creatureid)
            {
                mStateIcon[0].gameObject.SetActive(true);
                return;
            }
        }

        bool PossessStatus = false;
        uint player_id = (uint)SingletonBase<GameDataMng>.Inst.my_player_id;
        // Only the current player's items are checked, and the search stops at the first matching
        // monster.
        if (SingletonBase<ItemMng>.Inst.monsters.ContainsKey(player_id))
        {
            foreach (var mItem in SingletonBase<ItemMng>.Inst.monsters[player_id])
            {
                Item pSelectItem = mItem.Value;
                if (pSelectItem.Is_Monster)
                {
                    if (pSelectItem.creature_table_index / 10 == creatureid )
                    {
                        PossessStatus = true;
                        break;
                    }
                }
            }
        }

        if (PossessStatus)
        {
            mStateIcon[1].gameObject.SetActive(true);
        }
        else
        {
            mStateIcon[2].gameObject.SetActive(true);
        }
    }
}

/*
 * Fills one friend row that offers the friend's leased creature as a companion, and records that
 * friend in shared game data when the row's toggle is switched on. Set looks up the leased
 * creature in the creature table and hides the row if no entry exists; otherwise it fills
 * whichever labels and face are assigned, renames the GameObject and shows it. OnChangeToggle
 * reads the two ids that Set cached, so Set must run before the toggle is used.
 */
using UnityEngine;

public class UIFriendCompanionInfo : MonoBehaviour
{
    public UIUserFace user_face;
    public UILabel txt_user_name;
    public UILabel txt_level;
    public UILabel txt_monster_name;
    public UILabel txt_grade_title;
    public UIToggle toggle_companion;
    public UICountActiver ui_count_activer;

    /// <summary>
    /// Both ids are cached by Set, including on the path that hides the row, and are read only by
    /// OnChangeToggle.
    /// </summary>
    uint creature_id;
    uint player_id;

    public void Set(JsonStruct.SimpleFriendInfo friend_info)
    {
        creature_id = friend_info.lease_creature_id;
        player_id = friend_info.playerid;

        uint lv = friend_info.lease_level;
        _TABLE_CREATURE table_creature = TableManager.Inst.m_TABLE_CREATURE.Find(creature_id);

        if (table_creature == null)
        {
            // The row hides itself when the creature id has no table entry, but the ids above have
            // already been stored.
            gameObject.SetActive(false);
            return;
        }

        if(txt_grade_title)
        {
            // The grade title is shown only for a nonzero grade.
            txt_grade_title.gameObject.SetActive(table_creature.dwGrade != 0);
        }
        if (ui_count_activer)                                                                             
        {                                                                                                 
            ui_count_activer.Set(table_creature.dwGrade);
        }

        if (txt_level)
            txt_level.text = StringMng.GetLevelString( lv );

        if (txt_monster_name)
            txt_monster_name.text = I2.Loc.ScriptLocalization.Get(table_creature.szName);

        if (txt_user_name)
            txt_user_name.text = StringMng.IsEmpty(friend_info.name)? friend_info.nickname : friend_info.name;//친구 이름(게임 계정 생성 성공만 가능)

        if (user_face)
            user_face.Set (creature_id, friend_info.GetTextureUrl(), friend_info.GetTextureBigUrl());

        // The object name joins level, 6 minus class, grade and shown name, for example level 30,
        // class 2, grade 3 and name "abc" give "30_4_3_abc".
        gameObject.name = StringMng.Format("{0}_{1}_{2}_{3}", 
                                           lv,
                                           6u - table_creature.dwClass,
                                           table_creature.dwGrade, 
                                           txt_user_name ? txt_user_name.text : string.Empty);

        gameObject.SetActive(true);
    }

    public void OnChangeToggle()
    {
        //toggle은 변경된 다음 이벤트가 발생된다. 값은 toggle.value로 확인해야한다.

        if(toggle_companion.value)
        {
            // Checking the toggle makes this friend and creature the shared companion choice,
            // replacing any earlier one.
            SingletonBase<GameDataMng>.Inst.friend_companion_info.player_id = player_id;
            SingletonBase<GameDataMng>.Inst.friend_companion_info.creature_id = creature_id;
        }
        else
        {
            // Unchecking resets the shared companion record through its Init rather than keeping
            // this row's ids.
            SingletonBase<GameDataMng>.Inst.friend_companion_info.Init();
        }
    }
}

/*
 * Picks an arena grade row from a rank and point pair and shows its title, sub-rank number and
 * icon; the row can also be given directly or by table index.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIArenaRankGrade : MonoBehaviour {
	public UILabelLocalization txt_grade_title;
	public UILabel txt_grade_sub;
    public UIIcon icon_grade;

    /// <summary>
    /// Filled from the table on the first lookup and reused after that; while the table stays empty
    /// it is queried again on every call.
    /// </summary>
    public static List<_TABLE_ARENA_MATCH> tb_arena_matchs = new List<_TABLE_ARENA_MATCH>();

    public static _TABLE_ARENA_MATCH GetTable(int rank, int point) {
        _TABLE_ARENA_MATCH tb_arena_match = null;
        if (tb_arena_matchs.Count == 0)
        {
            tb_arena_matchs = TableManager.Inst.m_TABLE_ARENA_MATCH.All();
        }

        int _count = tb_arena_matchs.Count;
        // Rows are scanned from last to first, so later rows win. A row matches when the point is
        // within its point range and either both rank bounds are 0 or the rank is within them. For
        // example, point 1500 with rank 7 matches a row for 1000 to 1999 points and ranks 1 to 10.
        for (int i = _count - 1; i >= 0; i--) {
            tb_arena_match = tb_arena_matchs[i];
            if (tb_arena_match.dwGrade_Point_Min <= point && point <= tb_arena_match.dwGrade_Point_Max) {
                if (tb_arena_match.dwRank_Min == 0 && tb_arena_match.dwRank_Max == 0) {
                    break;
                } else {
                    if (tb_arena_match.dwRank_Min <= rank && rank <= tb_arena_match.dwRank_Max) {
                        break;
                    }
                }
            }
        }

        // With no match this is the row at index 0, the last one examined; only an empty table
        // gives null.
        return tb_arena_match;
    }

	public void Set(int rank, int point) {
        Set(GetTable(rank, point));
	}

	public void Set(int index) {
		Set (TableManager.Inst.m_TABLE_ARENA_MATCH.Find (index));
	}

	public void Set(_TABLE_ARENA_MATCH tb_arena_match) {
		if ( tb_arena_match == null ) {
			return ;
		}

		if ( txt_grade_title ) {
			txt_grade_title.Set (tb_arena_match.szTitle);
		}
        if (txt_grade_sub)
        {
            txt_grade_sub.text = tb_arena_match.dwRank_Sub.ToString();
        }
        if (icon_grade)
        {
            icon_grade.SetTexture(tb_arena_match);
        }
	}
}

/*
 * Makes the table sort its children with Compare, which reads each child's UIItem and orders by
 * the key chosen in custom_sort, then by a second key, then by the child names.
 */
using UnityEngine;

/// <summary>
/// A UITable whose rows (UIItem) are ordered by item or monster grade, soul or level, highest first.
/// </summary>
public class UICustomTable : UITable
{
	public enum CustomSorting
	{
		Item_Grade,
		Item_Soul,
		Monster_Grade,
		Monster_Level,
	}

	public CustomSorting custom_sort = CustomSorting.Item_Grade;

	void Awake()
	{
		sorting = Sorting.Custom;
		onCustomSort = Compare;
	}

	int Compare(Transform a, Transform b)
	{
		UIItem ui_a = a.GetComponent<UIItem>();
		UIItem ui_b = b.GetComponent<UIItem>();
		if (ui_a == null || ui_b == null || ui_a.item == null || ui_b.item == null)
			return string.CompareOrdinal(a.name, b.name);
		Item x = ui_a.item;
		Item y = ui_b.item;
		int result = 0;
		switch (custom_sort)
		{
		case CustomSorting.Item_Grade:
			// The arguments go y before x, so higher values sort first: if x has grade 3 and y has
			// grade 5, 5.CompareTo(3) gives 1 and x is placed after y.
			result = Key(y.tb_item != null ? y.tb_item.dwGrade : 0, x.tb_item != null ? x.tb_item.dwGrade : 0, y.enchant, x.enchant);
			break;
		case CustomSorting.Item_Soul:
			result = Key(y.tb_item != null ? y.tb_item.dwReqSoul : 0, x.tb_item != null ? x.tb_item.dwReqSoul : 0, y.tb_item != null ? (int)y.tb_item.dwGrade : 0, x.tb_item != null ? (int)x.tb_item.dwGrade : 0);
			break;
		case CustomSorting.Monster_Grade:
			result = Key(y.tb_creature != null ? y.tb_creature.dwGrade : 0, x.tb_creature != null ? x.tb_creature.dwGrade : 0, y.level, x.level);
			break;
		case CustomSorting.Monster_Level:
			result = Key((uint)y.level, (uint)x.level, y.tb_creature != null ? (int)y.tb_creature.dwGrade : 0, x.tb_creature != null ? (int)x.tb_creature.dwGrade : 0);
			break;
		}
		return result != 0 ? result : string.CompareOrdinal(a.name, b.name);
	}

	static int Key(uint first_a, uint first_b, int second_a, int second_b)
	{
		int result = first_a.CompareTo(first_b);
		return result != 0 ? result : second_a.CompareTo(second_b);
	}
}

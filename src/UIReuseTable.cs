/*
 * Lays out a long list on a fixed set of child rows: Refresh places row i at the cell of entry
 * first_index + i, has it fill itself and hides rows past the end. LateUpdate moves first_index as
 * the parent scroll view moves from the origin that ResetPosition saves, and does nothing until a
 * scroll view has been found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of valuecount entries shown through the few row objects under it: row i shows entry first_index + i, so
/// scrolling only refills the rows.
/// </summary>
public class UIReuseTable : MonoBehaviour
{
	public bool vertical = true;
	public Vector2 cellSize = new Vector2(100f, 100f);

	int m_valuecount;
	int first_index;
	Vector3 scroll_origin;
	UIScrollView scroll_view;
	List<UIReuseItem> rows;

	public int valuecount
	{
		get { return m_valuecount; }
		set
		{
			m_valuecount = Mathf.Max(0, value);
			// Keeps first_index inside the new count: first_index 30 with a count of 10 drops to
			// 9, and a count of 0 gives 0.
			first_index = Mathf.Clamp(first_index, 0, Mathf.Max(0, m_valuecount - 1));
		}
	}

	List<UIReuseItem> Rows
	{
		get
		{
			if (rows == null)
				ResetChildren();
			return rows;
		}
	}

	public void ResetChildren()
	{
		rows = new List<UIReuseItem>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject child = transform.GetChild(i).gameObject;
			UIReuseItem row = child.GetComponent<UIReuseItem>();
			// Each child becomes a row, in child order, and gets the component if it lacks one.
			rows.Add(row != null ? row : child.AddComponent<UIReuseItem>());
		}
		if (scroll_view == null)
			scroll_view = GetComponentInParent<UIScrollView>();
	}

	public void Reposition()
	{
		Refresh(false);
	}

	public void ResetPosition()
	{
		first_index = 0;
		if (scroll_view == null)
			scroll_view = GetComponentInParent<UIScrollView>();
		if (scroll_view)
		{
			scroll_view.ResetPosition();
			scroll_origin = scroll_view.transform.localPosition;
		}
		Refresh(true);
	}

	public void SetPosition(int index)
	{
		first_index = Mathf.Clamp(index, 0, Mathf.Max(0, m_valuecount - 1));
		Refresh(true);
	}

	void Refresh(bool reset)
	{
		List<UIReuseItem> list = Rows;
		for (int i = 0; i < list.Count; ++i)
		{
			UIReuseItem row = list[i];
			if (row == null)
				continue;
			int index = first_index + i;
			bool used = index < m_valuecount;
			row.gameObject.SetActive(used);
			if (!used)
				continue;
			// A row sits at its entry's cell, not its slot: with cellSize.y 100, entry 7 sits at y
			// -700.
			row.transform.localPosition = vertical ? new Vector3(0f, -cellSize.y * index, 0f) : new Vector3(cellSize.x * index, 0f, 0f);
			row.UpdateItem(this, index, reset);
		}
	}

	// Follows the scroll: once the view has moved past a whole row, the rows shift by that many entries.
	void LateUpdate()
	{
		if (scroll_view == null || m_valuecount == 0)
			return;
		Vector3 moved = scroll_view.transform.localPosition - scroll_origin;
		float offset = vertical ? moved.y / cellSize.y : -moved.x / cellSize.x;
		// With cellSize.y 100, a view moved up 250 gives offset 2.5 and entry 2. The upper bound
		// keeps the last rows filled, so 20 entries on 5 rows stop at 15.
		int index = Mathf.Clamp(Mathf.FloorToInt(offset), 0, Mathf.Max(0, m_valuecount - Rows.Count));
		if (index != first_index)
		{
			first_index = index;
			Refresh(false);
		}
	}
}

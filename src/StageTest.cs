/*
 * Ticking start, even in edit mode, loads stage stage_table_index once and clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StageTest : MonoBehaviour
{
	public int stage_table_index;
	public bool start;

	void LateUpdate()
	{
		if (start)
		{
			start = false;
			SingletonBase<StageMng>.Inst.LoadStage((System.UInt32)stage_table_index, true);
		}
	}
}

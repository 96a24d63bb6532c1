/*
 * Sums book rewards by reward type and passes the totals to the reward panels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBookReward : MonoBehaviour 
{
	public UIBookAllReward[]	ui_book_all_rewards;
	Dictionary<uint, uint>		reward_infos	= new Dictionary<uint, uint>();

	public void Init()
	{
		for(int count = 0; count < ui_book_all_rewards.Length; ++count)
		{
			if(ui_book_all_rewards[count])
				ui_book_all_rewards[count].Init();
		}

		reward_infos.Clear();
	}

	public void SetRewardInfo(uint dwBookID)
	{
		_TABLE_BOOK		tb_book	= TableManager.Inst.m_TABLE_BOOK[dwBookID];

		if(tb_book == null)
		   return;

		// Accumulates per reward type; for example, two books of type 3 with counts 100 and 50
		// give reward_infos[3] = 150.
		if(reward_infos.ContainsKey(tb_book.dwRewardType))
		{
			reward_infos[tb_book.dwRewardType]	= reward_infos[tb_book.dwRewardType] + tb_book.dwRewardCount;
		}
		else
		{
			reward_infos.Add(tb_book.dwRewardType, tb_book.dwRewardCount);
		}
	}

	public void Set()
	{
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		// Each type/total pair goes to the panel chosen by the number of distinct reward types
		// collected.
		foreach(var kv in reward_infos)
		{
			ui_book_all_rewards[reward_infos.Count-1].Set(kv.Key, kv.Value);
		}
	}
}

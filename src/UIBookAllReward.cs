/*
 * Shows up to ui_reward_infos.Length rewards in order. Init resets the slot counter and hides the
 * panel. Each Set shows the panel and fills the next slot, and calls are ignored once all slots
 * are used.
 */
using UnityEngine;

public class UIBookAllReward : MonoBehaviour
{
	private int						m_Count;
	public UIBookAllRewardInfo[]	ui_reward_infos;

	public void Init()
	{ 
		m_Count = 0;
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	public void Set(uint dwRewardType, uint dwRewardCount)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		if (m_Count >= ui_reward_infos.Length)
		{
			return;
		}

		if(ui_reward_infos[m_Count])
		{ 
			ui_reward_infos[m_Count].Set(dwRewardType, dwRewardCount);
		}

		m_Count ++;
	}
}

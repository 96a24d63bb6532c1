/*
 * Makes the party stage list work for challenge stages by supplying their stage type, info prefab
 * path, UI ID and last stage index.
 */
using UnityEngine;

// 도전 과제
// 납치된 정령을 구해내라!
public class UIChallengeStageList : UIPartyStageList
{
	override protected int stage_type { get { return (int)TableConstant.STAGE_TYPE.CHALLENGE; } }
	override protected string stage_info_path { get { return "UI/prefab/Game/UIChallengeStageInfo.prefab"; } }

	void Awake()
	{
		m_UIID = UIMng.UIID.CHALLENGE_STAGE_LIST;
	}

	protected override int GetLastStageTableIndex()
	{
		return UINewStageList.GetLastChallengeStageTableIndex();
	}
}

using UnityEngine;

/// <summary>
/// One buff slot tile, showing its name, icon, level and progress towards the next level.
/// </summary>
public class UIGuildWar_BuffInfo : MonoBehaviour
{
	public GameObject obj_ClickCheck;					// 클릭했을 때 info창을 띄우기 위한 버튼(Click 체크용)
	public UILabelLocalization txt_BuffInfo = null;		// 어떤 버프인지 알려주는 글자
	public UILabelLocalization txt_Lv = null;			// 현재 레벨 정보
	public UIScrollBar exp_GageScroll = null;			// 경험치 게이지 스크롤
	public UILabelLocalization txt_exp_Gage = null;		// 경험치 정보
	public UIIcon skillIcon;							// 스킬 아이콘 이미지

	public void setInfo(JsonStruct.guildwarbuff info)
	{
		_TABLE_GUILD_BUFF tb_BuffSkill = TableManager.Inst.m_TABLE_GUILD_BUFF.Find(info.buffid);		// 현재 버프의 Table정보

		if(tb_BuffSkill != null)
		{
			#region 각 Ui에 정보 반영
			if(txt_BuffInfo != null)
				txt_BuffInfo.Set(tb_BuffSkill.szstring);

			if(skillIcon != null)
				skillIcon.SetTextureFromIconIndex(tb_BuffSkill.dwiconID);
				
			// The level is the last decimal digit of buffid. For example, buffid 1023 gives level
			// 3. The displayed level is capped at dwmax.
			uint nCurLv = (info.buffid)%10;

			if(txt_Lv != null)
			{
				if(nCurLv < tb_BuffSkill.dwmax)
					txt_Lv.Set(StringMng.Format("{0}/{1}Lv", nCurLv, tb_BuffSkill.dwmax), false);
				else
					txt_Lv.Set(StringMng.Format("{0}/{1}Lv", tb_BuffSkill.dwmax, tb_BuffSkill.dwmax), false);
			}

			if(txt_exp_Gage != null)
				txt_exp_Gage.Set(StringMng.Format("{0}/{1}", info.buffpoint, tb_BuffSkill.dwReqguildcoin), false);

			if(exp_GageScroll != null)
			{
				// NGUI barSize expects 0 to 1. For example, 50 of 200 coins gives 0.25, and more
				// points than required gives a value above 1.
				float gage = (float)info.buffpoint / (float)tb_BuffSkill.dwReqguildcoin;
				exp_GageScroll.barSize = gage;
			}
			#endregion
		}
		else		// 해당되는 버프 table을 찾을 수 없을 경우(저장되어 있는 정보가 없거나 잘못되었을 경우엔 default로 반영)
		{
			#region Ui에 기본 형태로 표시
			// Placeholder values shown when buffid has no table row.
			if(txt_BuffInfo != null)
				txt_BuffInfo.Set(StringMng.Format("-----"),false);

			if(txt_Lv != null)
				txt_Lv.Set(StringMng.GetLevelString(0), false);

			if(txt_exp_Gage != null)
				txt_exp_Gage.Set(StringMng.Format("0/100"), false);

			if(exp_GageScroll != null)
				exp_GageScroll.barSize = 0;
			#endregion
		}
	}
}

/*
 * Shows one reward as a price sprite and a count label formatted by StringMng.GetXCountString.
 * GetPriceSpriteName maps reward types 1, 2 and 3 to fixed sprite names and returns an empty name
 * for any other type.
 */
using UnityEngine;

public class UIBookAllRewardInfo : MonoBehaviour
{
	public UISprite	ui_icon;
	public UILabel	txt_count;

	public void Set(uint dwRewardType, uint dwRewardCount)
	{
		if(ui_icon)
		{
			ui_icon.spriteName = GetPriceSpriteName(dwRewardType);
		}

		if(txt_count)
		{
			txt_count.text = StringMng.GetXCountString(dwRewardCount);
		}
	}

	private string GetPriceSpriteName(uint dwRewardType)
	{
		string spriteName = string.Empty;

		const uint UP_DOWN_COIN = 1u;
		const uint TICKET = 2u;
		const uint BALL = 3u;

		switch (dwRewardType) 
		{
		case UP_DOWN_COIN:		spriteName = "UI_pvpicon01"; break;
		case TICKET:			spriteName = "ui_friend03"; break;
		case BALL:				spriteName = "gamble_03"; break;
		}

		return spriteName;
	}
}

/*
 * Serializable rows for game items, guild levels and guild skills, plus a static helper that maps
 * a stage table index to a shop index.
 */
using System;
using I2.Loc;


[System.Serializable]
public class _TABLE_GAME_ITEM
{
	public uint			dwID				;
	public uint			dwItem_index		;
	/// <summary>
	/// Sized to four entries when the row is constructed.
	/// </summary>
	public uint[] 		dwShop_index = new uint[4];

	public _TABLE_GAME_ITEM()
	{
		
	}

	/// <summary>
	/// Normal, party, days and challenge stages take their grade from UINewStageList.GetGrade as
	/// the shop index; any stage none of the four checks accepts gets 3.
	/// </summary>
	public static int		GetShopIndex(uint stage_table_index)
	{
		int shop_index = 0;

        if(true == _TABLE_STAGE.IsNormalStage(stage_table_index) ||
           true == _TABLE_STAGE.IsPartyStage(stage_table_index) ||
           true == _TABLE_STAGE.IsDaysStage(stage_table_index) ||
           true == _TABLE_STAGE.IsChallengeStage(stage_table_index))
		{
			shop_index = UINewStageList.GetGrade((int)stage_table_index);
		}
		else
		{
			shop_index = 3;
		}

		return shop_index;
    }

};

[System.Serializable]
public class _TABLE_GUILD
{
	public uint			dwLevel			;
	public uint			dwReqPoint		;

	public _TABLE_GUILD()
	{
		
	}
};

[System.Serializable]
public class _TABLE_GUILD_SKILL
{
	public uint			dwID			;
	public string		szName			;
	public string		szComment		;
	public uint			dwIcon			;
	public uint			dwType			;
	public uint			dwValue			;
	public uint			dwReqLevel		;
	public uint			dwReqSkill_Index;
	public uint			dwReqPoint		;

	public _TABLE_GUILD_SKILL()
	{

	}
};

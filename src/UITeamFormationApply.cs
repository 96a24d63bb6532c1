/*
 * Each time the object is enabled, it shows the player's applied formation and that formation's
 * skill on an icon.
 */
using UnityEngine;

public class UITeamFormationApply : MonoBehaviour
{
	public UIIcon icon = null;

	void OnEnable()
	{
		Set();
	}

	void Set()
	{
		if(icon)
		{
			var tb_formation = SingletonBase<GameDataMng>.Inst.cur_player.GetFormationApply();
			var tb_formation_skill = SingletonBase<GameDataMng>.Inst.cur_player.GetFormationSkill(tb_formation);

			icon.SetTexture(tb_formation, tb_formation_skill);
		}
	}
}

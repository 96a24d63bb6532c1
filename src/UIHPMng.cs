/*
 * Pools HP bars and picks their fill colors. Create takes a queued bar or instantiates the prefab,
 * parents it under this object and tints its foreground. Collection hides a bar, clears its target
 * and queues it for reuse. PreLoading warms the pool, and GarbageCollection destroys queued bars,
 * also when this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static JalbeRix.Protocol;
using JalbeRix;

public class UIHPMng : SingletonBase<UIHPMng>
{
	Queue<UIHP>		HP_Collected				= new Queue<UIHP>();
	
	public static Color color_my_player = new Color(0.0313f, 0.847f, 0.203f, 1.0f);
	public static Color color_summon = Color.yellow;
		
	public static Color color_other_player = new Color(0.1098f, 0.04705f, 0.8823f, 1.0f);
	public static Color color_enemy_player = new Color(1.0f, 0.5f, 0.0f, 1.0f);
	public static Color color_enemy = Color.red;
		
	void Awake()
	{
		instance = this;
	}
	
	override protected void OnDestroy()
	{		
		GarbageCollection();
		base.OnDestroy ();		
	}
		
	/// <summary>
	/// Party members are colored as a summon (creature change type 2), the own player or another
	/// player; everyone else is an enemy player or an enemy; a null character stays white.
	/// </summary>
	public static Color GetColor(Character character)
	{
		Color color = Color.white;
		
		if (character != null)
		{
			if(character.info.is_cur_party)
			{
				if(character.info.tb_creature != null && character.info.tb_creature.dwChangeType == 2)
				{
					color = color_summon;
				}
				else
				{
					if(character.info.is_cur_player)
					{
						color = color_my_player;
					}
					else
					{
						color = color_other_player;
					}		
	
				}
			}
			else 
			{
				if(character.info.is_player)
				{
					color = color_enemy_player;
				}
				else
				{
					color = color_enemy;			
				}
			
			}
		}
		return color;
	}
		
	public UIHP Create(Color color)
	{
		UIHP ui_hp = null;
		
		if(HP_Collected.Count > 0)
			ui_hp = HP_Collected.Dequeue();
		
		if (ui_hp == null)
		{
			ui_hp = Util.InstantiateComponent<UIHP>("UI/Prefab/UIHP.prefab");
		}

		NGUITools.SetChild(gameObject, ui_hp.gameObject);		

		ui_hp.prg_hp.foregroundWidget.color = color;

		return ui_hp;
	}
	
	public void Collection(UIHP uiHP)
	{
		if(uiHP != null)
		{
			NGUITools.SetActive(uiHP.gameObject, false);
			uiHP.Target = null;					
		}
		HP_Collected.Enqueue(uiHP);
	}		
	
	
	/// <summary>
	/// All ten bars are created before any is returned, so the loop never hands the same bar back
	/// to itself and the pool grows by ten.
	/// </summary>
	public void PreLoading()
	{
		int index = 10;
		
		UIHP[] uihp = new UIHP[index];
					
		for (int i = 0; i < index; ++i)
		{
			uihp[i] = Create(Color.white);	
		}

		for (int i = 0; i < index; ++i)
		{
			Collection(uihp[i]);
		}
	}
	
	public void GarbageCollection()
	{
		foreach(UIHP uiHP in HP_Collected)
		{
			if (uiHP != null) 
			{
				Destroy(uiHP.gameObject);
			}
		}
		HP_Collected.Clear();
	}
}

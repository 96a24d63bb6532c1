/*
 * Spawns currency icons that fly from a source object to the matching lobby top bar sprite, one
 * icon per frame. The Fire overloads narrow step by step: per-currency amounts become one call per
 * type, then a type with its target sprite, then a coroutine that takes instances from a pool
 * list. Collection puts instances back into that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICurrencyEffectMng : SingletonBase<UICurrencyEffectMng> 
{
	private const	string	ui_path = "UI/Prefab/Lobby/UICurrencyEffect.prefab";

	public 			int		max_count = 20;

	private			List<UICurrencyEffect> list_ui_currency_effects = new List<UICurrencyEffect>();

	void Awake()
	{
		instance	= this;
	}

	/// <summary>
	/// Reuses the first pooled instance and removes it so it is not handed out twice; with an empty
	/// pool it instantiates a new one from ui_path.
	/// </summary>
	private UICurrencyEffect	GetUICurrencyEffect()
	{
		UICurrencyEffect	ui_currency_effect = null;
	
		if (list_ui_currency_effects.Count > 0)
		{
			ui_currency_effect	= list_ui_currency_effects[0];
			list_ui_currency_effects.Remove(ui_currency_effect);
		}
		else
		{
			ui_currency_effect	= Util.InstantiateComponent<UICurrencyEffect>(ui_path);
		}
		return ui_currency_effect;
	}

	public 	void	Fire(int social, int gold, int ticket, int cash, int jewel)
	{
		Fire(this.gameObject, social, gold, ticket, cash, jewel);
	}

	public 	void	Fire(GameObject from, int social, int gold, int ticket, int cash, int jewel)
	{
		if (cash <= 0 && gold <= 0 && ticket <= 0 && social <= 0 && jewel <= 0) return;

		UILobbyTop	ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
		
		if (ui_lobby_top == null) return;

		if (gold > 0)
		{
			// Gold shows one icon per 100, with at least one: 250 gives 2 and 50 gives 1.
			Fire(UICurrencyEffect.TYPE.GOLD, from, ui_lobby_top.img_gold.gameObject, ui_lobby_top.img_gold, gold / 100 >= 1 ? gold / 100 : 1);
		}
		// Other currencies pass their amount unchanged; zero or negative amounts yield no icons
		// after the coroutine's clamp.
		Fire(UICurrencyEffect.TYPE.SOCIAL, from, ui_lobby_top.img_social.gameObject, ui_lobby_top.img_social, social);
		Fire(UICurrencyEffect.TYPE.TICKET, from, ui_lobby_top.img_ticket.gameObject, ui_lobby_top.img_ticket, ticket);
		Fire(UICurrencyEffect.TYPE.CASH, from, ui_lobby_top.img_cash.gameObject, ui_lobby_top.img_cash, cash);
		Fire(UICurrencyEffect.TYPE.JEWEL, from, ui_lobby_top.img_jewel.gameObject, ui_lobby_top.img_jewel, jewel);
	}

	public 	void	Fire(UICurrencyEffect.TYPE _type, GameObject _from, int count)
	{
		UILobbyTop	ui_lobby_top = SingletonBase<UIMng>.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);

		if (ui_lobby_top == null) return;

		GameObject		to = null;
		UISprite		img_target = null;

		// A type outside these cases leaves to and img_target null and still fires.
		switch (_type)
		{
		case UICurrencyEffect.TYPE.SOCIAL : to = ui_lobby_top.img_social.gameObject;	img_target = ui_lobby_top.img_social;	break;
		case UICurrencyEffect.TYPE.GOLD   : to = ui_lobby_top.img_gold.gameObject;		img_target = ui_lobby_top.img_gold;		break;
		case UICurrencyEffect.TYPE.TICKET : to = ui_lobby_top.img_ticket.gameObject;	img_target = ui_lobby_top.img_ticket;	break;
		case UICurrencyEffect.TYPE.CASH   : to = ui_lobby_top.img_cash.gameObject;		img_target = ui_lobby_top.img_cash;		break;
		case UICurrencyEffect.TYPE.JEWEL  : to = ui_lobby_top.img_jewel.gameObject;		img_target = ui_lobby_top.img_jewel;		break;
		}
		
		Fire(_type, _from, to, img_target, count);
	}
	
	public 	void	Fire(UICurrencyEffect.TYPE _type, GameObject _from, GameObject _to, UISprite img_target, int count)
	{			
		// The coroutine is started by name, so renaming Fire_Coroutine requires changing this
		// string as well.
		StartCoroutine("Fire_Coroutine", new UICurrencyEffect.FIRE_INFO(_type, _from, _to, img_target, count));
	}

	private	IEnumerator Fire_Coroutine(UICurrencyEffect.FIRE_INFO fire_info)
	{
		// Caps the icon count: 35 social becomes 20 with the default max_count, and negatives
		// become 0.
		int		count = Mathf.Clamp(fire_info.count, 0, max_count);

		for (int i=0; i<count; ++i)
		{
			UICurrencyEffect	ui_currency_effect = GetUICurrencyEffect();

			if (ui_currency_effect)
			{
				NGUITools.SetChild(this.gameObject, ui_currency_effect.gameObject);
				ui_currency_effect.Set(fire_info, true);
				ui_currency_effect.Fire();
				// Spreads icons one per frame; when no instance is obtained, the loop moves on
				// without waiting.
				yield return null;
			}
		}
	}

	/// <summary>
	/// Returns a finished effect to the pool for a later GetUICurrencyEffect call.
	/// </summary>
	public	void	Collection(UICurrencyEffect ui_currency_effect)
	{
		list_ui_currency_effects.Add(ui_currency_effect);
	}
}

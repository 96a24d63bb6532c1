/*
 * Counts consecutive hits and shows the running total as up to five animated digit labels. The
 * display fades in at the second hit and fades out when no hit arrives within combo_time seconds.
 * AddCombo is the entry point for each hit: it rewrites the digits through SetCombo, restarts the
 * ClearCombo timer and calls ComboEffect. ComboEffect turns every ten hits into one point of
 * critical rate, up to ten, and passes it to the current player's character through
 * ComboEffectApply whenever that value changes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class UICombo : SingletonBase<UICombo>
{
	/// <summary>
	/// A combo becomes visible only from this many hits; a single hit is counted but shows nothing.
	/// </summary>
	private const int min_combo = 2;

	public TweenAlpha tweenalpha_start;
	public TweenAlpha tweenalpha_end;
	public TweenPosition tweenposition;

	public UILabel[] txt_count;
	public UILabel[] txt_count_highlight;
	public UILabel txt_combo;
	public UILabel txt_combo_effect;

	public Vector3 pvp_position_from;
	public Vector3 pvp_position_to;

	/// <summary>
	/// Decimal digits of combo_count, least significant first, one per digit label slot.
	/// </summary>
	private int[] combo_count_array = new int[5];
	private TweenStarter[] starter_count;
	private TweenStarter[] starter_count_highlight;
	private TweenStarter starter_combo;
	private TweenStarter starter_combo_effect;

	public bool test;
	public float combo_time;
	private int combo_count;
	/// <summary>
	/// Bonus points derived from combo_count by ComboEffect, kept so a change can be detected.
	/// </summary>
	private int critical_hit_rate;
	
	private void Awake()
	{
		SingletonBase<UICombo>.instance = this;

		if(tweenalpha_start)
		{
			tweenalpha_start.enabled = false;
		}
		if(tweenalpha_end)
		{
			tweenalpha_end.enabled = false;
		}
		if(tweenposition)
		{
			tweenposition.enabled = false;

			// In PvP the slide animation uses the inspector-set PvP endpoints instead of its own.
			if(SingletonBase<GameDataMng>.Inst.pvp_in)
			{
				tweenposition.from = pvp_position_from;
				tweenposition.to = pvp_position_to;
			}
		}

		// Each starter is stored at the same index as its label, so SetCombo can address one digit
		// slot in all four arrays at once.
		starter_count = new TweenStarter[txt_count.Length];
		for(int i=0 ; i<txt_count.Length ; ++i)
		{
			starter_count[i] = txt_count[i].gameObject.GetComponent<TweenStarter>();
		}
		starter_count_highlight = new TweenStarter[txt_count_highlight.Length];
		for(int i=0 ; i<txt_count_highlight.Length ; ++i)
		{
			starter_count_highlight[i] = txt_count_highlight[i].gameObject.GetComponent<TweenStarter>();
		}
		starter_combo = txt_combo.gameObject.GetComponent<TweenStarter>();
		starter_combo_effect = txt_combo_effect.GetComponent<TweenStarter>();
	}

	public void AddCombo()
	{
		combo_count++;
		if(combo_count < min_combo)
		{
			return;
		}
		// Example: 123 gives the digits 3, 2, 1, 0, 0.
		combo_count_array[0] = (combo_count % 10);
		combo_count_array[1] = (combo_count / 10) % 10;
		combo_count_array[2] = (combo_count / 100) % 10;
		combo_count_array[3] = (combo_count / 1000) % 10;
		combo_count_array[4] = (combo_count / 10000) % 10;

		for(int i=0 ; i<5 ; ++i)
		{
			// Leading slots are blanked: for 123, slots 3 and 4 fail 123 >= 1000 and get an empty
			// string, while slot 0 is always shown because combo_count is at least 2 here.
			if(combo_count < Mathf.Pow (10, i))
			{
				SetCombo(i, string.Empty);
			}
			else
			{
				string combo_string = combo_count_array[i].ToString();
				SetCombo(i, combo_string);
			}
		}

		if(starter_combo)
		{
			starter_combo.Execute();
		}

		// The intro fade and slide run once per combo, on the first visible count.
		if(combo_count == 2)
		{
			if(tweenalpha_start)
			{
				tweenalpha_start.ResetToBeginning();
				tweenalpha_start.enabled = true;
			}
			if(tweenposition)
			{
				tweenposition.ResetToBeginning();
				tweenposition.enabled = true;
			}
		}
		// A new hit stops any fade-out left running by an earlier ClearCombo.
		if(tweenalpha_end)
		{
			tweenalpha_end.enabled = false;
		}

		ComboEffect();
		
		// Restarting the timer makes the combo end combo_time seconds after the last hit, not the
		// first.
		if(IsInvoking("ClearCombo"))
		{
			CancelInvoke("ClearCombo");
		}
		Invoke ("ClearCombo", combo_time);
	}

	/// <summary>
	/// AddCombo calls this for indices 0 through 4, so both label arrays need at least five
	/// entries.
	/// </summary>
	void SetCombo(int index, string combo_string)
	{
		if(txt_count[index])
		{
			txt_count[index].text = combo_string;
		}
		if(txt_count_highlight[index])
		{
			txt_count_highlight[index].text = combo_string;
		}

		if(starter_count[index])
		{
			starter_count[index].Execute();
		}
		if(starter_count_highlight[index])
		{
			starter_count_highlight[index].Execute();
		}
	}

	public void ClearCombo()
	{
		// The fade-out plays only if the combo had become visible. The count is reset either way,
		// and ComboEffect then drops the bonus back to zero.
		if(tweenalpha_end && combo_count >= min_combo)
		{
			tweenalpha_end.ResetToBeginning();
			tweenalpha_end.enabled = true;
		}
		combo_count = 0;
		ComboEffect();
	}

	void ComboEffect()
	{
		int old_critical_hit_rate = critical_hit_rate;
		// One point per full ten hits, clamped to 0..10: 37 hits gives 3, and 150 gives 10.
		critical_hit_rate = Mathf.Clamp((int)(combo_count / 10f), 0, 10);
		
		// The label, the animation and the character are updated only when the value changes, not
		// on every hit.
		if(txt_combo_effect && critical_hit_rate != old_critical_hit_rate)
		{
			if(critical_hit_rate > 0)
				txt_combo_effect.text = StringMng.Format(ScriptLocalization.Get ("IncreaseComboCritical"),
				                                         ScriptLocalization.Get(_TABLE_ABILITY_HELPER.title[Character.eABILITY.CRITICAL_RATE_OFFSET]), critical_hit_rate);
			else
				txt_combo_effect.text = string.Empty;
			
			if(starter_combo_effect)
			{
				starter_combo_effect.Execute();
			}
			
			if(SingletonBase<PlayerControllerMng>.Inst.cur &&
			   SingletonBase<PlayerControllerMng>.Inst.cur.player &&
			   SingletonBase<PlayerControllerMng>.Inst.cur.player.character)
			{
				ComboEffectApply(SingletonBase<PlayerControllerMng>.Inst.cur.player.character);
			}
		}
	}

	public void ComboEffectApply(Character character)
	{
		if(character != null)
		{
			if (character.info.ability != null)
				character.info.ability.critical_hit_rate_offset = (ObscuredFloat)(critical_hit_rate * 0.01f);
		}
	}

	private void LateUpdate()
	{
		// Inspector switch that simulates one hit and then resets itself.
		if(test)
		{
			AddCombo();
			test = false;
		}
	}
}

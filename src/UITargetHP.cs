/*
 * Drives a health-bar panel for the current boss or elite monster target, along with its name, a
 * type sprite and an aura list. SetTarget filters candidates and sizes the bar's depth interval.
 * TargetChange then moves event handlers from the old target to the new one and reseeds the bar.
 * Damage and level-up events move the bar through AddValue, and aura events redraw the aura list.
 */
using UnityEngine;

public class UITargetHP : MonoBehaviour {

	public UIProgressSupport uiProgressSupport;
	public UISprite img_monster_type;
	public UILabel txt_depth;
	public UILabelLocalization txt_name;
	public UIAurasDisplay ui_aura_display;

	/// <summary>
	/// A weak reference, so the target getter yields null once the character object has been
	/// collected.
	/// </summary>
	public System.WeakReference target_ref = null;

	public Character target{
		set{ this.target_ref=new System.WeakReference(value); }
		get{ return (this.target_ref!=null)?this.target_ref.Target as Character:null; }
	}

	void Awake()
	{
		if( this.uiProgressSupport )
		{
			this.uiProgressSupport.OnDepthChange+=this.OnDepthChange;
			TargetChange( this.target );	//	최초 호출 타겟 설정
		}
	}

	void OnDestroy(){
		if( this.uiProgressSupport )
			this.uiProgressSupport.OnDepthChange-=this.OnDepthChange;

		if (this.target) {
			this.target.info.aura_list.On_Add-=On_AuraAdd;
			this.target.info.aura_list.On_Remove-=On_AuraRemove;
			this.target.On_LevelUp-=this.On_LevelUp;
			this.target.On_Damage-=this.On_Damage;
		}
	}

	/// <summary>
	/// The label shows depth + 1, so depth 2 displays the count string for 3; depth 0 or below
	/// clears it.
	/// </summary>
	void OnDepthChange( int depth ){
		if (this.txt_depth )
		{
			if( depth >0)
				this.txt_depth.text=StringMng.GetXCountString( depth + 1 );
			else
				this.txt_depth.text=string.Empty;
		}
	}

	public void SetTarget( Character _target ){
		if (_target == null || _target.info.is_player || _target.IsTrap()|| _target.IsObject() )
			return;

		// A boss splits its HP into layers of half its max, so hp_max 1000 gives 500 per layer,
		// while an elite uses one full-HP layer. Any other creature returns here and the panel
		// keeps its previous target.
		if( _target.info.tb_creature.IsStageBossMonster() )
			this.uiProgressSupport.interval_depth=(int)(_target.info.ability.hp_max/2f);
		else
			if( _target.info.tb_creature.IsStageEliteMonster() )
				this.uiProgressSupport.interval_depth=_target.info.ability.hp_max;
			else
				return;

		// Re-selecting the same target only updates the interval, which avoids subscribing its
		// handlers twice.
		if (this.target != _target) {
			TargetChange(_target);
		}
	}

	void TargetChange( Character _target ){
		if (this.target) {
			this.target.info.aura_list.On_Add-=this.On_AuraAdd;
			this.target.info.aura_list.On_Remove-=this.On_AuraRemove;
			this.target.On_LevelUp-=this.On_LevelUp;
			this.target.On_Damage-=this.On_Damage;
		}

		this.target = _target;

		if (_target) {
			this.target.info.aura_list.On_Add+=this.On_AuraAdd;
			this.target.info.aura_list.On_Remove+=this.On_AuraRemove;
			this.target.On_LevelUp+=this.On_LevelUp;
			this.target.On_Damage+=this.On_Damage;

			// All three values must be set before Init so the bar starts at current HP with no
			// animation.
			this.uiProgressSupport.max_value = (int)target.info.ability.hp_max;
			this.uiProgressSupport.to_value =  (int)target.info.ability.hp;
			this.uiProgressSupport.value = (int)target.info.ability.hp;
			this.uiProgressSupport.Init();

			SetName(target.info.tb_creature.szName);
			SetType(target.info.tb_creature);
			SetAuraDisplay( target );
			Show();
		} else {
			Hide();
		}
	}

	void SetName( string name ){
		if( this.txt_name )
			this.txt_name.Set(name);
	}

	void SetAuraDisplay( Character character ){
		if (this.ui_aura_display)
		{
			this.ui_aura_display.Set(character);
		}
	}

	void SetType( _TABLE_CREATURE tb_creature ){
		string name="monster_type_normal";
		switch((_TABLE_CREATURE.TYPE)tb_creature.dwType)
		{
		case _TABLE_CREATURE.TYPE.ELITE_MONSTER: name="monster_type_elite";break;
		case _TABLE_CREATURE.TYPE.BOSS_MONSTER: name="monster_type_boss";break;
		}
		if (this.img_monster_type)
		{
			this.img_monster_type.spriteName = name;
		}
	}

	public void On_AuraAdd(Character attacker, Character defender,Aura aura){
		SetAuraDisplay(defender);
	}

	public void On_AuraRemove(Character attacker, Character defender,Aura aura){
		SetAuraDisplay(defender);
	}

	void On_LevelUp(Character defender){
		if (this.target == defender) {
			// For example, hp 150 with to_value 99.4 gives Ceil 100 and a diff of 50.
			int diff = defender.info.ability.hp-(int)UnityEngine.Mathf.Ceil(uiProgressSupport.to_value);
			uiProgressSupport.AddValue(diff);
		}
	}

	void On_Damage( Character defender, Character attacker, int damage){
		if (!this.uiProgressSupport)
			return;

		uiProgressSupport.AddValue(-damage);
		// A dead target hides after three bar delays; Show cancels that pending Hide if a new
		// target appears.
		if (this.target != null && this.target.IsDie ())
			Invoke ("Hide", uiProgressSupport.delay * 3F);
	}

	void Show(){
		this.gameObject.SetActive( true );
		if( IsInvoking( "Hide" ) )
			CancelInvoke( "Hide" );
	}

	/// <summary>
	/// Called by name through Invoke and CancelInvoke, so renaming this method breaks those calls.
	/// </summary>
	void Hide(){
		this.gameObject.SetActive( false );
	}
}

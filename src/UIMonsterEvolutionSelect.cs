/*
 * Offers a choice between composing and evolving a monster. Each choice clears the item manager's
 * rebirth-enchant flag, switches the lobby top bar to the matching state and hides this panel.
 * Check_EvolutionDisable has to run first so evolution can be refused.
 */
using UnityEngine;

public class UIMonsterEvolutionSelect : UIBase {

	public GameObject slot_DiableEvolution ;
	bool bSlot_DiableEvolution = false ;

	#region CONSTRUCT
	void Awake()
	{
		m_UIID = UIMng.UIID.MONSTER_EVOLUTIONSELECT ;		
	}
	#endregion

	#region FRAMEWORK
	protected override void Start()
	{
		base.Start() ;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy() ;		
	}
	protected override void OnEnable()
	{

	}
	#endregion

	/// <summary>
	/// The flag is stored even when no marker object is assigned, so OnEvolutionMonster still
	/// refuses evolution afterwards.
	/// </summary>
	public void Check_EvolutionDisable( bool evolutionDisable )
	{
		bSlot_DiableEvolution = evolutionDisable ;

		if( slot_DiableEvolution )
		{
			slot_DiableEvolution.SetActive( bSlot_DiableEvolution ) ;			
		}
	}

	public void OnComposeMonster()
	{
		SingletonBase<ItemMng>.Inst.bRebirthEnchant = false ;

		UILobbyTop.OnClickLobbyTopUI( UILobbyTop.LOBBY_STATE.COMPOSE ) ;
		gameObject.SetActive(false) ;
	}
	public void OnEvolutionMonster()
	{
		if( bSlot_DiableEvolution == true )
		{
			SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("MaxEvolveMonster")) ;
			return;
		}

		SingletonBase<ItemMng>.Inst.bRebirthEnchant = false ;

		UILobbyTop.OnClickLobbyTopUI( UILobbyTop.LOBBY_STATE.EVOLUTION ) ;
		gameObject.SetActive(false) ;
	}
	public void ClickClose()
	{
		gameObject.SetActive( false ) ;
	}

}

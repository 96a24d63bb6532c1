/*
 * Shows tutorial arrows and text tags that point at configured targets while the player's progress
 * lies between a start condition and an end condition. When the component is enabled and the start
 * condition holds, OnEnable creates one arrow and one tag for each entry in arrow_group_data,
 * parents them under this object and aims them at that entry's target. It also starts a coroutine
 * for each pair: on the next frame it removes the pair if the target's toggle is already on, or,
 * when m_bOnce is set, hooks the entry's event onto the target's button or toggle. Update disables
 * the component once the end condition holds. Pairs are removed through OnClickClose or
 * DestroyArrowGroupAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TriggerTutorialArrow : MonoBehaviour {
	/// <summary>
	/// Per-arrow settings from the inspector; ev needs at least two parameter slots, because
	/// SetEvent fills slot 0 with the arrow and slot 1 with the tag.
	/// </summary>
	[System.Serializable]
	public struct stArrowGroupData{
		public GameObject		target;
		public TriggerTutorial.ARROW_DIRECTION	direction;
		public UITalk.TEXT_DIRECTION 			text_direction;
		public int							TextIndex;
		public EventDelegate				ev;
	};

	public int StartLevel;
	public TutorialMng.eTUTORIAL startState;

	public int EndLevel;
	public TutorialMng.eTUTORIAL endState;

	public bool m_bOnce;
	private bool bMakeObjectSuccess;
	public List<stArrowGroupData> arrow_group_data = new List<stArrowGroupData>(); 
	
	/// <summary>
	/// One arrow and tag pair; as a struct it is copied by value, but the copies still refer to the
	/// same two scene objects.
	/// </summary>
	public struct stArrowGroup{
		/// <summary>
		/// With false both parts stay null; with true both prefabs are instantiated and left
		/// inactive until SetData shows them.
		/// </summary>
		public stArrowGroup( bool bMakeObject ){
			if( !bMakeObject )
			{
				Arrow		= null;
				ArrowText	= null;
			}else{
				Arrow = Util.Instantiate<UIArrow>("UI/Prefab/Tutorial/contents_arrow.prefab");
				if (Arrow) Arrow.gameObject.SetActive(false);
				
				ArrowText = Util.Instantiate<ArrowTag>("UI/Prefab/Tutorial/ArrowTag.prefab");
				if (ArrowText) ArrowText.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Only parts that exist are activated; the tag is moved to the target's world position
		/// before its text is set, so stData.target must not be null here.
		/// </summary>
		public void SetData( stArrowGroupData stData ){
			if( Arrow ) {
				Arrow.gameObject.SetActive(true);
				Arrow.Init();
				Arrow.SetArrow ((int)stData.direction, 60, stData.target, 1); 
			}
			if( ArrowText ) {
				ArrowText.gameObject.SetActive(true);
				ArrowText.transform.position = stData.target.transform.position;
				ArrowText.SetText (stData.target, stData.TextIndex, stData.text_direction );
			}
		}
		public UIArrow 		Arrow;
		public ArrowTag		ArrowText;
	};

	/// <summary>
	/// The created pairs, in the same order as arrow_group_data.
	/// </summary>
	private List<stArrowGroup>	arrow_group = new List<stArrowGroup>(); 

	void	Awake(){
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( CheckEndFlag() ){
			enabled = false;
		}
	}

	void OnEnable(){
		if( false == CheckStartFlag() ) return;

		// The flag stops later enable cycles from creating duplicate pairs; with an empty
		// arrow_group_data it stays false and nothing is created.
		if( false == bMakeObjectSuccess ){
			for( int i = 0; i < arrow_group_data.Count; ++i ){
				stArrowGroup		tempGroup = new stArrowGroup(true);
				SetGroup( tempGroup );
				tempGroup.SetData( arrow_group_data[i] );

				// The coroutine gets copies of both structs, but the arrow and tag references it
				// holds are the ones stored in arrow_group.
				StartCoroutine( SetEvent( arrow_group_data[i], tempGroup ) );
				arrow_group.Add( tempGroup );
				bMakeObjectSuccess = true;
			}
		}
	}
	void OnDisable(){
		enabled = false;
	}

	IEnumerator SetEvent( stArrowGroupData stData, stArrowGroup stGroup ){
		yield return null;

		if( null != stData.target ){
			UIToggle		toggle = stData.target.GetComponent<UIToggle>();
			// A target toggle that is already on means its step is done, so the pair is removed
			// without hooking any event.
			if( null != toggle && true == toggle.value ){
				DestroyArrowGroup( stGroup );
				yield break;
			}
		}

		if ( m_bOnce )
		{
			if( null != stData.ev )
			{
				// event delegate arrow,arrow_tag
				stData.ev.parameters[0] = new EventDelegate.Parameter(stGroup.Arrow, "UIArrow");
				stData.ev.parameters[1] = new EventDelegate.Parameter(stGroup.ArrowText, "ArrowTag");

				// A UIButton on the target takes precedence; the toggle's onChange is used only
				// when there is no button.
				UIButton button = stData.target.GetComponent<UIButton>();
				if ( button ) {
					button.onClick.Add( stData.ev );
				}
				else {
					UIToggle toggle = stData.target.GetComponent<UIToggle>();
					if ( toggle ) {
						toggle.onChange.Add( stData.ev );
					}
				}
			}
		}
	}

	/// <summary>
	/// Fails once the end condition holds, so a finished trigger never restarts; for example, with
	/// StartLevel 5 and avatar level 4 it returns false. A startState of END skips the tutorial
	/// check.
	/// </summary>
	public bool CheckStartFlag(){
		if( true == CheckEndFlag() ) return false;

		// check
		GameDataStruct._PLAYER_DATA		player = SingletonBase<GameDataMng>.Inst.my_player;
		if( null == player || null == player.user_data || null == player.cur_avatar ) return false;

		if( player.cur_avatar.nLevel < StartLevel ) return false;

		if( TutorialMng.eTUTORIAL.END != startState ){
			// The step counts as done when its nTutorial entry reaches nTutorialEnd.
			if( player.user_data.nTutorial[(int)startState] < SingletonBase<TutorialMng>.Inst.nTutorialEnd )
				return false;
		}
		return true;
	}
	/// <summary>
	/// Missing player data returns false here, so Update keeps checking on later frames.
	/// </summary>
	bool CheckEndFlag(){
		// check
		GameDataStruct._PLAYER_DATA		player = SingletonBase<GameDataMng>.Inst.my_player;
		if( null == player || null == player.user_data || null == player.cur_avatar ) return false;
		
		if( player.cur_avatar.nLevel < EndLevel ) return false;

		if ( TutorialMng.eTUTORIAL.END != endState ) {
			if ( player.user_data.nTutorial[(int)endState] < SingletonBase<TutorialMng>.Inst.nTutorialEnd )
				return false;
		}
		return true;
	}

	/// <summary>
	/// Both parts must exist; a pair built with false would fail on the first access.
	/// </summary>
	void SetGroup( stArrowGroup group ){
		SetChild( this.gameObject, group.Arrow.gameObject );
		SetChild( this.gameObject, group.ArrowText.gameObject );
	}

	void SetChild( GameObject parent, GameObject child )
	{
		if (parent != null && child != null)
		{
			Transform t = child.transform;
			t.parent = parent.transform;
			t.localScale = Vector3.one;
			
			// NGUITools.SetLayer also moves the child's own children onto the parent's layer.
			if (child.layer != parent.layer) NGUITools.SetLayer(child.gameObject, parent.layer);
		}
	}


	/// <summary>
	/// Its two parameters match the arrow and tag placed into ev, so it can serve as that event's
	/// target.
	/// </summary>
	public void OnClickClose( UIArrow arrow, ArrowTag arrow_tag ){
		DestroyArrowGroup( arrow, arrow_tag );
	}

	public void DestroyArrowGroupAll(){
		foreach( stArrowGroup st in arrow_group ) DestroyArrowGroup( st );
	}

	void DestroyArrowGroup( stArrowGroup st ){
		DestroyArrowGroup( st.Arrow, st.ArrowText );
	}

	/// <summary>
	/// Destroy removes only the components; their GameObjects are left behind, inactive.
	/// </summary>
	void DestroyArrowGroup( UIArrow arrow, ArrowTag arrow_tag ){

		if( arrow ) {
			arrow.Init();
			arrow.gameObject.SetActive(false);
			Destroy ( arrow );
		}
		if( arrow_tag ) {
			arrow_tag.gameObject.SetActive(false);
			Destroy ( arrow_tag );
		}
	}
}

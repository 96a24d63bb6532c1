using UnityEngine;

//! 캐릭터 생성 컴포넌트
/*! \warning 데이터 초기화를 위해 보장 실행순위가 되도록 설계해야 한다*/
[DisallowMultipleComponent]
public class CreateCharacter : MonoBehaviour
{
	// 사용자 값
	public bool		player;						// 주인공 여부
	public int		creature_table_index;		// CreatureTable Index 값
	public int		creature_level;				// 캐릭터 레벨 값
	public Npc.INFO	npc_info;					// NPC 인포

	[System.NonSerialized][HideInInspector] public int	party_id;						// Party ID(주인공)
	[System.NonSerialized][HideInInspector] public uint	player_id		= 0;			// Player ID(주인공)
	[System.NonSerialized][HideInInspector] public int	team_id;						// Team ID(주인공,적)
	[System.NonSerialized][HideInInspector] public int	sequence_id		= 0;			// NPC Lua Script 순서 ID(NPC)
	/// <summary>
	/// A negative value means no HP override; EndProcess only applies hp when it is 0 or more.
	/// </summary>
	[System.NonSerialized][HideInInspector] public int	hp				= -1;			// HP	
	[System.NonSerialized][HideInInspector] public int	serial;							// 직렬화 번호

	// 컨텐츠 툴 사용
	[System.NonSerialized][HideInInspector] public SubStageGroup	sub_stage_group;		// 서브 스테이지 그룹[Enemy]
	[System.NonSerialized][HideInInspector] public int			nSubStageGroup;			// 서브 스테이지 그룹 번호[Enemy]

	// 인스펙트뷰에서 에디터 노출
	public int wayPointIndex = 0;
	public Transform[] patrolWayPoints;

	bool			create = false;			// 생성 상태
	/// <summary>
	/// Held weakly so this spawner does not keep the character alive.
	/// </summary>
	System.WeakReference	character_ref;			// 캐릭터 객체[캐시]

	// property
	Character	character {
		// Null when no character was created or it has since been collected.
		get { return (character_ref == null) ? null : character_ref.Target as Character; }
		set { character_ref = new System.WeakReference(value); }
	}

	//============================================================
	//! (Unity)Awake
	/*!
	 @return void
	 */
	//============================================================
	void Awake(){
		// Awake 보다 늦으면 Script초기화가 안되기 때문
		if( CharacterMng.Get )
			CharacterMng.Get.CreateWait( this );
	}

	//============================================================
	//! (Unity)OnDestroy
	/*!
	 @return void
	 */
	//============================================================
	void OnDestroy(){
		// Fires on every destroy path, including EndProcess, so the manager always sees completion
		// for a marker it was told to wait on.
		if( CharacterMng.Get )
			CharacterMng.Get.CreateComplete( this );
	}

	//============================================================
	//! (Unity)Start
	/*!
	 @return void
	 */
	//============================================================
	void Start(){
		// Uses the serialized player flag.
		Create( player );
	}
	
	//============================================================
	//! 생성,배치
	/*!
	 @return void
	 */
	//============================================================
	public void Create( bool player ){
		// 플레이 중에만 사용
		if( Application.isPlaying == false )
			return;

		// 이미 생성되었으면 리턴
		if( create == true )
			return;

		// 캐릭터 생성
		bool harshness	= GameDataMng.Inst.agora_in;										// 강도
		// The shader flag is set in agora or field, while harshness is agora only.
		bool shader		= GameDataMng.Inst.agora_in || GameDataMng.Inst.field_in;			// 셰이더

		// May return null; EndProcess is still scheduled and create still set below, so the marker
		// is destroyed either way.
		character = CharacterMng.Inst.CreateCharacter( creature_table_index, player, party_id, player_id, (int)team_id, creature_level, serial, harshness, shader );
		if( character != null ){
			// The attack box and missile shooter are attached before the role attach, for every
			// role.
			CharacterMng.Inst.AttackBox_Attach( character );
			CharacterMng.Inst.MissileShooter_Attach( character );

			// 주인공
			if( player == true ){
				CharacterMng.Inst.Player_Attach( character, sequence_id );
			// Npc
			} else if( character.info.tb_creature.IsNpc() ) {
				CharacterMng.Inst.Npc_Attach( character, npc_info );
			// 적	
			} else {
				CharacterMng.Inst.Enemy_Attach( character, sequence_id );
			}

			// The marker pose is the default; only a player can have it replaced by a start point.
			Vector3		position	= transform.position;
			Vector3		forward		= transform.forward;
			// 스타트 포인트가 존재하면 적용
			if( player == true ){
				Transform		startPoint	= null;
				// Stage, field and pvp start points need is_do_possible, but siege ignores it and
				// shifts team_id down by 10.
				if( GameDataMng.Inst.stage_in == true && character.info.is_do_possible == true )
					startPoint = StageMng.Inst.GetStart();
				else if( GameDataMng.Inst.field_in == true && character.info.is_do_possible == true )
					startPoint = StageMng.Inst.GetPartyStart( character.info.party_id );
				else if( GameDataMng.Inst.pvp_in == true && character.info.is_do_possible == true )
					startPoint = StageMng.Inst.GetPartyStart( character.info.party_id );
				else if( GameDataMng.Inst.siege_in == true )
					startPoint = StageMng.Inst.GetPartyStart( (character.info.team_id - 10), false, false );

				// 캐릭터에서 멀티 사용자의 캐릭터 OR 혼자 사용하는 튜토리얼에서는 사용하지 않도록
				bool	startEnable	= !PlayerSyncMng.Inst.enabled || character.cached_transform.position == Vector3.zero;
				// The start point is used only when sync is off or the character still sits at the
				// world origin, so an already placed synced character keeps its place.
				if( startPoint && startEnable ){
					position	= startPoint.transform.position;
					forward		= startPoint.transform.forward;
				}
			}

			// 바닥 방향 조정
			RaycastHit	hit;
			// The ray is cast from 10 units above the position so a marker slightly below the
			// floor still hits it; on a miss the raw position is kept.
			if( Physics.Raycast( position + Vector3.up * 10, -Vector3.up, out hit, Mathf.Infinity, LayerMaskNumber.Inst.physics_Col_Floor ) ){
				character.Warp( hit.point, forward );
			} else {
				character.Warp( position, forward );
			}

			// init
			character.Init();
		}

		// 생성후 처리 예약
		Invoke( "EndProcess", 0.01f );

		// 생성 완료
		create = true;
	}

	//============================================================
	//! 생성후 처리
	/*! 
	 @return void
	 */
	//============================================================
	protected void EndProcess(){
		// Uses Unity's null check, so a destroyed or collected character skips setup but the
		// marker is still destroyed.
		if( character ){
			// Spawn에서 HP값을 넣어줄 경우 값을 지정
			if( 0 <= hp )
				character.HP_Apply( null, hp - character.info.ability.hp );

			// 순찰 위치 설정
			if( character.ai_controller ) {
				// Patrol data is copied only when the character has both an AI controller and an
				// AIPatrol.
				AIPatrol aiPatrol = character.ai_controller.AI_Patrol;
				if(aiPatrol) {
			        	aiPatrol.wayPointIndex    = wayPointIndex;
			        	aiPatrol.patrolWayPoints = patrolWayPoints;
				}
			}
			
			// Copy Tranbsform[생성시 Spawn 참조를 잃지 않기 위해]
			character.cached_transform.parent		= this.gameObject.transform.parent;

			// Add Sub Stage Group[컨텐츠 툴]
			if( sub_stage_group && player == false )
				sub_stage_group.AddEnemy( character.enemy );
		}		
		// The marker always removes itself, whether or not a character was made, which also
		// triggers OnDestroy.
		Destroy( this.gameObject );
	}
}

using UnityEngine;

//! 적 캐릭터 생성 컴포넌트
/*! \warning NPT 구현후 재설계 필요*/
[ExecuteInEditMode]
public class CreateEnemy : CreateCharacter
{
	// 사용자 값
	public float		respawn_time;				// 리스폰 시간	
	/// <summary>
	/// The enemy fields are stored here.
	/// </summary>
	public int			loot_index 		= 0; 		// 루팅 테이블 인덱스
	/// <summary>
	/// A spawn chance; 1.0 is the default.
	/// </summary>
	public float		spawn_percent		= 1.0f;		// 스폰 할 확률
	
	//============================================================
	//! (Unity)Start
	/*!
	 @return void
	*/
	//============================================================
	void Start(){
		// Forces player off, so an enemy marker never takes the player branch even if set in the
		// inspector.
		player = false;
		
		// On failure EndProcess runs at once with no character, so the marker is destroyed with
		// nothing spawned.
		if( Util.IsRandomSuccess( spawn_percent ) )
			Create( player );
		else
			EndProcess();
	}
}

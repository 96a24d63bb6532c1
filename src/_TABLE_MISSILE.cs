using UnityEngine;

/// <summary>
/// Missile row with effects, hit limits, collider size and piercing.
/// </summary>
[System.Serializable]
public class _TABLE_MISSILE
{
	public uint					dwID			;	//	미사일 아이디  
	public uint					dwKnockback_index			;	//	넉백 인덱스 
	public uint					dwFX_index		;	//	풀이펙트 인덱스 
	public uint					dwHitFX_index   ;	//	히트이펙트 인덱스 
	public uint					dwExpireFX_index;	//	삭제이펙트 인덱스 
	public VECTOR3				vAngle_offset;			//	각도보정 
	public uint					dwCurve_index			;	//	궤적 인덱스 
	public uint					dwHit_Max		;	//	타격 최대 횟수 
	public float				fHit_Interval			;	//	타격 간격 
	public uint					dwInterval_missile_shooter_index;	//	타격 간격 미사일 슈터 
	public uint					dwEnd_missile_shooter_index;	//	타격 종료 미사일 슈터 
	public uint					dwEnd_scope_index;	// 대미지 영역 번호 
	public uint					dwCollider_Direction;	// 미사일 콜리젼 방향
	public float				fCollider_Radius;
	public float				fCollider_Height;
	public uint					dwPiercing_Count;					// 관통 수
	public float				fPiercing_Percent;					// 관통시 데미지 비율
	public float				fTime_Deferred_End;					// 해당 시간 지연 후 종료
			
	public _TABLE_MISSILE()
	{
		vAngle_offset = new VECTOR3();
		
	}
};

using System.Collections.Generic;
using UnityEngine;

//! Animator, Materials Property 캐시 
public class HashIDMng : SingletonBase<HashIDMng>
{
	/// <summary>
	/// Lazily filled cache of names that are not given a fixed field below.
	/// </summary>
	Dictionary<string, int>			string_to_hash		= new Dictionary<string, int>();	// 문자열과 Hash

	//============================================================
	// (Unity)Awake
	/*!
	 @return void
	 */
	//============================================================
	void Awake()
	{
		// Animator Property
		HP					= Animator.StringToHash( "HP"  );						// number	, 정수형			(HP)
		// Animator.StringToHash ids must match the parameter names in the animator controllers
		// exactly, or the parameter is silently not found.
		Run					= Animator.StringToHash( "Run" );						// bool		, 부울			(달리기 상태)
		Target				= Animator.StringToHash( "Target" );					// number	, 정수형			(타겟 상태)				

		Hurt				= Animator.StringToHash( "Hurt" );						// number	, 정수형			(피격 상태)
		Knockback			= Animator.StringToHash( "Knockback" );					// number	, 정수형			(넉백 상태)
		Stun				= Animator.StringToHash( "Stun" );						// number	, 정수형			(스턴 상태)
		Die					= Animator.StringToHash( "Die" );						// number	, 정수형			(사망 상태)

		// Attack_E_Mix is a separate parameter from Attack_E; both need to exist in the
		// controller.
		Attack_E			= Animator.StringToHash( "Attack_E" );					// number	, 정수형			(Attack_E 상태)
		Attack_E_Mix		= Animator.StringToHash( "Attack_E_Mix" );				// number	, 정수형			(Attack_E Mix 상태)
		Attack_Q			= Animator.StringToHash( "Attack_Q" );					// number	, 정수형			(Attack_Q 상태)

		Is_Attack			= Animator.StringToHash( "Is_Attack" );					// bool		, 부울			(공격 중)
		Is_Attack_Success	= Animator.StringToHash( "Is_Attack_Success" );			// bool		, 부울			(공격 성공)
		// The comment lists this as a number type, yet it is described as a boolean; the animator
		// parameter's actual type decides which setter works.
		Skill				= Animator.StringToHash( "Skill" );						// number	, 부울			(스킬 상태)

		Moving_Left			= Animator.StringToHash( "Moving_Left" );				// bool		, 부울			(좌측 무빙)
		Moving_Right		= Animator.StringToHash( "Moving_Right" );				// bool		, 부울			(우측 무빙)
		Avoid				= Animator.StringToHash( "Avoid" );						// number	, 정수형			(회피 상태)
		Avoid_Front			= Animator.StringToHash( "Avoid_Front" );				// bool		, 부울			(회피 - 앞)
		Avoid_Back			= Animator.StringToHash( "Avoid_Back" );				// bool		, 부울			(회피 - 뒤)
		Avoid_Left			= Animator.StringToHash( "Avoid_Left" );				// bool		, 부울			(회피 - 좌)
		Avoid_Right			= Animator.StringToHash( "Avoid_Right" );				// bool		, 부울			(회피 - 우)

		// The air and knockdown names belong to their own states and do not share ids with Hurt or
		// Knockback.
		AirHurt				= Animator.StringToHash( "AirHurt" );					// number	, 정수형			(공중 피격 - 넉백 상태)
		AirRise				= Animator.StringToHash( "AirRise" );					// number	, 정수형			(공중 피격 - 상승 상태)
		Is_Rise				= Animator.StringToHash( "Is_Rise" );					// bool		, 부울			(상승 상태, 돌풍, 상공하락기공 상태)
		Knockdown			= Animator.StringToHash( "Knockdown" );					// number	, 정수형			(넉다운 상태)
		KnockdownHurt		= Animator.StringToHash( "KnockdownHurt" );				// number	, 정수형			(넉다운 피격 상태)
		Is_Down				= Animator.StringToHash( "Is_Down" );					// bool		, 부울			(넉다운 상태)
		Wake				= Animator.StringToHash( "Wake" );						// number	, 정수형			(기상 상태)

		Boss_CutScene		= Animator.StringToHash( "Boss_CutScene" );				// number	, 정수형			(Boss 등장 - 컷씬)
		Appear				= Animator.StringToHash( "Appear" );					// number	, 정수형			(등장 상태)		
		// The two PVP appear motions are 0 and 1, chosen by index in the name.
		Appear_PVP_0		= Animator.StringToHash( "Appear_PVP_0" );				// number	, 정수형			(PVP 등장 상태 - 0 Motion)			
		Appear_PVP_1		= Animator.StringToHash( "Appear_PVP_1" );				// number	, 정수형			(PVP 등장 상태 - 1 Motion)			

		SuperJump_Rise		= Animator.StringToHash( "SuperJump_Rise" );			// number	, 정수형			(필살 점프 - 상승)
		// The fly and move speed entries are listed as real-valued, unlike most others here, which
		// are integers.
		SuperJump_Fly		= Animator.StringToHash( "SuperJump_Fly" );				// number	, 실수형			(필살 점프 - 비행)
		SuperJump_Fall		= Animator.StringToHash( "SuperJump_Fall" );			// number	, 정수형			(필살 점프 - 낙하)
		SuperJump_Landing	= Animator.StringToHash( "SuperJump_Landing" );			// number	, 정수형			(필살 점프 - 착지)

		Success				= Animator.StringToHash( "Success" );					// number	, 정수형			(승리)		
		Fail				= Animator.StringToHash( "Fail" );						// number	, 정수형			(패배)
		// The four emotion slots map to right, left, up and down, in that order.
		Emotion_0			= Animator.StringToHash( "Emotion_0" );					// number	, 정수형			(감정표시 0[우])
		Emotion_1			= Animator.StringToHash( "Emotion_1" );					// number	, 정수형			(감정표시 1[좌])
		Emotion_2			= Animator.StringToHash( "Emotion_2" );					// number	, 정수형			(감정표시 2[상])
		Emotion_3			= Animator.StringToHash( "Emotion_3" );					// number	, 정수형			(감정표시 3[하])

		Ride				= Animator.StringToHash( "Ride" );						// number	, 정수형			(합체)
		Move_Speed			= Animator.StringToHash( "Move_Speed" );				// number	, 실수형			(움직임 속도)
		Character_Select	= Animator.StringToHash( "Character_Select" );			// number	, 정수형			(캐릭터 선택 상태)

		// Materrial Property
		_Color				= Shader.PropertyToID("_Color");				// 컬러
		// Shader.PropertyToID ids are used for material property access by id; the names must
		// match the shader property names.
		_AttrColor			= Shader.PropertyToID("_AttrColor");			// 속성 컬러
		_SpecColor			= Shader.PropertyToID("_SpecColor");			// 정반사율(하이라이트) 컬러
		_TintColor			= Shader.PropertyToID("_TintColor");			// 틴트 컬러
		// The cutoff values are kept within 0 to 1.0.
		_Cutoff				= Shader.PropertyToID("_Cutoff");				// 불투명도, 0 ~ 1.0
		_Cutoff_Offset		= Shader.PropertyToID("_Cutoff_Offset");		// 불투명도, 0 ~ 1.0
		_Rotation			= Shader.PropertyToID("_Rotation");				// 회전값
		_MatCapWeight		= Shader.PropertyToID("_MatCapWeight");			// 메탈 웨이트 값
		_BlendWeight		= Shader.PropertyToID("_BlendWeight");			// 블랜드 웨이트 값
		_FillWeight			= Shader.PropertyToID("_FillWeight");			// FillWeight 값
		_MainTex			= Shader.PropertyToID("_MainTex");				// 메인 텍스쳐
		_BumpMap			= Shader.PropertyToID("_BumpMap");				// 파인 텍스쳐
		_MaskMap			= Shader.PropertyToID("_MaskMap");				// 마스크 텍스쳐
		_RimColor			= Shader.PropertyToID("_RimColor");				// RimLight 컬러 값
		_RimPower			= Shader.PropertyToID("_RimPower");				// RimLight 파워 값
		_RimWeight			= Shader.PropertyToID("_RimWeight");			// RimLight 웨이트 값
	}

	//============================================================
//	(인라인)기본 유틸
	//============================================================
	public int Hash( string name ){
		// The first call for a name computes and stores it, and later calls only do a lookup.
		if( string_to_hash.ContainsKey( name ) == false )
			string_to_hash[name] = Animator.StringToHash( name );

		return string_to_hash[name];
	}

	/// <summary>
	/// Compares by hash rather than by string; each name is added to the cache as a side effect.
	/// </summary>
	public bool Equals( string name_1, string name_2 ){
		int		hash_1	= Hash( name_1 );
		int		hash_2	= Hash( name_2 );
		return hash_1 == hash_2;
	}

//============================================================
// (Animator)Property
//============================================================

	public int	HP;											// number, 정수형			(HP)
	public int	Run;										// bool, 부울				(달리기 상태)
	public int	Target;										// number, 정수형			(타겟 상태)	

	public int	Hurt;										// number, 정수형			(피격 상태)
	public int	Knockback;									// number, 정수형			(넉백 상태)
	public int	Stun;										// number, 정수형			(스턴 상태)
	public int	Die;										// number, 정수형			(사망 상태)

	public int	Attack_E;									// number, 정수형,          (Attack_E 상태)
	public int	Attack_E_Mix;								// number, 정수형,          (Attack_E Mix 상태)
	public int	Attack_Q;									// number, 정수형,          (Attack_Q 상태)

	public int	Is_Attack;									// bool, 부울				(공격 중)
	public int	Is_Attack_Success;							// bool, 부울				(공격 성공)
	public int	Skill;										// number, 부울				(스킬 상태)

	public int 	Moving_Left;								// bool, 부울				(좌측 무빙)
	public int 	Moving_Right;								// bool, 부울				(우측 무빙)
	public int	Avoid;										// number	, 정수형		(회피 상태)
	public int	Avoid_Front;								// bool 	, 부울		(회피 - 앞)
	public int	Avoid_Back;									// bool 	, 부울		(회피 - 뒤)
	public int	Avoid_Left;									// bool 	, 부울		(회피 - 좌)
	public int	Avoid_Right;								// bool 	, 부울		(회피 - 우)

	public int	AirHurt;									// number, 정수형			(공중 피격 - 넉백 상태)
	public int	AirRise;									// number, 정수형			(공중 피격 - 상승 상태)
	public int	Is_Rise;									// bool	, 부울			(상승 상태, 돌풍, 상공하락기공 상태)
	public int	Knockdown;									// number, 정수형			(넉다운 상태)
	public int	KnockdownHurt;								// number, 정수형			(넉다운 피격 상태)
	public int	Is_Down;									// bool, 부울				(넉다운 상태)
	public int	Wake;										// number, 정수형			(기상 상태)

	public int	Boss_CutScene;								// number, 정수형			(Boss 등장 - 컷씬)
	public int	Appear;										// number	, 정수형		(등장 상태)		
	public int	Appear_PVP_0;								// number, 정수형			(PVP 등장 상태 - 0 Motion)			
	public int 	Appear_PVP_1;								// number, 정수형			(PVP 등장 상태 - 1 Motion)			

	public int	SuperJump_Rise;								// number, 정수형			(필살 점프 - 상승)
	public int	SuperJump_Fly;								// number, 실수형			(필살 점프 - 비행)
	public int	SuperJump_Fall;								// number, 정수형			(필살 점프 - 낙하)
	public int	SuperJump_Landing;							// number, 정수형			(필살 점프 - 착지)

	public int	Success;										// number	, 정수형		(승리)		
	public int	Fail;										// number	, 정수형		(패배)
	public int	Emotion_0;									// number , 정수형			(감정표시 0[우])
	public int	Emotion_1;									// number , 정수형			(감정표시 1[좌])
	public int	Emotion_2;									// number , 정수형			(감정표시 2[상])
	public int	Emotion_3;									// number , 정수형			(감정표시 3[하])

	public int	Ride;										// number, 정수형			(합체)
	public int	Move_Speed;									// number, 실수형			(움직임 속도)
	public int	Character_Select;							// number, 정수형			(캐릭터 선택 상태)

//============================================================
// (Material)Property
//============================================================

	public int	_Color;										// 컬러
	public int	_AttrColor;									// 속성 컬러
	public int	_SpecColor;									// 정반사율(하이라이트) 컬러
	public int	_TintColor;									// 틴트 컬러
	public int	_Cutoff;									// 불투명도, 0 ~ 1.0
	public int	_Cutoff_Offset;								// 불투명도, 0 ~ 1.0
	public int	_Rotation;									// 회전값
	public int	_MatCapWeight;								// 메탈 웨이트 값
	public int	_BlendWeight;								// 블랜드 웨이트 값
	public int	_FillWeight;								// FillWeight 값
	public int	_MainTex;									// 메인 텍스쳐
	public int	_BumpMap;									// 파인 텍스쳐
	public int	_MaskMap;									// 마스크 텍스쳐
	public int	_RimColor;									// RimLight 컬러 값
	public int	_RimPower;									// RimLight 파워 값
	public int	_RimWeight;									// RimLight 웨이트 값	
}

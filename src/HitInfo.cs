/*
 * Tracks, per hit character, the elapsed time, hit count, trigger in/out flag and up to five
 * auras, all in pooled objects. GetObject looks up the entry for a GameObject or takes a new one
 * from the ObjectPoolsMng pool, and marks it as inside the trigger. PutObjects returns every entry
 * to the pool and empties the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
// 캐릭터 히트 정보
// 동일한 공격판정에 2번 공격당하는 것을 막아준다
// </summary>
public class HitInfo
{
	public System.WeakReference	character_ref;				// 캐릭터
	public float			time;					// 경과되는 시간
	public int			count;					// 공격 횟수
	public bool			isin;					// tirgger in/out 체크
	public Aura[]			auras				= new Aura[5];	// 오라

	// property
	public Character character{
		// Set must run before reading: after the parameterless constructor character_ref is null,
		// so this getter throws.
		get{ return character_ref.Target as Character; }
		set{ character_ref = new System.WeakReference( value ); }
	}

	//============================================================
	// 생성자
	//============================================================
	public HitInfo(){
	}
	
	public HitInfo( Character _character, int _count, float _time ){
		Set( _character, _count, _time );
	}

	//============================================================
	// Method
	//============================================================
	public void Set( Character _character, int _count, float _time ){
		character	= _character;
		count		= _count;
		time		= _time;
	}

	public void OnDestroy(){
		for( int i = 0; i < 5; ++ i )
			auras[i]	= null;

		// Assigning null wraps null in a new WeakReference, so the getter then returns null
		// instead of throwing.
		character		= null;
		count			= 0;
		time			= 0f;
		isin			= false;
	}

	//============================================================
	// static Method
	//============================================================
	public static HitInfo GetObject( Dictionary<GameObject, HitInfo> dictionary_hit_info, GameObject gameObject, Character character ){
		HitInfo		info	= null;
		if( dictionary_hit_info.ContainsKey( gameObject ) == false ){
			info	= ObjectPoolsMng.Inst.hit_info.GetObject();
			info.Set( character, 0, 0f );
			dictionary_hit_info.Add( gameObject, info );
		} else {
			info	= dictionary_hit_info[ gameObject ];
		}

		// Set on both new and existing entries.
		info.isin	= true;
		return info;
	}

	public static void PutObjects( Dictionary<GameObject, HitInfo> dictionary_hit_info ){
		// With no pool manager the entries stay in the dictionary.
		if( ObjectPoolsMng.Get == null )
			return;

		if( dictionary_hit_info.Count == 0 )
			return;

		foreach( var pair in dictionary_hit_info )
			ObjectPoolsMng.Get.hit_info.PutObject( pair.Value );

		// Cleared after the loop, since removing during foreach would throw.
		dictionary_hit_info.Clear();
	}
}

/*
 * Holds an index, a value and a duration as one mutable record, with helpers to reset, accumulate
 * and copy single entries or whole arrays; array helpers assume non-null elements, as CreateArray
 * provides.
 */
using UnityEngine;

/// <summary>
/// 오라정보
/// </summary>
public class AuraInfo
{
	public uint		dwIndex;	// 클래스 멤버변수 인덱스
	public float	fValue;		// 값	
	public float	fTime;		// 지속시간

	public AuraInfo()
	{
	}

	public AuraInfo(uint _dwIndex, float _fValue, float _fTime)
	{
		dwIndex = _dwIndex;
		fValue	= _fValue;
		fTime	= _fTime;
	}

	/// <summary>
	/// A single shared mutable instance, so calling Init or Copy on it changes it for every user.
	/// </summary>
	public static AuraInfo zero = new AuraInfo();
	
	public void Init()
	{
		dwIndex	= 0;
		fValue	= 0;
		fTime	= 0;
	}

	public static void Init(AuraInfo[] src)
	{
		for(int i=0; i<src.Length; ++i)
			src[i].Init();
	}
	
	/// <summary>
	/// The index is taken from other and not summed; only value and time accumulate.
	/// </summary>
	public void Add(AuraInfo other)
	{
		dwIndex =  other.dwIndex ;
		fValue  += other.fValue  ;
		fTime   += other.fTime   ;
	}

	public void Copy(AuraInfo other)
	{
		dwIndex	= other.dwIndex;
		fValue	= other.fValue;
		fTime	= other.fTime;
	}

	/// <summary>
	/// A null or empty src resets dst in place. A length mismatch resets the old array and then
	/// replaces dst with a new one, so other holders of the old array see zeros.
	/// </summary>
	public static void Copy(AuraInfo[] src, ref AuraInfo[] dst)
	{
		if(src == null || src.Length == 0)
		{
			if(dst != null)
			{
				for(int i=0; i<dst.Length; ++i)
					dst[i].Init();
			}
			return;
		}
		if(dst == null)
		{
			dst = CreateArray(src.Length);
		}
		else if(dst.Length != src.Length)
		{
			Init(dst);
			dst = CreateArray(src.Length);
		}
		for(int i=0; i<src.Length; ++i)
			dst[i].Copy(src[i]);
	}

	public static AuraInfo[] CreateArray(int count)
	{
		AuraInfo[] result = new AuraInfo[count];
		for(int i=0; i<count; ++i)
			result[i] = new AuraInfo();
		return result;
	}


	/// <summary>
	/// Works like Add but returns a new object, leaving both operands unchanged; the index comes
	/// from the right operand.
	/// </summary>
	public static AuraInfo operator+(AuraInfo info_1, AuraInfo info_2)
	{
		return new AuraInfo(info_2.dwIndex, info_1.fValue+info_2.fValue, info_1.fTime+info_2.fTime);
	}
};

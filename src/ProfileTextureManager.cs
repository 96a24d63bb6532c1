using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cache of profile textures keyed by player ID; textures are stored as given and a replaced one is
/// not destroyed here.
/// </summary>
public class ProfileTextureManager : SingletonBase<ProfileTextureManager> {

	Dictionary<uint, Texture2D> m_DicProfileTexture = new Dictionary<uint, Texture2D>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/**
	 * 프로필텍스쳐 추가 함수
	 */
	public void AddTexture(uint playerID,Texture2D texture)
	{
		/* 이미 존재하니?*/
		if(m_DicProfileTexture.ContainsKey(playerID))
			m_DicProfileTexture[playerID] = texture;
		else 
			m_DicProfileTexture.Add(playerID,texture);

	}	

	/**
	 * 프로필텍스쳐 존재 찾기 
	 */
	public Texture2D GetTexture(uint playerID)
	{
		
		// Absent IDs return null.
		if(m_DicProfileTexture.ContainsKey(playerID))
		{
			return m_DicProfileTexture[playerID];
		}
		return null;
	}

	/**
	 * 프로필텍스쳐 삭제
	 */
	public void DelTexture(uint playerID)
	{
		m_DicProfileTexture.Remove(playerID);

	}	
}

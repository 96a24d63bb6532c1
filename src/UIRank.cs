using UnityEngine;

/// <summary>
/// Ranking badge: the top ranks show their own sprite, the others a number.
/// </summary>
public class UIRank : MonoBehaviour
{
	public UILabel txt_rank;
	public UISprite img_rank;
	public string[] top_rank_sprites;

	public void Set(uint ranking)
	{
		bool top = ranking > 0 && top_rank_sprites != null && ranking <= top_rank_sprites.Length;
		if (img_rank)
		{
			img_rank.gameObject.SetActive(top);
			if (top)
				img_rank.spriteName = top_rank_sprites[ranking - 1];
		}
		if (txt_rank)
		{
			txt_rank.gameObject.SetActive(!top);
			txt_rank.text = ranking > 0 ? StringMng.GetRankString((int)ranking) : "-";
		}
	}
}

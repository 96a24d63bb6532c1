/*
 * Keeps a queue-based pool of name tags and picks the name colors for the tags. Awake registers
 * this object as the singleton instance, remembers its layer and preloads ten tags. Create reuses
 * a queued tag or instantiates the prefab, then parents it under this object. Collection
 * deactivates a tag and puts it back in the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIUserNameMng : SingletonBase<UIUserNameMng>
{
	private Queue<UIUserName> UIUserNames = new Queue<UIUserName>();
	private int layer;

	public static Color color_npc = new Color(1.0f, 1.0f, 0.5f, 1.0f);
	public static Color color_enemy = new Color(1.0f, 0.274509f, 0.274509f, 1.0f);
	public static Color color_my_player = new Color(0.5f, 1.0f, 0.5f, 1.0f);
	public static Color color_other_player = new Color(1.0f, 0.7f, 0.5f, 1.0f);

	void Awake()
	{
		SingletonBase<UIUserNameMng>.instance = this;
		// The layer saved here is written back in Start, which undoes any change made to this
		// object's layer in between.
		layer = gameObject.layer;
		PreLoading();
	}

	void Start()
	{
		gameObject.layer = layer;
	}

	/// <summary>
	/// is_player takes precedence over is_npc, and anything that is neither gets the enemy color.
	/// The white default is always overwritten, because every branch assigns a color.
	/// </summary>
	public Color GetColor(bool is_player, bool is_npc, bool is_cur_player)
	{
		Color name_color = Color.white;

		if(is_player)
		{
			if(is_cur_player)
			{
				name_color = color_my_player;
			}
			else
			{
				name_color = color_other_player;
			}
		}
		else if(is_npc)
		{
			name_color = color_npc;
		}
		else
		{
			name_color = color_enemy;
		}

		return name_color;
	}

	public UIUserName Create()
	{
		UIUserName ui_user_name = null;

		if(UIUserNames.Count > 0)
		{
			ui_user_name = UIUserNames.Dequeue();
		}

		// This covers both an empty queue and a null entry that Collection accepted.
		if(ui_user_name == null)
		{
			ui_user_name = Util.InstantiateComponent<UIUserName>("UI/Prefab/UIUserName.prefab");
		}

		NGUITools.SetChild(this.gameObject, ui_user_name.gameObject);
		return ui_user_name;
	}

	public void Collection(UIUserName ui_user_name)
	{
		if(ui_user_name != null)
		{
			ui_user_name.gameObject.SetActive(false);
		}

		// A null is queued as well; Create will then instantiate a fresh tag in its place.
		UIUserNames.Enqueue(ui_user_name);
	}

	public void PreLoading()
	{
		int reserve_count = 10;
		UIUserName[] ui_user_names = new UIUserName[reserve_count];
		// All ten tags are created before any is returned. Returning each one at once would make
		// the next Create reuse that same tag, leaving only one instance in the pool.
		for(int i = 0; i < reserve_count; ++i)
		{
			ui_user_names[i] = Create();
		}
		for(int i = 0; i < reserve_count; ++i)
		{
			Collection(ui_user_names[i]);
		}
	}

}

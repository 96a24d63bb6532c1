/*
 * StartDamage takes a label from the pool or creates one, records the world point above the target
 * and adds an entry. LateUpdate ages every entry, moves it, and returns finished or destroyed
 * labels to the pool. Place maps the rising world point through the main camera to the screen and
 * back through the UI camera, so the label follows the point as the view moves.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts over the world (gold picked up, damage): each rises from its target for its time and goes back to
/// the pool.
/// </summary>
public class UIDamageNumberMng : SingletonBase<UIDamageNumberMng>
{
	const string TEXT_PATH = "UI/Prefab/Game/UIDamageText.prefab";
	const float RISE = 1.5f;

	public static Vector3 offset_damage = new Vector3(0f, 2f, 0f);
	public static Vector3 offset_gold = new Vector3(0f, 1f, 0f);

	public Color color_hit_player = Color.red;
	public Color color_hit_enemy = Color.white;
	public Color color_heal = Color.green;
	public Color color_gold = Color.yellow;
	public Color color_aura = Color.cyan;

	class Entry
	{
		public UILabel label;
		public Vector3 world;
		public float time;
		public float life;
	}

	List<Entry> actives = new List<Entry>();
	Stack<UILabel> pool = new Stack<UILabel>();

	public void StartDamage(string text, Transform target, Vector3 offset, float time, Color color)
	{
		if (target == null)
			return;
		UILabel label = pool.Count > 0 ? pool.Pop() : CreateLabel();
		label.text = text;
		label.color = color;
		label.gameObject.SetActive(true);
		Entry entry = new Entry();
		entry.label = label;
		entry.world = target.position + offset;
		// The floor of 0.01 s keeps the rise fraction time/life from dividing by zero when the
		// time is zero or negative.
		entry.life = Mathf.Max(0.01f, time);
		actives.Add(entry);
		Place(entry);
	}

	UILabel CreateLabel()
	{
		UILabel label = UIMng.InstantiateUI<UILabel>(TEXT_PATH);
		SingletonBase<UIMng>.Inst.ParentSet(label.gameObject, false);
		return label;
	}

	void Place(Entry entry)
	{
		Camera world_camera = Camera.main;
		Camera ui_camera = SingletonBase<UIMng>.Inst.mainCamera;
		if (world_camera == null || ui_camera == null)
			return;
		// The rise grows linearly up to RISE: half-way through a 1 s life the text sits 0.75 units
		// above its start.
		Vector3 world = entry.world + Vector3.up * (RISE * entry.time / entry.life);
		Vector3 screen = world_camera.WorldToScreenPoint(world);
		Vector3 ui = ui_camera.ScreenToWorldPoint(screen);
		ui.z = 0f;
		entry.label.transform.position = ui;
	}

	void LateUpdate()
	{
		for (int i = actives.Count - 1; i >= 0; --i)
		{
			Entry entry = actives[i];
			entry.time += Time.deltaTime;
			if (entry.label == null || entry.time >= entry.life)
			{
				actives.RemoveAt(i);
				if (entry.label != null)
				{
					entry.label.gameObject.SetActive(false);
					pool.Push(entry.label);
				}
				continue;
			}
			Place(entry);
		}
	}
}

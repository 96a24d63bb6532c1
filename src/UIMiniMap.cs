/*
 * Shows a stage mini map: a texture whose world corners come from a table row chosen by the
 * current stage, with icons for tracked transforms. Awake looks up the row, and Start derives axis
 * directions and sizes from its corners. WorldToPercent maps a world position onto those axes, and
 * two methods turn that fraction into texture-local coordinates: one places icons, the other
 * slides the map so the main target stays centred. Add and Remove attach UIMiniMapInfo icons drawn
 * from a pool that Collection refills, and SetMaximize swaps between a small and a large panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMiniMap : SingletonBase<UIMiniMap>
{
	/// <summary>
	/// Icon whose target the map follows in Update; Add sets it when is_main is true.
	/// </summary>
	UIMiniMapInfo info_main = null;

	public UIPanel panel;
	public UIPanel panel_minimize;
	public UIPanel panel_maximize;
	public GameObject panel_rotate;
	public GameObject panel_rotate_minimize;
	public GameObject panel_rotate_maximize;
	public GameObject panel_child;
	public UITexture texture_mini_map;


	/// <summary>
	/// Pool of hidden icons ready for reuse; dic_active maps each tracked transform to its icon.
	/// </summary>
	List<UIMiniMapInfo> list_collection = new List<UIMiniMapInfo>();
	Dictionary<Transform, UIMiniMapInfo> dic_active = new Dictionary<Transform, UIMiniMapInfo>();

	public float scale = 0.5f;
	public float max_distance = 30f;
	public bool rotate_minimize = true;
	public bool rotate_maximize = false;

	private bool is_rotate_possible { get { return is_maximize ? rotate_maximize : rotate_minimize; } }

	private _TABLE_MINI_MAP tb_mini_map = null;
	bool is_maximize = false;
	/// <summary>
	/// False when the stage has no table row; Add and Remove then do nothing.
	/// </summary>
	bool is_valid {get ; set;}

	Vector3 corner_lb { get; set; }
	Vector3 corner_lt { get; set; }
	Vector3 corner_rb { get; set; }
	Vector3 corner_rt { get; set; }
	Vector3 world_up = Vector3.zero;
	Vector3 world_right = Vector3.zero;
	float world_width = 0;
	float world_height = 0;

	float panel_width { get { return panel != null ? panel.width : 0; } }
	float panel_width_half { get { return panel_width * 0.5f; } }
	float panel_height { get { return panel != null ? panel.height : 0; } }
	float panel_height_half { get { return panel_height * 0.5f; } }

	float texture_width { get { return texture_mini_map != null ? texture_mini_map.width : 0; } }
	float texture_width_half { get { return texture_width * 0.5f; } }
	float texture_height { get { return texture_mini_map != null ? texture_mini_map.height : 0; } }
	float texture_height_half { get { return texture_height * 0.5f; } }

	/// <summary>
	/// Half the overhang of the texture past the panel, which is how far the map may slide each way
	/// before an edge shows. It is zero when the texture is sized to the panel.
	/// </summary>
	float map_offset_width { get { return (texture_width - panel_width) * 0.5f; } }
	float map_offset_height { get { return (texture_height - panel_height) * 0.5f; } }

	// Use this for initialization
	void Awake()
	{
		instance = this;
		tb_mini_map = TableManager.Inst.m_TABLE_MINI_MAP.Find((int)SingletonBase<GameDataMng>.Inst.stage_table_index);
		is_valid = (tb_mini_map != null);
	}

	IEnumerator Start()
	{
		if(tb_mini_map != null)
		{
			corner_lb = tb_mini_map.vPosition_LB;
			corner_lt = tb_mini_map.vPosition_LT;
			corner_rb = tb_mini_map.vPosition_RB;
			corner_rt = tb_mini_map.vPosition_RT;

			// The lengths of these corner edges, taken before normalising, become the world height
			// and width that WorldToPercent divides by.
			world_up = corner_lt - corner_lb;
			world_right = corner_rt - corner_lt;

			world_height = world_up.magnitude;
			world_width = world_right.magnitude;

			world_up = world_up.normalized;
			world_right = world_right.normalized;

			if(texture_mini_map)
				texture_mini_map.mainTexture = SingletonBase<ResourceManager>.Inst.Load<Texture>(tb_mini_map.szPathTexture + ".png", false);
		}

		// Applies the small-map layout. SetMaximize returns early if any panel reference is
		// unassigned.
		SetMaximize(false);

		yield return null;

		// Without a table row, the map is hidden one frame after starting.
		if(tb_mini_map == null)
			gameObject.SetActive(false);
	}

	void Update()
	{
		if (info_main == null || info_main.target == null || panel_child == null)
			return;

		// Turns the map by the camera's yaw so it rotates with the view, but only in a mode that
		// allows rotation.
		if(panel_rotate && is_rotate_possible && SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.main)
			panel_rotate.transform.localRotation = Quaternion.Euler(0, 0, SingletonBase<CameraMng>.Get.main.transform.rotation.eulerAngles.y);
		else
			panel_rotate.transform.localRotation = Quaternion.identity;

		Vector3 un_imp = info_main.target.transform.position;
		panel_child.transform.localPosition = WorldToMiniMapLocalPosition(un_imp);
	}

	Vector2 WorldToPercent(Vector3 world_position)
	{
		// Height is dropped so only the ground plane counts. Example: corners lb (0,0,0), lt
		// (0,0,100) and rt (200,0,100) give width 200 and height 100, so position (50,0,25) yields
		// (0.25, 0.25).
		Vector3 direction = world_position - corner_lb;
		direction.y = 0;

		Vector2 result = Vector2.zero;
		result.x = Vector3.Dot(direction, world_right) / world_width;
		result.y = Vector3.Dot(direction, world_up) / world_height;

		return result;
	}

	Vector3 WorldToMiniMapLocalPosition(Vector3 world_position)
	{
		Vector2 percent = WorldToPercent(world_position);

		Vector3 result = Vector3.zero;

		// Mathf.Lerp clamps the fraction to 0..1, and the reversed ends move the map opposite to
		// the target. With a 400x200 texture, fraction (0.25, 0.25) gives (100, 50).
		result.x = Mathf.Lerp(texture_width_half, -texture_width_half, percent.x);
		result.y = Mathf.Lerp(texture_height_half, -texture_height_half, percent.y);

		// Clamping keeps the texture covering the panel. With a 200x100 panel the limits are ±100
		// and ±50, so (100, 50) is kept.
		result.x = Mathf.Clamp(result.x, -map_offset_width, map_offset_width);
		result.y = Mathf.Clamp(result.y, -map_offset_height, map_offset_height);

		return result;
	}

	public Vector3 WorldToObjectLocalPosition(Vector3 world_position)
	{
		Vector2 percent = WorldToPercent(world_position);

		Vector3 result = Vector3.zero;
		// Gives the icon's position inside the texture. Fraction (0.25, 0.25) on a 400x200 texture
		// gives (-100, -50), which cancels the map's shift so the main icon sits at the panel
		// centre.
		result.x = Mathf.Lerp(-texture_width_half, texture_width_half, percent.x);
		result.y = Mathf.Lerp(-texture_height_half, texture_height_half, percent.y);

		return result;
	}

	UIMiniMapInfo GetInfo(Transform target)
	{
		if(target == null)
			return null;
		// A tracked target keeps its icon. Otherwise the oldest pooled icon is reused before a new
		// one is instantiated.
		if(dic_active.ContainsKey(target) && dic_active[target] != null)
			return dic_active[target];

		UIMiniMapInfo result = null;
		if(list_collection.Count > 0)
		{
			result = list_collection[0];
			list_collection.RemoveAt(0);
			return result;
		}

		return Util.InstantiateComponent<UIMiniMapInfo>("UI/Prefab/Game/UIMiniMapInfo.prefab");
	}

	public void Add(Transform target, Color color, bool is_main)
	{
		if(!is_valid)
			return;

		UIMiniMapInfo info = GetInfo(target);
		
		if(info == null)
			return;

		NGUITools.SetChild(panel_child.gameObject, info.gameObject);
		info.Set(target, color);
		if(is_main)
			info_main = info;

		dic_active[target] = info;
	}

	public void Remove(Transform target)
	{
		if(!is_valid)
			return;

		if(!dic_active.ContainsKey(target))
			return;
		Collection(dic_active[target]);
	}

	public void Collection(UIMiniMapInfo ui_mini_map_info)
	{
		if(ui_mini_map_info == null)
			return;

		// The entry is removed before target is cleared, because the target is the dictionary key.
		// The icon is then hidden and pooled for GetInfo.
		if(ui_mini_map_info.target != null && dic_active.ContainsKey(ui_mini_map_info.target))
		{
			dic_active[ui_mini_map_info.target] = null;
			dic_active.Remove(ui_mini_map_info.target);
		}
		ui_mini_map_info.target = null;
		ui_mini_map_info.gameObject.SetActive(false);
		list_collection.Add(ui_mini_map_info);
	}

	public void OnClickChangeSize()
	{
		SetMaximize(!is_maximize);
	}

	void SetMaximize(bool maximize)
	{
		if(panel_child == null || panel_minimize == null || panel_maximize == null || panel_rotate_maximize == null || panel_rotate_minimize == null || texture_mini_map == null)
			return;

		if(maximize)
		{
			panel = panel_maximize;
			panel_rotate = panel_rotate_maximize;
			// Sizing the texture to the panel makes the map offsets zero, so the large map shows
			// the whole texture without sliding. MakePixelPerfect restores the texture's own size
			// for the small map.
			texture_mini_map.width = (int)panel.width;
			texture_mini_map.height = (int)panel.height;
		}
		else
		{
			panel = panel_minimize;
			panel_rotate = panel_rotate_minimize;
			texture_mini_map.MakePixelPerfect();
		}

		// Reparents the moving child under the active rotating object and resets it, dropping any
		// offset and rotation left from the previous mode.
		panel_child.transform.parent = panel_rotate.transform;
		panel_child.transform.localPosition = Vector3.zero;
		panel_child.transform.localRotation = Quaternion.identity;

		panel_minimize.gameObject.SetActive(!maximize);
		panel_maximize.gameObject.SetActive(maximize);

		is_maximize = maximize;
	}
}

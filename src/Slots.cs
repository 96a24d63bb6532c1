/*
 * Maps numbered attachment points on a character rig to Transforms, and keeps a name-to-Transform
 * table of the bones under the rig. Init stores the root as the Pivot slot. InitBone then walks
 * the hierarchy below the Bip01_YG2 node to fill the bone table. InitSlot copies chosen bones into
 * their numbered slots and adds a Pivot_UP helper child. The int, uint and Type indexers share one
 * dictionary, and Get falls back to the Pivot slot when a slot is absent or holds null. Static
 * helpers choose per-class holster and trail slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slots
{
	//-- Static
	///////////////////////////////////////////////////
	// 슬롯 타입
	public enum Type {
		/// <summary>
		/// The values double as dictionary keys, so the gaps between them (18 to 29, 52 to 59) hold
		/// nothing, and this class never stores a slot under Max.
		/// </summary>
		Pivot			= 0,	// root

		Head			= 1,	// 머리
		Spine			= 2,	// 상체 1
		Spine1			= 3,	// 상체 2
		Spine2			= 4,	// 상체 3
		WT_BL_Spine2	= 5,	// 무기 블레이드
		WT_SW_Spine2	= 6,	// 무기 소드
		WT_ST_Spine1	= 7,	// 무기 스태프
		WT_BE_Spine1	= 8,	// 무기 듀얼블레이드
		WT_FA_Spine2	= 9,	// 무기 페이탈원드
		WT_SR_Spine2	= 10,	// 무기 사이드
		WT_BO_Spine2	= 11,	// 무기 보우
		WT_GB_Spine2	= 12,	// 무기 건블레이드
		WT_DA_Spine2_R	= 13,	// 무기 더블액스
		WT_DA_Spine2_L	= 14,	// 무기 더블액스
		WT_CH_Spine2_R	= 15,	// 무기 체인
		WT_CH_Spine2_L	= 16,	// 무기 체인
		Pelvis			= 17,	// 골반
		Pos				= 30,	// 위치
		Right_Hand		= 40,	// 오른손
		Left_Hand		= 41,	// 왼손
		Right_Foot		= 42,	// 오른발
		Left_Foot		= 43,	// 왼발
		WTR				= 44,	// 무기 장착 (오른손)
		WTL				= 45,	// 무기 장착 (왼손)
		Locus_02		= 46,	// 궤적
		Locus_L02		= 47,	// 궤적
		Locus_R02		= 48,	// 궤적
		Locus_01		= 49,	// 궤적
		Locus_L01		= 50,	// 궤적
		Locus_R01		= 51,	// 궤적
		YG2_Ride_Point  = 60,  //탈것탑승포인트
		Pivot_UP		= 99,	// 위로 올라간 root
		Floor			= 100,	// 바닥

		Max				= 101,	// 최대
	};

	//---------
	private Dictionary<int, Transform>	slots = new Dictionary<int, Transform>();		// 슬롯
	/// <summary>
	/// Keyed by Transform.name; slots above is keyed by the int value of Type, so the uint and Type
	/// indexers reach the same entries as the int one.
	/// </summary>
	private Dictionary<string, Transform>	bones = new Dictionary<string, Transform>();	// 본

	//-- Operator
	///////////////////////////////////////////////////
	public Transform this[int index] {
		// An absent key and a key stored with null both read as null, and InitSlot stores null for
		// every bone name it cannot find.
		get {
			return (slots.ContainsKey(index)) ? slots[index] : null;
		}
		set {
			slots[index] = value;
		}
	}

	public Transform this[uint index] {
		get {
			return (slots.ContainsKey((int)index)) ? slots[(int)index] : null;
		}
		set {
			slots[(int)index] = value;
		}
	}

	public Transform this[Type type] {
		get {
			return (slots.ContainsKey((int)type)) ? slots[(int)type] : null;
		}
		set {
			slots[(int)type] = value;
		}
	}

	/// <summary>
	/// Read-only, backed only by the bone table: after InitBone the name Pivot gives the root, and
	/// unknown names give null.
	/// </summary>
	public Transform this[string name] {
		get {
			return (Is_bone(name)) ? bones[name] : null;
		}
	}

	//-- Public
	///////////////////////////////////////////////////
	public Transform Get(int index) {
		// Falls back to the Pivot slot, so a rig lacking, say, Bip01 Head still yields the root;
		// null comes back only when Pivot is unset too.
		Transform slot = this[index];
		if(slot == null) {
			slot = this[Type.Pivot];
		}

		return slot;
	}

	public Transform Get(uint index) {
		return Get((int)index);
	}
	
	public Transform Get(Type type) {
		return Get((int)type);
	}

	/// <summary>
	/// Returns the live dictionary, so a caller's edits change what the string indexer and InitSlot
	/// see.
	/// </summary>
	public Dictionary<string, Transform> GetBones() {
		return bones;
	}

	public Vector3 GetPosition(int index, Vector3 default_position) {
		// Get has already substituted Pivot, so default_position is used only when neither the
		// slot nor Pivot is set.
		Transform slot = Get (index);
		return (slot != null) ? slot.position : default_position;
	}

	public Vector3 GetPosition(uint index, Vector3 default_position) {
		return GetPosition ((int)index, default_position);
	}

	public Vector3 GetPosition(Type type, Vector3 default_position) {
		return GetPosition ((int)type, default_position);
	}

	public bool Is_bone(string name) {
		return bones.ContainsKey(name);
	}

	public int Count {
		get { return (slots == null) ? 0 : slots.Count; }
	}

	//-- 슬롯 초기화
	public void Init(Transform root) {
		// A null root leaves everything untouched; otherwise the root must be stored as Pivot
		// before InitBone, which reads that slot by key.
		if(root == null) {
			return;
		}

		// 루트 슬롯 등록
		slots[(int)Type.Pivot] = root;

		// 본 검색
		InitBone();

		InitSlot();
	}
	/// <summary>
	/// Needs the Pivot slot set, or the key reads throw. Registers the root under the name Pivot,
	/// then searches below the Bip01_YG2 node. It is taken from the bone table if present, else
	/// from the root's direct child of that name. If neither exists, BoneSearch gets null and the
	/// table keeps only Pivot.
	/// </summary>
	public void InitBone() {
		// Clearing first lets InitBone run again, because Dictionary.Add throws on a key already
		// present, such as Pivot.
		bones.Clear ();
		bones.Add (Slots.Type.Pivot.ToString (), slots [(int)Type.Pivot]);
		Transform bip001 = this ["Bip01_YG2"];
		if (bip001 == null) {
			bip001 = slots [(int)Type.Pivot].FindChild ("Bip01_YG2");
		}
		
		// 본을 찾는다
		BoneSearch(bip001, false);
		
		// Slots are refilled from the fresh table so they do not keep Transforms found by an
		// earlier search.
		InitSlot();
	}

	// 본을 찾는다 (Joint)
	public void BoneSearch(Transform root, bool is_root) {
		// Depth-first, a parent before its children, children in index order. With is_root false,
		// a later node with a repeated name overwrites the earlier one, so two nodes named WTR
		// leave the second in the table. With is_root true the node is added under Pivot, and Add
		// throws if that key exists.
		if(root == null) {
			return;
		}

		// 이름으로 저장
		if(is_root) {
			bones.Add(Slots.Type.Pivot.ToString(), root);
		} else {
			if(!Is_bone(root.name)) {
				bones.Add(root.name, root);
			} else {
				bones[root.name] = root;
			}
		}

		int count = root.childCount;
		for(int i = 0; i < count; ++i) {
			Transform child = root.GetChild(i);
			BoneSearch(child, false);
		}
	}

	// 슬롯 초기화 (뼈대 부여)
	public void InitSlot() {
		//슬론 인덱스번호
		slots[(int)Type.Head]			= this["Bip01 Head"];
		// Each line stores whatever the string indexer returns, null for a missing bone included,
		// so the key exists afterwards and Get falls back to Pivot for it. Names must match the
		// hierarchy exactly, spaces included, as in WT_DA_Spine2 R.
		slots [(int)Type.Spine]			= this["Bip01 Spine"];
		slots[(int)Type.Spine1]			= this["Bip01 Spine1"];
		slots[(int)Type.Spine2]			= this["Bip01 Spine2"];
		slots[(int)Type.WT_BL_Spine2]	= this["WT_BL_Spine2"];
		slots[(int)Type.WT_SW_Spine2]	= this["WT_SW_Spine2"];
		slots[(int)Type.WT_ST_Spine1]	= this["WT_ST_Spine1"];
		slots[(int)Type.WT_BE_Spine1]	= this["WT_BE_Spine1"];
		slots[(int)Type.WT_FA_Spine2]	= this["WT_FA_Spine2"];
		slots[(int)Type.WT_SR_Spine2]	= this["WT_SR_Spine2"];
		slots[(int)Type.WT_BO_Spine2]	= this["WT_BO_Spine2"];
		slots[(int)Type.WT_GB_Spine2]	= this["WT_GB_Spine2"];
		slots[(int)Type.WT_DA_Spine2_R]	= this["WT_DA_Spine2 R"];
		slots[(int)Type.WT_DA_Spine2_L]	= this["WT_DA_Spine2 L"];
		slots[(int)Type.WT_CH_Spine2_R]	= this["WT_CH_Spine2 R"];
		slots[(int)Type.WT_CH_Spine2_L]	= this["WT_CH_Spine2 L"];
		slots[(int)Type.Pelvis]			= this["Bip01 Pelvis"];
		
		slots[(int)Type.Pos]		= this["YG2_POS"];
		
		slots[(int)Type.Right_Hand]		= this["Bip01 R Hand"];
		slots[(int)Type.Left_Hand]		= this["Bip01 L Hand"];
		slots[(int)Type.Right_Foot]		= this["Bip01 R Toe0"];
		slots[(int)Type.Left_Foot]		= this["Bip01 L Toe0"];
		slots[(int)Type.WTR]			= this["WTR"];
		slots[(int)Type.WTL]			= this["WTL"];
		
		slots[(int)Type.YG2_Ride_Point]		= this["YG2_Ride_Point"];
		
		// 궤적포인트 초기화
		InitSlotLocus();
		
		//Pivot UP
		if(slots.ContainsKey((int)Type.Pivot_UP) == false) {
			// Built once per instance; later InitSlot calls find the key and keep the existing
			// helper. Dividing by the root's local Y scale cancels it, so the helper sits one unit
			// up the root's axis: with localScale.y 2 the local offset is 0.5.
			GameObject obj = new GameObject("Pivot_UP");
			obj.transform.parent = slots[(int)Type.Pivot];
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.up / slots[(int)Type.Pivot].localScale.y;
			obj.transform.localRotation = Quaternion.identity;
			
			slots[(int)Type.Pivot_UP] = obj.transform;
		}
	}
	
	// 궤적 포인트 초기화
	public void InitSlotLocus() {
		// Can also run alone to refresh the six trail slots; like InitSlot, it stores null for
		// names missing from the bone table.
		slots[(int)Type.Locus_01]		= this["Locus_01"];
		slots[(int)Type.Locus_L01]		= this["Locus_L01"];
		slots[(int)Type.Locus_R01]		= this["Locus_R01"];
		
		slots[(int)Type.Locus_02]		= this["Locus_02"];
		slots[(int)Type.Locus_L02]		= this["Locus_L02"];
		slots[(int)Type.Locus_R02]		= this["Locus_R02"];
	}

	/// <summary>
	/// Per-bone history of world positions, keyed by the same names as bones.
	/// </summary>
	Dictionary<string, List<Vector3>> prev_pos = new Dictionary<string, List<Vector3>>();

	void AddPrevPos(string bone_name)
	{
		// Ignores names not in the bone table. Keeps the ten most recent positions: the eleventh
		// Add brings the count to 11, so the oldest, at index 0, is removed.
		if(!Is_bone(bone_name))
			return;

		if(prev_pos.ContainsKey(bone_name) == false)
		{
			prev_pos[bone_name] = new List<Vector3>();
		}
		
		prev_pos[bone_name].Add(bones[bone_name].position);
		if(prev_pos[bone_name].Count>10)
		{
			prev_pos[bone_name].RemoveAt(0);
		}
	}

	/// <summary>
	/// Returns the live list, oldest first, or null for a bone with nothing recorded.
	/// </summary>
	public List<Vector3> GetPrevPos(string bone_name)
	{
		if(prev_pos.ContainsKey(bone_name))
		{
			return prev_pos[bone_name];
		}
		return null;
	}
	
	// 무기 장착 위치 (왼손)
	public Transform GetWeaponEquipParent_L() { return this[Type.WTL]; }
	
	// 무기 장착 위치 (오른손)
	public Transform GetWeaponEquipParent_R() { return this[Type.WTR]; }
	
	// 무기 보관 위치 (왼쪽)
	public Transform GetWeaponUnEquipParent_L(_TABLE_CREATURE.CLASS character_class) {
		// Classes without a case get null, and a matched slot can still be null when its bone was
		// absent from the rig.
		Transform ret = null;

		switch(character_class)
		{
		case _TABLE_CREATURE.CLASS.D:			// 드루이드
			ret = this[Type.WT_FA_Spine2];
			break;
		case _TABLE_CREATURE.CLASS.T:			// 팔라딘
			ret = this[Type.WT_BO_Spine2];
			break;
		case _TABLE_CREATURE.CLASS.A:			// 어세신
			ret = this[Type.WT_DA_Spine2_L];
			break;
		}
		return ret;
	}
	
	// 무기 보관 위치 (오른쪽)
	public Transform GetWeaponUnEquipParent_R(_TABLE_CREATURE.CLASS character_class) {
		// NONE and W share WT_BL_Spine2; unmatched classes return null.
		Transform ret = null;

		switch(character_class)
		{
		case _TABLE_CREATURE.CLASS.NONE:		// 비어있음
			ret = this[Type.WT_BL_Spine2];
			break;
		case _TABLE_CREATURE.CLASS.W:			// 워로드
			ret = this[Type.WT_BL_Spine2];
			break;
		case _TABLE_CREATURE.CLASS.M:			// 워락
			ret = this[Type.WT_ST_Spine1];
			break;
		case _TABLE_CREATURE.CLASS.A:			// 어세신
			ret = this[Type.WT_DA_Spine2_R];
			break;
		}
		
		return ret;
	}

	public static Type GetSlotTypeWeaponL(_TABLE_CREATURE.CLASS character_class) {
		// Unmatched classes return Pivot rather than a failure value, so Get on the result yields
		// the root; only A gets separate left and right trail slots.
		Type t = Type.Pivot;
		switch(character_class)
		{
		case _TABLE_CREATURE.CLASS.T:			// 팔라딘
		case _TABLE_CREATURE.CLASS.D:			// 드루이드
			t = Type.Locus_01;
			break;
		case _TABLE_CREATURE.CLASS.A:			// 어세신(자르는 무기는 좌우 따로)
			t = Type.Locus_L01;
			break;
		}
		return t;
		
	}

	public static Type GetSlotTypeWeaponR(_TABLE_CREATURE.CLASS character_class) {
		
		// Mirrors GetSlotTypeWeaponL for the right side: W and M share Locus_01, while A uses
		// Locus_R01.
		Type t = Type.Pivot;
		switch(character_class)
		{
		case _TABLE_CREATURE.CLASS.W:			// 워로드
		case _TABLE_CREATURE.CLASS.M:			// 워락
			t = Type.Locus_01;
			break;
		case _TABLE_CREATURE.CLASS.A:			// 어세신(자르는 무기는 좌우 따로)
			t = Type.Locus_R01;
			break;
		}
		return t;
		
	}
};

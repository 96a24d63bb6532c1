/*
 * Binds a skinned equipment mesh to a character's skeleton by bone name, and changes that mesh's
 * materials for visual effects. In play mode, Awake keeps the renderer's material instances as the
 * originals. Awake also records each slot's shader name in two tables and each slot's rim settings
 * in a parallel list, all indexed by material slot. Later calls swap shaders on those originals to
 * matcap or distortion variants and back, blend rim lighting, and attach one enchant FX pack.
 * OnDestroy cancels pending FX, releases the held pack and destroys materials made for this part.
 * In edit mode no originals are stored, so every material method returns early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CharacterPart : MonoBehaviour
{
	/// <summary>
	/// Read by OnDestroy to remove this part from CharacterMng while in the lobby or agora.
	/// </summary>
	[HideInInspector][NonSerialized] public string path;	// 파일 경로

	public List<CharacterParts.PART_TYPE> hide_parts = new List<CharacterParts.PART_TYPE>();

	public List<CharacterParts.PART_TYPE> remove_parts = new List<CharacterParts.PART_TYPE>();

        /// <summary>
        /// Serialized names filled by BoneInfoUpdate and resolved against a live skeleton by
        /// Skinning; order matches the renderer's bone indices.
        /// </summary>
        public string rootBoneName;
	public string[] boneNames;

	[NonSerialized][HideInInspector]
	public SkinnedMeshRenderer skinned_mesh_renderer;

	public Transform add_bone;

	/// <summary>
	/// Per-slot shader names: Default is the target of ToDefaultShader, Previous is the name the
	/// next ToPreviousShader restores.
	/// </summary>
	string[] shaderTable_Default;
	string[] shaderTable_Previous;

	/// <summary>
	/// Renderer material instances captured in Awake (play mode only); null means every material
	/// method does nothing.
	/// </summary>
	Material[] materials_original;

	/// <summary>
	/// One entry per material slot, parallel to materials_original; SetEnchantEffect can overwrite
	/// it.
	/// </summary>
	List<RimEffectInfo> rimEffectInfo_original = new List<RimEffectInfo>();

	/// <summary>
	/// fx_index identifies the requested enchant pack so OnFire can reject packs from older
	/// requests; fx_pack is the pack currently held.
	/// </summary>
	uint fx_index;
	uint fx_slot;
	csFxPack fx_pack;

	void Awake ()
	{
		// The renderer field is not serialized, so it is normally looked up here on the same
		// GameObject.
		if (skinned_mesh_renderer == null)
		{
			skinned_mesh_renderer = GetComponent<SkinnedMeshRenderer>();
		}

		if (gameObject && SingletonBase<LayerMaskNumber>.Inst)
		{
			gameObject.layer = SingletonBase<LayerMaskNumber>.Inst.Character;
		}

		// Reading materials gives this renderer's own instances, which become the originals below.
		Material[] materials = skinned_mesh_renderer.materials;
		
		int n = materials.Length;
		
		shaderTable_Default = new string[n];
		shaderTable_Previous = new string[n];
		
		for (int i = 0;i < n;i ++)
		{
			// Both tables start equal, so ToPreviousShader before any swap reloads the shader each
			// slot already has.
			shaderTable_Previous[i] = shaderTable_Default[i] = materials[i].shader.name;
		}

		if (Application.isPlaying == true)
		{
			for (int i = 0;i < n;i ++)
			{
				RimEffectInfo info = new RimEffectInfo();

				Material m = materials[i];

				// A missing property leaves that field as it was after new RimEffectInfo().
				if (m.HasProperty("_RimColor"))
				{
					info.color = m.GetColor("_RimColor");
				}
				if (m.HasProperty("_RimPower"))
				{
					info.power = m.GetFloat("_RimPower");
				}
				if (m.HasProperty("_RimWeight"))
				{
					info.weight = m.GetFloat("_RimWeight");
				}

				rimEffectInfo_original.Add(info);
			}

			this.materials_original = materials;

			// Writes the captured rim values back; skipped when HashIDMng is unavailable.
			OriginalRimColor();
		}


		if (skinned_mesh_renderer)
		{
			skinned_mesh_renderer.castShadows = true;
			skinned_mesh_renderer.receiveShadows = true;
			skinned_mesh_renderer.useLightProbes = true;
		}
	}

	void OnDestroy ()
	{
		if (SingletonBase<FXMng>.Get)
		{
			// SetEnchantFX registers this component as owner, so pending deferred fires for it are
			// cancelled before it is gone.
			SingletonBase<FXMng>.Get.FirePackDeferredCancel(this);
		}

		FxCollection();

		// Non-original instances go first, compared against the originals, which are destroyed
		// right after.
		DestroyIfNotOriginalMaterial(skinned_mesh_renderer);
		Util.DestroyMaterial(materials_original);
    	if(SingletonBase<GameDataMng>.Get != null && SingletonBase<CharacterMng>.Get != null)
	        if (SingletonBase<GameDataMng>.Get.lobby_in == true || SingletonBase<GameDataMng>.Get.agora_in == true) {
 	           SingletonBase<CharacterMng>.Get.RemoveGameObject(path);
   	 }
	}

	void DestroyIfNotOriginalMaterial (SkinnedMeshRenderer other_renderer)
	{
		// Without originals (edit mode) nothing is destroyed, like every other material method.
		if (other_renderer && materials_original != null)
		{
			DestroyIfNotOriginalMaterial(other_renderer.materials);
		}
	}

	/// <summary>
	/// Expects materials_original to be non-null. If the slot counts differ, every material is
	/// destroyed; otherwise only slots holding a different object. Example: originals [A,B],
	/// current [A,X] destroys only X.
	/// </summary>
	void DestroyIfNotOriginalMaterial (Material[] materials)
	{
		int length = materials.Length;

		if (length != materials_original.Length)
		{
			Util.DestroyMaterial(materials);
			return;
		}

		for (int i = 0;i < length;i ++)
		{
			if (materials[i] != materials_original[i])
			{
				Util.DestroyMaterial(materials[i]);
			}
		}
	}
	
	/// <summary>
	/// Run from the inspector context menu to store bone names into the serialized fields; a null
	/// bone leaves a null name at its index.
	/// </summary>
	[ContextMenu("BoneInfoUpdate")]
	public void BoneInfoUpdate()
	{
		if(skinned_mesh_renderer == null) return;
		int n = skinned_mesh_renderer.bones.Length;
		
                boneNames = new String[n];

		for (int i = 0;i < n;i ++)
		{
			if (skinned_mesh_renderer.bones[i])
                                boneNames[i] = skinned_mesh_renderer.bones[i].name;
		}

                rootBoneName = skinned_mesh_renderer.rootBone.name;
	}

	/// <summary>
	/// Moves add_bone under the new parent but restores its old local position, rotation and scale,
	/// so it keeps the same offset relative to whatever it is attached to.
	/// </summary>
	public void ParentChange (Transform parent)
	{
		Transform child = add_bone;
		
		if (parent == null || child == null || parent == child.parent)
			return;

		Vector3 localPosition = child.localPosition;
		Vector3 localEulerAngles = child.localRotation.eulerAngles;
		Vector3 localScale = child.localScale;

		child.parent = parent;

		child.localPosition = localPosition;
		child.localRotation = Quaternion.Euler(localEulerAngles);
		child.localScale = localScale;
	}

	/// <summary>
	/// Each stored name is looked up in the character's slots; a miss leaves null at that index,
	/// keeping the array the same length as the mesh expects. The root bone is the first found slot
	/// whose name equals rootBoneName.
	/// </summary>
	public void Skinning(Character character)
	{
		if (character == null)
			return;

		int n = boneNames.Length;
		Transform rootBone = null;
		Transform[] bones = new Transform[n];

		for (int i = 0;i < n;i ++)
		{
			string name = boneNames[i];
                        Transform tr = character.slots[name];
			if (tr != null)
			{
				bones[i] = tr;
                                if (rootBone == null && this.rootBoneName == name)
					rootBone = tr;
			}
		}
                skinned_mesh_renderer.rootBone = rootBone;
		skinned_mesh_renderer.bones = bones;

		// Resets world rotation to identity after rebinding.
		transform.rotation = Quaternion.Euler(Vector3.zero);

		//reset animation
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Searches the whole hierarchy under root, including inactive objects and root itself. For
	/// each bone name it scans until the first transform with that name, so with duplicates the
	/// earliest in hierarchy order wins.
	/// </summary>
	public void Skinning (Transform root)
	{
		if (root == null)
			return;

		int n = boneNames.Length;
		Transform rootBone = null;
		Transform[] bones = new Transform[n];

		Transform[] transforms = root.GetComponentsInChildren<Transform> (true);

		for (int i = 0;i < n;i ++)
		{
			string name = boneNames[i];

			for (int j = 0;j < transforms.Length;j ++)
			{
				Transform tr = transforms[j];

				if (tr != null)
				{
                                        // Checked on every transform visited, so the root bone is
                                        // found if any scan reaches it.
                                        if (rootBone == null && this.rootBoneName == tr.name)
						rootBone = tr;
					
					if (name == tr.name)
					{
						bones[i] = tr;

						break;
					}
				}
			}
		}
		skinned_mesh_renderer.rootBone = rootBone;
		skinned_mesh_renderer.bones = bones;

		transform.rotation = Quaternion.Euler(Vector3.zero);

		//reset animation
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Expects Awake to have stored originals. Every slot gets the same material; then, per slot,
	/// bump map, mask map and cutoff are copied from the original when both shaders expose them.
	/// Example: three slots with M gives [M,M,M], with slot 1 taking the original's _BumpMap if
	/// present.
	/// </summary>
	public void SetMaterial (Material material)
	{
		Material[] current = skinned_mesh_renderer.materials;
		DestroyIfNotOriginalMaterial (current);
		current = null;

		int n = materials_original.Length;

		Material[] materials = new Material[n];
		
		for (int i = 0;i < n;i ++)
		{
			materials[i] = material;
		}
		skinned_mesh_renderer.materials = materials;
		
		for (int i = 0;i < n;i ++)
		{
			//_BumpMap
			if(materials_original[i].HasProperty(SingletonBase<HashIDMng>.Inst._BumpMap) == true && skinned_mesh_renderer.materials[i].HasProperty(SingletonBase<HashIDMng>.Inst._BumpMap) == true)
			{
				Texture t = materials_original[i].GetTexture(SingletonBase<HashIDMng>.Inst._BumpMap);
				
				skinned_mesh_renderer.materials[i].SetTexture(SingletonBase<HashIDMng>.Inst._BumpMap, t);
			}
			
			//MaskMap
			if(materials_original[i].HasProperty(SingletonBase<HashIDMng>.Inst._MaskMap) == true && skinned_mesh_renderer.materials[i].HasProperty(SingletonBase<HashIDMng>.Inst._MaskMap) == true)
			{
				Texture t = materials_original[i].GetTexture(SingletonBase<HashIDMng>.Inst._MaskMap);
				
				skinned_mesh_renderer.materials[i].SetTexture(SingletonBase<HashIDMng>.Inst._MaskMap, t);
			}
			
			//Cutoff
			if(materials_original[i].HasProperty(SingletonBase<HashIDMng>.Inst._Cutoff) == true && skinned_mesh_renderer.materials[i].HasProperty(SingletonBase<HashIDMng>.Inst._Cutoff) == true)
			{
				float t = materials_original[i].GetFloat(SingletonBase<HashIDMng>.Inst._Cutoff);
				
				skinned_mesh_renderer.materials[i].SetFloat(SingletonBase<HashIDMng>.Inst._Cutoff, t);
			}
		}
	}

	public void SetMaterialOriginal ()
	{
		if (materials_original == null)
			return;

		// Only non-original instances are destroyed, so the originals survive to be reassigned.
		Material[] current = skinned_mesh_renderer.materials;
		DestroyIfNotOriginalMaterial (current);
		current = null;

		int n = materials_original.Length;
		
		Material[] materials = new Material[n];
		
		for (int i = 0;i < n;i ++)
		{
			materials[i] = materials_original[i];
		}
		skinned_mesh_renderer.materials = materials;
	}
	
	public void SetDefaultShaders ()
	{
		ToDefaultShaders();
	}

	/// <summary>
	/// Only for shaders whose name contains "_MatCap": loads the name with that text removed, for
	/// example "X_MatCap" to "X"; the material is left unchanged when that shader cannot be loaded.
	/// </summary>
	public static void SetDefaultShaders (Material material)
	{
		if (material == null || material.shader == null || material.shader.name.Contains("_MatCap") == false)
			return;

		string shaderName = material.shader.name.Replace("_MatCap", string.Empty);

		Shader shader = SingletonBase<ResourceManager>.Inst.LoadShader(shaderName);

		if (shader != null)
		{
			material.shader = shader;
		}
	}

	/// <summary>
	/// Makes the shaders the originals currently use the new targets of ToDefaultShaders; null
	/// slots keep their old entry.
	/// </summary>
	public void MakeCurrentShadersToDefault ()
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length; i ++)
		{
			Material material = materials_original[i];

			if (material != null && material.shader != null)
			{
				shaderTable_Default[i] = material.shader.name;
			}
		}
	}

	public void ToDefaultShaders ()
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length;i ++)	// originals 는 원본 메터리얼
		{
			ToDefaultShader(i, materials_original[i]);				
		}
	}

	/// <summary>
	/// Does not touch shaderTable_Previous, so a later ToPreviousShader still goes back to the
	/// shader in use before the last matcap, distortion or previous swap.
	/// </summary>
	public void ToDefaultShader (int i, Material material)
	{
		if(material == null || material.shader == null)
			return;

		Shader shader = SingletonBase<ResourceManager>.Inst.LoadShader(shaderTable_Default[i]);

		if (shader != null)
		{
			material.shader = shader;
		}
	}

	/// <summary>
	/// Does nothing when the entry has no texture path; otherwise passes the entry's matcap weight
	/// and color with no texture.
	/// </summary>
	public void ToMatCapShaders (_TABLE_ITEM_EFFECT tb_item_effect)
	{
		if (tb_item_effect == null)
			return;

		if (StringMng.IsEmpty(tb_item_effect.szTexturePath))
			return;

		ToMatCapShaders(null, tb_item_effect.fMatCap_Weight, tb_item_effect.color);
	}

	public void ToMatCapShaders (Texture2D texture, float matcap_weight, Color color)
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length;i ++)
		{
			ToMatCapShader(i, materials_original[i], texture, matcap_weight, color);
		}
	}

	public void ToMatCapShader (int i, Material material, Texture2D texture, float matcap_weight, Color color)
	{
		if(material == null || material.shader == null)
			return;
		
		// Only shaders listed as keys in CharacterMng's matcap table are swapped; weight and color
		// are set only when a swap happens.
		if(SingletonBase<CharacterMng>.Inst.shaderTable_Default2Matcap.ContainsKey(material.shader.name) == true)
		{
			string shaderName = SingletonBase<CharacterMng>.Inst.shaderTable_Default2Matcap[material.shader.name];
			
			Shader shader = SingletonBase<ResourceManager>.Inst.LoadShader(shaderName);

			if (shader != null)
			{
				// The replaced name is kept so ToPreviousShader can return to it.
				shaderTable_Previous[i] = material.shader.name;

				material.shader = shader;

				material.SetFloat(SingletonBase<HashIDMng>.Inst._MatCapWeight, matcap_weight);
				material.SetColor(SingletonBase<HashIDMng>.Inst._AttrColor, color);
			}
		}
	}
	
	public void ToDistortionShaders (float blend_weight)
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length; i ++)
		{
			ToDistortionShader (i, materials_original[i], blend_weight);
		}
	}
	
	/// <summary>
	/// Swaps only shaders listed in the distortion table, but sets _BlendWeight whenever the
	/// material exists, so calling again after the swap still updates the weight.
	/// </summary>
	public void ToDistortionShader (int index, Material material, float blend_weight)
	{
		if (material == null || material.shader == null)
			return;
		
		if (SingletonBase<CharacterMng>.Inst.shaderTable_Default2Distortion.ContainsKey(material.shader.name) == true)
		{
			string shaderName = SingletonBase<CharacterMng>.Inst.shaderTable_Default2Distortion[material.shader.name];
			
			Shader shader = SingletonBase<ResourceManager>.Inst.LoadShader(shaderName);
			
			if (shader != null)
			{
				shaderTable_Previous[index] = material.shader.name;
				material.shader = shader;
			}
		}

		if (material)
		{
			material.SetFloat(SingletonBase<HashIDMng>.Inst._BlendWeight, blend_weight);
		}
	}

	public void ToPreviousShaders ()
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length; i ++)
		{
			ToPreviousShader (i, materials_original[i]);
		}
	}

	/// <summary>
	/// Swaps current and stored names: with Previous "A" and current "A_MatCap", the shader becomes
	/// A and Previous becomes "A_MatCap", so a second call switches back.
	/// </summary>
	public void ToPreviousShader (int i, Material material)
	{
		if (material == null || material.shader == null)
			return;

		Shader shader = SingletonBase<ResourceManager>.Inst.LoadShader(shaderTable_Previous[i]);

		if (shader != null)
		{
			shaderTable_Previous[i] = material.shader.name;
			material.shader = shader;
		}
	}

	/// <summary>
	/// Proceeds only when LightMng has character light info; sets specular color and zeroes
	/// _FillWeight on each original.
	/// </summary>
	public void SetCharacterLightInfo (Color spec_color)
	{
		if (SingletonBase<LightMng>.Inst.character_light_info == null || materials_original == null)
			return;

		for (int i = 0;i < materials_original.Length;i ++)
		{
			Material m = materials_original[i];
			
			if (m == null) continue;
			
			m.SetColor(SingletonBase<HashIDMng>.Inst._SpecColor, spec_color);
			m.SetFloat(SingletonBase<HashIDMng>.Inst._FillWeight, 0f);
		}
	}

	public void SetMaterialColor (Color color)
	{
		if (materials_original == null)
			return;
		
		for (int i = 0;i < materials_original.Length;i ++)
		{
			Material m = materials_original[i];
			
			if (m == null) continue;
			
			// Material.color writes the shader's main color property.
			m.color = color;
		}
	}
	
	void ApplyRimColor (Material material, Color color, float power, float weight)
	{
		// Returns when HashIDMng is absent, which lets Awake call OriginalRimColor without it.
		if (material == null || SingletonBase<HashIDMng>.Get == null)
			return;

		material.SetColor(SingletonBase<HashIDMng>.Get._RimColor, color);
		material.SetFloat(SingletonBase<HashIDMng>.Get._RimPower, power);
		material.SetFloat(SingletonBase<HashIDMng>.Get._RimWeight, weight);
	}

	void ApplyRimColor (Material material, RimEffectInfo rimEffectInfo)
	{
		ApplyRimColor(material, rimEffectInfo.color, rimEffectInfo.power, rimEffectInfo.weight);
	}

	/// <summary>
	/// Percent 0 gives rimEffectInfo and 1 the target; Lerp clamps outside [0,1]. With aura power
	/// above zero, the target is the aura; otherwise each slot's stored rim. Example: power 2
	/// toward stored 4 at 0.25 gives 2.5.
	/// </summary>
	public void ApplyRimColor (RimEffectInfo rimEffectInfo, RimEffectInfo rimEffectInfo_aura, float percent)
	{
		if (materials_original == null)
			return;

		Color a_color = rimEffectInfo.color;
		float a_power = rimEffectInfo.power;
		float a_weight = rimEffectInfo.weight;

		for (int i = 0; i < materials_original.Length; i ++)
		{
			if (rimEffectInfo_aura.power > 0 && rimEffectInfo_aura.power > 0)	// 오른하모니 적용
			{
				Color b_color = rimEffectInfo_aura.color;
				float b_power = rimEffectInfo_aura.power;
				float b_weight = rimEffectInfo_aura.weight;

				Color value_color = Color.Lerp(a_color, b_color, percent);
				float value_power = Mathf.Lerp (a_power, b_power, percent);
				float value_weight = Mathf.Lerp (a_weight, b_weight, percent);
				
				ApplyRimColor (materials_original[i], value_color, value_power, value_weight);
			}
			else
			{
				RimEffectInfo org = rimEffectInfo_original[i];

				Color org_color = org.color;
				float org_power = org.power;
				float org_weight = org.weight;

				Color value_color = Color.Lerp(a_color, org_color, percent);
				float value_power = Mathf.Lerp (a_power, org_power, percent);
				float value_weight = Mathf.Lerp (a_weight, org_weight, percent);
				
				ApplyRimColor (materials_original[i], value_color, value_power, value_weight);
			}
		}
	}

	/// <summary>
	/// Reapplies the stored rim values, which after SetEnchantEffect are the enchant's rim rather
	/// than Awake's.
	/// </summary>
	public void OriginalRimColor ()
	{
		if (materials_original == null)
			return;

		for (int i = 0; i < materials_original.Length; i ++)
		{
			ApplyRimColor (materials_original[i], rimEffectInfo_original[i]);
		}
	}

	public void Illumination (float weight)
	{
		if (materials_original == null)
			return;
		
		for(int i=0;i<materials_original.Length;i++)
		{
			if(materials_original[i])
				materials_original[i].SetFloat("_Illumination",weight);
		}
	}

	public void SetEnchantEffect (Character character, CharacterParts.PART_TYPE part_type, _TABLE_ITEM_EFFECT tb_item_effect, int nEnchant)
	{
		if (character == null || tb_item_effect == null)
			return;

		// Zero means no enchant FX; rim application is decided on its own below.
		if (tb_item_effect.dwEnchantFX_index > 0)	// 강화 효과
		{
			SetEnchantFX(character, part_type, tb_item_effect.dwEnchantFX_index, tb_item_effect.dwEnchantFXSlot);
		}

		if (tb_item_effect.dwRimApply > 0)	// 림효과
		{
			// Overwrites every stored rim entry, so later blends and OriginalRimColor fall back to
			// the enchant rim.
			for (int i = 0; i < rimEffectInfo_original.Count; i ++)
			{
				RimEffectInfo info = rimEffectInfo_original[i];
				
				info.color = tb_item_effect.rim_color;
				info.power = tb_item_effect.rim_power;
				info.weight = tb_item_effect.rim_weight;

				rimEffectInfo_original[i] = info;
				
				ApplyRimColor (materials_original[i], rimEffectInfo_original[i]);
			}
		}
	}

	public void SetEnchantFX (Character character, CharacterParts.PART_TYPE part_type, uint _fx_index, uint _fx_slot)
	{
		this.fx_index = _fx_index;
		// Converts the table's slot to the character's slot type using its class and the part
		// type.
		this.fx_slot = (uint)CharacterParts.PART_TYPE_to_Slot_Type((_TABLE_CREATURE.CLASS)character.info.tb_creature.dwClass, part_type, (Slots.Type)_fx_slot);

		Transform slot_transform = character.slots[fx_slot];

		// Any held pack is released even if the slot is missing and nothing new fires.
		FxCollection();

		if (slot_transform != null)
		{
			SingletonBase<FXMng>.Inst.FirePackDeferred(fx_index, this, slot_transform, null, Vector3.zero,
			                             character.cached_transform.rotation.eulerAngles, 1f, 0f, 1f, true,
			                             (_fx_pack) => {
				OnFire(_fx_pack);
			});
		}
	}

	void OnFire (csFxPack _fx_pack)
	{
		// Packs arriving for an older fx_index, after a newer SetEnchantFX, get Collection() and
		// are not kept.
		if (FXMng.IsSamePack(this.fx_index, _fx_pack) == false)
		{
			if (_fx_pack)
			{
				_fx_pack.Collection();
			}
			return;
		}

		FxCollection();

		if (this.fx_pack == null)
		{
			this.fx_pack = _fx_pack;
		}
		else if (_fx_pack)
		{
			_fx_pack.Collection();
		}
	}
	
	/// <summary>
	/// The field is cleared after Collection(), so a repeated call does nothing.
	/// </summary>
	public void FxCollection ()
	{
		if (fx_pack != null)
		{
			fx_pack.Collection();
			fx_pack = null;
		}
	}
}

/*
 * Shows an icon on a UISprite picked from game data records (aura, item, creature, skill, item
 * skill option, skill combo, skill book, arena match, formation, or a raw icon row), and on click
 * shows a tooltip for whichever record is set. Each SetTexture overload compares the new record
 * against the stored one by reference; when they match, it only re-checks visibility. Otherwise it
 * clears every stored record with Init(false), keeps the new one, resolves an icon table row, and
 * hands it to SetSprite. SetSprite blanks the sprite, loads the atlas asynchronously, and applies
 * it only if the requested icon is still current when the load returns.
 */
using UnityEngine;
using System;
using I2.Loc;

[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
public class UIIcon : MonoBehaviour
{
	public UISprite ui_sprite;

	public bool bToolTip = true;
	/// <summary>
	/// Selects the "_CIRCLE" atlas variant in GetAtlasPath; Awake may overwrite the inspector
	/// value.
	/// </summary>
	public bool bCircle;

	/// <summary>
	/// Source records of the current icon; Tooltip checks them in a fixed order and uses the first
	/// that applies.
	/// </summary>
	_TABLE_AURA tb_aura;
	_TABLE_ICON tb_icon;
	_TABLE_ITEM tb_item;
	_TABLE_CREATURE tb_creature;
	_TABLE_SKILL tb_skill;
	_TABLE_SKILL_BOOK tb_skill_book;
	_TABLE_SKILL_COMBO tb_skill_combo;
	_TABLE_ITEM_SKILL_OPTION tb_item_skill_option;
	_TABLE_ARENA_MATCH tb_arena_match;
	_TABLE_FORMATION tb_formation;
	_TABLE_FORMATION_SKILL tb_formation_skill;

	/// <summary>
	/// These indices pick an entry inside the combo or book record, and they are part of the
	/// "unchanged" test together with the record.
	/// </summary>
	int skill_book_index;
	int skill_combo_index;
	/// <summary>
	/// Only read by the aura tooltip; Init does not reset it.
	/// </summary>
	float aura_value;

	/// <summary>
	/// These properties forward to ui_sprite. When there is no sprite, getters return 0 or white
	/// and setters do nothing.
	/// </summary>
	public float alpha {
		get { return ui_sprite == null? 0.0f : ui_sprite.alpha; }
		set { if (ui_sprite) ui_sprite.alpha = value; }
	}

	public Color color { 
		get { return ui_sprite == null? Color.white : ui_sprite.color; }
		set { if (ui_sprite) ui_sprite.color = value; }
	}

	public int width {
		get { return ui_sprite == null? 0 : ui_sprite.width; }
		set { if (ui_sprite) ui_sprite.width = value; }
	}

	public int height {
		get { return ui_sprite == null? 0 : ui_sprite.height; }
		set { if (ui_sprite) ui_sprite.height = value; }
	}

	public int depth {
		get { return ui_sprite == null? 0 : ui_sprite.depth; }
		set { if (ui_sprite) ui_sprite.depth = value; }
	}

	void Awake()
	{
		FindSprite();

		// The flag is derived only when the atlas has a sprite material, matching
		// case-insensitively; for example an atlas named "Icons_Circle" gives true.
		if(ui_sprite != null && ui_sprite.atlas && ui_sprite.atlas.spriteMaterial) {
			bCircle = ui_sprite.atlas.name.EndsWith("circle", StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Clears every record so a new SetTexture starts clean; overloads pass false so visibility is
	/// decided later by SetSprite or Hide.
	/// </summary>
	public void Init(bool hide = true)
	{
		tb_aura = null;
		tb_icon = null;
		tb_item = null;
		tb_creature = null;
		tb_skill = null;
		tb_skill_book = null;
		tb_skill_combo = null;
		tb_item_skill_option = null;
		tb_arena_match = null;
		tb_formation = null;
		tb_formation_skill = null;

		skill_book_index = 0;
		skill_combo_index = 0;

		if(hide) Hide();
	}

	bool IsValid()
	{
		// An icon row is drawable only with both a sprite name and an atlas path; anything less
		// hides the icon in SetSprite.
		return ui_sprite != null && tb_icon != null && !StringMng.IsEmpty(tb_icon.name) && !StringMng.IsEmpty(tb_icon.szatlaspath);
	}

	string GetAtlasPath()
	{
		if (tb_icon == null) return null;
		// For szatlaspath "A/B" this gives "A/B.prefab", or "A/B_CIRCLE.prefab" when bCircle is
		// set.
		return !bCircle ? StringMng.Format("{0}.prefab", tb_icon.szatlaspath) : StringMng.Format("{0}_CIRCLE.prefab", tb_icon.szatlaspath);
	}

	string GetSpriteName()
	{
		return tb_icon == null ? null : tb_icon.name;
	}

	void SetActive(bool active)
	{
		// Toggles the sprite's GameObject only when its own active flag differs from the target.
		if (ui_sprite != null && ui_sprite.gameObject.activeSelf == !active) ui_sprite.gameObject.SetActive(active);
	}

	void Show()
	{
		SetActive(true);
	}
	void Hide()
	{
		SetActive(false);
	}
	public bool IsShow()
	{
		// Reflects parents too, unlike IsShowSelf, which checks only the sprite's own flag.
		return ui_sprite != null && ui_sprite.gameObject.activeInHierarchy;
	}
	public bool IsShowSelf()
	{
		return ui_sprite != null && ui_sprite.gameObject.activeSelf;
	}

	[ContextMenu("SetAtlas")]
	void SetAtlas()
	{
		if (ui_sprite == null) return;

		// Assigns a fixed icon atlas; reachable from the inspector context menu.
		ui_sprite.atlas = SingletonBase<ResourceManager>.Inst.Load<UIAtlas>("UI/Img/icon/UI_ICON.prefab", false);
	}

	[ContextMenu("FindSprite")]
	void FindSprite()
	{
		if (ui_sprite == null) ui_sprite = GetComponent<UISprite>();
	}

	void OnClick()
	{
		if (!bToolTip) return;

		Tooltip();
	}

	void Tooltip()
	{
		// The formation branch must come before the plain skill branch, because the formation
		// overload also fills tb_skill.
		if (tb_aura != null)
		{
			string szTxt = StringMng.Format("{0} {1}", ScriptLocalization.Get(tb_aura.szName), tb_aura.ToStringValue(aura_value));
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_item != null)
		{
			string szTxt = StringMng.Format(ScriptLocalization.Get(tb_item.szItemName));
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_creature != null)
		{
			string szTxt = StringMng.Format(ScriptLocalization.Get(tb_creature.szName));
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_formation != null && tb_formation_skill != null && tb_skill != null)
		{
			string szTxt = StringMng.Format("{0}\n{1}", tb_formation.name, ScriptLocalization.Get(tb_skill.szDescription));
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_skill != null)
		{
			string szTxt = string.Empty;
			if (tb_skill.IsPassive())
			{
				// The localized "SkillPassive" pattern takes name and description; "SkillCoolTime"
				// takes name, cooldown and description in that order.
				szTxt = StringMng.Format(ScriptLocalization.Get("SkillPassive"), ScriptLocalization.Get(tb_skill.szSkillName), ScriptLocalization.Get(tb_skill.szDescription));
			}
			else
			{
				szTxt = StringMng.Format(ScriptLocalization.Get("SkillCoolTime"), ScriptLocalization.Get(tb_skill.szSkillName), tb_skill.fCoolTime, ScriptLocalization.Get(tb_skill.szDescription));
			}
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_item_skill_option != null)
		{
			// The skill is looked up again here from the option, and no tooltip is shown if it is
			// missing.
			_TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_item_skill_option.GetSkillTableIndex());
			if (tb_skill == null) return;

			// The NGUI colour tag tints the skill name, and [-] ends the tint before the comment
			// line.
			string szTxt = StringMng.Format("[FFE146]{0} [-]\n{1}", ScriptLocalization.Get(tb_skill.szSkillName), ScriptLocalization.Get(tb_item_skill_option.szComment));
			SingletonBase<UIToolTipMng>.Inst.Set(transform, szTxt, 0, 0.1f);
		}
		else if (tb_skill_book != null)
		{
		}
	}

	public void SetTextureFromAuraIndex(uint index, float value) { SetTextureFromAuraIndex((int)index, value); }
	public void SetTextureFromAuraIndex(int index, float value)
	{
		SetTexture(TableManager.Inst.m_TABLE_AURA.Find(index), value);
	}
	public void SetTextureFromItemIndex(uint index) { SetTextureFromItemIndex((int)index); }
	public void SetTextureFromItemIndex(int index) { 
		SetTexture(TableManager.Inst.m_TABLE_ITEM.Find(index));
	}
	public void SetTextureFromCreatureIndex(uint index) { SetTextureFromCreatureIndex((int)index); }
	public void SetTextureFromCreatureIndex(int index) { 
		SetTexture(TableManager.Inst.m_TABLE_CREATURE.Find(index));
	}
	public void SetTextureFromSkillIndex(uint index) { SetTextureFromSkillIndex((int)index); }
	public void SetTextureFromSkillIndex(int index) {
		SetTexture(TableManager.Inst.m_TABLE_SKILL.Find(index));
	}
	public void SetTextureFromItemSkillIndex(uint index) { SetTextureFromItemSkillIndex((int)index); }
	public void SetTextureFromItemSkillIndex(int index) 
	{
		SetTexture(TableManager.Inst.m_TABLE_ITEM_SKILL_OPTION.Find(index)); 
	}
	public void SetTextureFromSkillBookIndex(uint tb_index, int index) { SetTextureFromSkillBookIndex((int)tb_index, index); }
	public void SetTextureFromSkillBookIndex(int tb_index, int index) 
	{
		SetTexture(TableManager.Inst.m_TABLE_SKILL_BOOK.Find(tb_index), index);
	}
	public void SetTextureFromIconIndex(uint index) { SetTextureFromIconIndex((int)index); }
	public void SetTextureFromIconIndex(int index) { 
		SetTexture(TableManager.Inst.m_TABLE_ICON.Find(index)); 
	}
		
	public void SetTexture(Aura aura)
	{
		if(aura == null) {
			Hide();
			return;
		}

		SetTexture(aura.tb_aura, aura.value);
	}
	public void SetTexture(_TABLE_AURA _tb_aura, float value)
	{
		// Same record: only the value changes and visibility is re-synced, with no atlas reload.
		if(tb_aura == _tb_aura) { aura_value = value; SetActive(IsValid()); return; }

		Init(false);

		tb_aura = _tb_aura;
		aura_value = value;

		if (tb_aura != null)
		{
			SetSpriteFromIconIndex(tb_aura.dwIcon_index);
		}
		else {
			Hide();
		}
	}
	public void SetTexture(_TABLE_ITEM _tb_item)
	{
		if(tb_item == _tb_item) { SetActive(IsValid()); return; }

		Init(false);

		tb_item = _tb_item;

		if (tb_item != null)
		{
			// An item tied to a creature shows the creature's icon instead of its own; if that
			// creature is not found, no sprite call is made.
			if (tb_item.dwCreature_index > 0)
			{
				_TABLE_CREATURE tb_creature = TableManager.Inst.m_TABLE_CREATURE.Find(tb_item.dwCreature_index);
				if(tb_creature != null) SetSpriteFromIconIndex(tb_creature.dwIcon_index);
			}
			else 
			{
				SetSpriteFromIconIndex(tb_item.dwIcon_index);
			}
		}
		else {
			Hide();
		}
	}
	public void SetTexture(_TABLE_CREATURE _tb_creature)
	{
		if(tb_creature == _tb_creature) { SetActive(IsValid()); return; }

		Init(false);

		tb_creature = _tb_creature;

		if (tb_creature != null)
		{
			SetSpriteFromIconIndex(_tb_creature.dwIcon_index);
		}
		else {
			Hide();
		}
	}
	public void SetTexture(_TABLE_SKILL _tb_skill)
	{
		if(tb_skill == _tb_skill) { SetActive(IsValid()); return; }

		Init(false);

		tb_skill = _tb_skill;

		if (tb_skill != null)
		{
			SetSpriteFromIconIndex(tb_skill.dwIcon_index);
		}
		else {
			Hide();
		}
	}
	public void SetTexture(_TABLE_ITEM_SKILL_OPTION _tb_item_skill_option)
	{
		if(tb_item_skill_option == _tb_item_skill_option) { SetActive(IsValid()); return; }

		Init(false);

		tb_item_skill_option = _tb_item_skill_option;

		if (tb_item_skill_option == null)
		{
			Hide();
			return;
		}

		_TABLE_SKILL tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(_tb_item_skill_option.GetSkillTableIndex());
		if (tb_skill != null)
		{
			SetSpriteFromIconIndex(tb_skill.dwIcon_index);
		}
		else Hide();
	}
	public void SetTexture(_TABLE_SKILL_COMBO _tb_skill_combo, int index)
	{
		if(tb_skill_combo == _tb_skill_combo && skill_combo_index == index) { SetActive(IsValid()); return; }

		Init(false);

		tb_skill_combo = _tb_skill_combo;
		skill_combo_index = index;
		// The index picks which of the combo's skills supplies the icon.
		_TABLE_SKILL skill = TableManager.Inst.m_TABLE_SKILL.Find(tb_skill_combo.GetSkillTableIndex(index));
		if (skill != null)
		{
			SetSpriteFromIconIndex(skill.dwIcon_index);
		}
		else Hide();
	}
	public void SetTexture(_TABLE_SKILL_BOOK _tb_skill_book, int index)
	{
		if(tb_skill_book == _tb_skill_book && skill_book_index == index) { SetActive(IsValid()); return; }

		Init(false);

		tb_skill_book = _tb_skill_book;
		skill_book_index = index;

		if (tb_skill_book != null)
		{
			// The index selects the book entry whose icon is shown.
			SetSpriteFromIconIndex(tb_skill_book.info[index].dwIcon_index);
		}
	}
	public void SetTexture(_TABLE_ARENA_MATCH _tb_arena_match)
	{
		if(tb_arena_match == _tb_arena_match) { SetActive(IsValid()); return; }

		Init(false);

		tb_arena_match = _tb_arena_match;

		if (tb_arena_match != null)
		{
			SetSpriteFromIconIndex(_tb_arena_match.dwIcon_index);
		}
		else Hide();
	}
	public void SetTexture(_TABLE_FORMATION _tb_formation, _TABLE_FORMATION_SKILL _tb_formation_skill)
	{
		if(tb_formation == _tb_formation && tb_formation_skill == _tb_formation_skill) {  SetActive(IsValid()); return; }

		Init(false);

		// The skill comes from the formation skill's dwSkillID (0 when there is none) and is
		// stored so Tooltip can show its description; all three records are needed to draw.
		tb_skill = TableManager.Inst.m_TABLE_SKILL.Find(_tb_formation_skill == null ? 0 : _tb_formation_skill.dwSkillID);
		tb_formation = _tb_formation;
		tb_formation_skill = _tb_formation_skill;
		if (tb_skill != null && tb_formation != null && tb_formation_skill != null)
		{
			SetSpriteFromIconIndex(tb_skill.dwIcon_index);
		}
		else 
		{
			Hide();
		}
	}
	public void SetTexture(_TABLE_ICON _tb_icon)
	{	
		if(tb_icon == _tb_icon) { SetActive(IsValid()); return; }

		Init(false);

		tb_icon = _tb_icon;

		// A raw icon row needs no lookup and goes straight to SetSprite.
		SetSprite(tb_icon);
	}

	void SetSpriteFromIconIndex(uint index) { SetSpriteFromIconIndex((int)index); }
	void SetSpriteFromIconIndex(int index) { SetSprite(TableManager.Inst.m_TABLE_ICON.Find(index)); }

	void SetSprite(_TABLE_ICON _tb_icon)
	{
		tb_icon = _tb_icon;
		if (IsValid() == false) {
			Hide();
			return;
		}

		string szAtlasPath = GetAtlasPath();
		string szSpriteName = GetSpriteName();

		// Blanks the sprite so the previous icon is not shown while the new atlas loads.
		SetSprite(null, null);

		// GetAtlasPath and GetSpriteName are read again in the callback to detect a newer request.
		SingletonBase<ResourceManager>.Inst.LoadAsync(szAtlasPath, (asset) => {
			// Unity's overloaded equality makes this true once the component is destroyed, so the
			// callback does nothing.
			if(this == null) return;
			// Example: icon X is requested, then icon Y; if X's load finishes last, its names no
			// longer match the current row and the result is dropped.
			if (asset != null && szAtlasPath == GetAtlasPath() && szSpriteName == GetSpriteName())
			{
				UIAtlas tAtlas = ((GameObject)asset).GetComponent<UIAtlas>();
				SetSprite(tAtlas, szSpriteName);
			}
		}, 5000L);

		// The GameObject is activated at once, so an empty sprite shows until the atlas arrives.
		Show();
	}

	void SetSprite(UIAtlas atlas, string spriteName)
	{
		if (ui_sprite) {
			// Passing nulls clears the sprite, as SetSprite does before each load.
			ui_sprite.atlas = atlas;
			ui_sprite.spriteName = spriteName;
		}
	}
}

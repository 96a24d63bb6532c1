/*
 * Keeps requested glyphs in Unity's dynamic font textures. Agents register font, size and style
 * entries with reference counts. Update calls PrecacheFontGlyphs each frame to request the digit,
 * Latin and localized character sets that each entry asked for. Setup must be called to subscribe
 * to locale changes and build the localized set. IsCached checks whether a text's characters are
 * currently available.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class FontCacher : SingletonBase<FontCacher>
{
	/// <summary>
	/// Static list of localization keys whose translated text is precached; it is filled once and
	/// shared by all instances.
	/// </summary>
	static List<string> kPrecacheCustomString = new List<string>();

	static readonly string kPrecacheNumber = "0123456789+-*/=_. ";

	static readonly string kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ`~!@#$%^&*();'.,|[]{} ";

	static string customPrecacheFontGlyphsString = string.Empty;

	public void Setup()
	{
		LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
		MakePrecacheCustomString();
	}

	void OnLocalizeEvent()
	{
		MakePrecacheCustomString();
	}

	void MakePrecacheCustomString()
	{
		// The key list is built only while it is empty, so later locale changes reuse it and only
		// translate again.
		if (kPrecacheCustomString.Count == 0)
		{
			kPrecacheCustomString.Add("Second");

			for (int i = 0; i < _TABLE_ABILITY_HELPER.title.Length; i++)
			{
				if (!kPrecacheCustomString.Contains(_TABLE_ABILITY_HELPER.title[i]))
					kPrecacheCustomString.Add(_TABLE_ABILITY_HELPER.title[i]);
			}

			List<_TABLE_AURA> aura_list = TableManager.Inst.m_TABLE_AURA.All();
			if (aura_list != null && aura_list.Count > 0)
			{
				for (int i = 0; i < aura_list.Count; i++)
				{
					if (!kPrecacheCustomString.Contains(aura_list[i].szName))
						kPrecacheCustomString.Add(aura_list[i].szName);
				}
			}
		}

		// The glyph string is rebuilt from scratch on every locale change, so characters of the
		// old language drop out. Each character is added once: translations "ab" and "ba" give
		// "ab".
		customPrecacheFontGlyphsString = string.Empty;

		foreach (string text in kPrecacheCustomString)
		{
			string local_string = ScriptLocalization.Get(text, false, true);
			
			foreach (char character in local_string)
			{
				if (customPrecacheFontGlyphsString.IndexOf(character) < 0)
					customPrecacheFontGlyphsString += character;
			}
		}

		Debug.Log(customPrecacheFontGlyphsString);
	}

	public Dictionary<string, CacheInfo> m_CustomFonts = new Dictionary<string, CacheInfo>();

	public class CacheInfo
	{
		public int ref_count;
		public Font font;
		public int size;
		public FontStyle style;
		public bool number;
		public bool default_string;
		public bool custom_string;
	}

	public void AddCacheInfo(Font font, int size, FontStyle style, bool number, bool default_string, bool custom_string)
	{
		// Entries are keyed by name, size and style through the format "{0}_{1}_{2}", so agents
		// using the same font at the same size and style share one entry.
		string key = StringMng.Format("{0}_{1}_{2}", font.name, size, style);

		if (!m_CustomFonts.ContainsKey(key))
		{
			CacheInfo new_info = new CacheInfo();
			new_info.font = font;
			new_info.size = size;
			new_info.style = style;
			new_info.number = number;
			new_info.default_string = default_string;
			new_info.custom_string = custom_string;
			new_info.ref_count = 1;
			m_CustomFonts[key] = new_info;
		}
		else
		{
			// A repeat registration raises ref_count and ORs in the flags. Example: one agent
			// asking for numbers and another asking for custom text give one entry with both flags
			// and ref_count 2. Removing one agent leaves ref_count 1 with both flags still set.
			CacheInfo exist_info = m_CustomFonts[key];
			exist_info.number |= number;
			exist_info.default_string |= default_string;
			exist_info.custom_string |= custom_string;
			exist_info.ref_count++;
		}
	}

	public void DelCacheInfo(Font font, int size, FontStyle style)
	{
		if (m_CustomFonts == null)
			return;
		
		string key = StringMng.Format("{0}_{1}_{2}", font.name, size, style);

		if (!m_CustomFonts.ContainsKey(key))
			return;

		m_CustomFonts[key].ref_count--;

		// The entry is removed once no agent references it.
		if (m_CustomFonts[key].ref_count <= 0)
			m_CustomFonts.Remove(key);
	}

	void Update()
	{
		// Runs every frame so the requested characters stay in the font textures.
		PrecacheFontGlyphs();
	}

	public void PrecacheFontGlyphs()
	{
		foreach (CacheInfo each in m_CustomFonts.Values)
		{
			if (each.number)
				each.font.RequestCharactersInTexture(kPrecacheNumber, each.size, each.style);

			if (each.default_string)
				each.font.RequestCharactersInTexture(kPrecacheFontGlyphsString, each.size, each.style);

			if (each.custom_string)
				each.font.RequestCharactersInTexture(customPrecacheFontGlyphsString, each.size, each.style);
		}
	}

	/// <summary>
	/// Returns false for a null font, or when any character has no glyph info at that size and
	/// style; each missing character is reported through Debug.LogError. An empty text returns
	/// true.
	/// </summary>
	public bool IsCached(string text, Font font, int size, FontStyle style)
	{
		if (font == null)
			return false;

		bool is_tobe_true = true;

		for (int i = 0; i < text.Length; i++)
		{
			CharacterInfo info;

			if (!font.GetCharacterInfo(text[i], out info, size, style))
			{
				string debug_string = StringMng.Format("Font Cache Error : {0} {1} {2}", text[i], size, style);
				Debug.LogError(debug_string);
				is_tobe_true = false;
			}
		}

		return is_tobe_true;
	}
}

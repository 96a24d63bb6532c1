/*
 * Registers a UILabel's or Text's font, size and style with the FontCacher singleton on Awake, so
 * their glyphs get precached, and unregisters them on destroy. In edit mode Awake returns early.
 * OnDestroy still runs there, but DelCacheInfo ignores keys it does not hold.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FontCacheAgent : MonoBehaviour
{
	public UILabel txt_label;
	public Text txt_text;

	public bool number;
	public bool default_string;
	public bool custom_string;

	void Awake()
	{
		if (!Application.isPlaying)
			return;

		if (txt_label && txt_label.trueTypeFont)
			SingletonBase<FontCacher>.Inst.AddCacheInfo(txt_label.trueTypeFont, txt_label.fontSize, txt_label.fontStyle, number, default_string, custom_string);

		if (txt_text && txt_text.font)
			SingletonBase<FontCacher>.Inst.AddCacheInfo(txt_text.font, txt_text.fontSize, txt_text.fontStyle, number, default_string, custom_string);
	}

	void OnDestroy()
	{
		// Stops when no FontCacher instance exists any more.
		if (SingletonBase<FontCacher>.Get == null)
			return;

		if (txt_label && txt_label.trueTypeFont)
			SingletonBase<FontCacher>.Get.DelCacheInfo(txt_label.trueTypeFont, txt_label.fontSize, txt_label.fontStyle);

		if (txt_text && txt_text.font)
			SingletonBase<FontCacher>.Get.DelCacheInfo(txt_text.font, txt_text.fontSize, txt_text.fontStyle);
	}
}

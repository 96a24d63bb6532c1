using UnityEngine;

/// <summary>
/// One line of the chat list; a tap asks for the line in the player's language.
/// </summary>
public class UIChatMessage : MonoBehaviour
{
	public UILabel txt_name;
	public UILabel txt_message;
	// Colour per chat type: channel, whisper, notice, guild.
	public Color[] type_colors = { Color.white, new Color(1f, 0.5f, 1f), Color.yellow, Color.green };

	public System.Action On_Translation;

	ChatInfoMng._CHAT_MESSAGE chat_message;

	public void Set(ChatInfoMng._CHAT_MESSAGE message, JalbeRix.Enum.eCHATTYPE type)
	{
		chat_message = message;
		Color color = (int)type < type_colors.Length ? type_colors[(int)type] : Color.white;
		if (txt_name)
		{
			txt_name.text = message.name;
			txt_name.color = color;
		}
		if (txt_message)
		{
			txt_message.text = GetText(message);
			txt_message.color = color;
		}
	}

	static string GetText(ChatInfoMng._CHAT_MESSAGE message)
	{
		// A channel notice comes localized and formatted (ChatInfoMng, PacketManager).
		string text = message.GetMessage();
		if (message.tb_item != null)
			text += " [" + I2.Loc.ScriptLocalization.Get(message.tb_item.szItemName) + "]";
		return text;
	}

	public void OnClick()
	{
		if (chat_message == null || chat_message.is_translation || chat_message.chat_type == JalbeRix.Enum.eCHATTYPE.CHATTYPE_NOTICE)
			return;
		ChatInfoMng._CHAT_MESSAGE message = chat_message;
		SingletonBase<TranslationMng>.Inst.Translation(message.message, delegate (string text, string translated)
		{
			message.message_translation = translated;
			message.is_translation = true;
			if (chat_message == message)
				Set(message, message.chat_type);
			if (On_Translation != null)
				On_Translation();
		}, delegate (string text, string translated) { });
	}
}

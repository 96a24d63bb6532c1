/// <summary>
/// Serializable row pairing an ID with a title string.
/// </summary>
[System.Serializable]
public class _TABLE_LOBBY_TOP_TITLE
{
	public uint				dwID;
	public string			szTitle;

	public _TABLE_LOBBY_TOP_TITLE()
	{
	}
};

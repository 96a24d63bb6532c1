/// <summary>
/// Serializable row pairing an ID with a signed count.
/// </summary>
[System.Serializable]
public class _TABLE_LIMIT_COUNT
{
	public uint		dwID			;
	public	int		nCount			;

	public _TABLE_LIMIT_COUNT()
	{
	}
};

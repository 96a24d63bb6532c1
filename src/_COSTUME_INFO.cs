/// <summary>
/// Holds one integer constant, PACKAGE_COSTUME_INDEX, whose value is zero.
/// </summary>
public static class _COSTUME_INFO
{
    public const int PACKAGE_COSTUME_INDEX = 0;
}

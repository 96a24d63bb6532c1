/// <summary>
/// Single sub-target, Generic (0), written as a number into catalogue database names.
/// </summary>
public enum aSubTarget
{
    Generic,
}

/// <summary>
/// Target platforms, Android (0) and iOS (1); Catalogue puts the number into database file names.
/// </summary>
public enum aPlatform
{
    Android,
    iOS,
}

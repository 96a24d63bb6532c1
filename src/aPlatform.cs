public enum aPlatform
{
    Android,
    iOS,
    Windows,
}

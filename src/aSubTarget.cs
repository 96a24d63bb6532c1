public enum aSubTarget
{
    Generic,
    DXT,
    PVRTC,
    ATC,
    ETC,
    ETC2,
    ASTC,
}

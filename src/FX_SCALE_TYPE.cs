/// <summary>
/// Three scaling choices, numbered 0 to 2 from NONE to RING_SIZE.
/// </summary>
public enum FX_SCALE_TYPE
{
    NONE,
    UNIT_SIZE,
    RING_SIZE,
}

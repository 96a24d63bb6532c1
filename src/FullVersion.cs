/// <summary>
/// Plain data holder with four public integer fields and no behavior.
/// </summary>
public class FullVersion
{
    public int type;
    public int version;
    public int index;
    public int fileIndex;
}

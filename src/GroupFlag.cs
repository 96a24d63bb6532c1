/// <summary>
/// A two-value flag whose default, zero value is None; the other is Prefab.
/// </summary>
public enum GroupFlag
{
    None,
    Prefab,
}

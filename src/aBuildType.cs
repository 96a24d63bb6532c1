/// <summary>
/// Build kinds for catalogue file rows: None, AssetBundle or Raw.
/// </summary>
public enum aBuildType
{
    None,
    AssetBundle,
    Raw,
}

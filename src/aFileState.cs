/// <summary>
/// Four file states, from Normal (0) through Add and Modify to Delete (3).
/// </summary>
public enum aFileState
{
    Normal,
    Add,
    Modify,
    Delete,
}

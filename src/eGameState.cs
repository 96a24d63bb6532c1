/// <summary>
/// Four game states, from normal (0) through action and auto to download (3).
/// </summary>
public enum eGameState
{
    normal,
    action,
    auto,
    download,
}

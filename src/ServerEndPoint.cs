/// <summary>
/// Identifies which server a connection targets: lobby or web.
/// </summary>
public enum ServerEndPoint
{
    LOBBY = 0,
    WEB = 1,
}

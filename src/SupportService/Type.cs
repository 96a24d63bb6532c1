namespace SupportService
{
    /// <summary>
    /// How a notice is shown: "Msg" types add a "View" button that opens the link; "Quit" types end
    /// the game.
    /// </summary>
    public enum Type
    {
        Close,
        CloseMsg,
        Quit,
        QuitMsg,
    }
}

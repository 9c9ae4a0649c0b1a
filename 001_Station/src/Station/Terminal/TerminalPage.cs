namespace Station.Terminal
{
    /// <summary>
    /// The pages of a terminal. TerminalGUI treats the value 0 as the home screen.
    /// </summary>
    public enum TerminalPage
    {
        home = 0,
        email,
        im,
        note
    }
}

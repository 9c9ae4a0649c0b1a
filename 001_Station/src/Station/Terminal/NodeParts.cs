namespace Station.Terminal
{
    /// <summary>
    /// The parts of a TerminalNode that texts, sprites and objects are set on. The terminal XML
    /// names them directly, in attribute and element names, so the names must match it exactly,
    /// case included.
    /// </summary>
    public enum NodeParts
    {
        header,
        headerDummy,
        pagebar1,
        pagebar2,
        unreadCounter,
        author,
        innerText
    }
}

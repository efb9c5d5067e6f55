namespace config
{
    /// <summary>
    /// The four edges, as the low four bits of Module1.flagDirection that dir() toggles.
    /// </summary>
    internal enum TableElem : uint
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }
}

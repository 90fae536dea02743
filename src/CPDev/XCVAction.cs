namespace CPDev
{
    /// <summary>Clipboard action of Edit > Cut / Copy / Paste.</summary>
    public enum XCVAction { Cut, Copy, Paste }
}

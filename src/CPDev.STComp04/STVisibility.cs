namespace CPDev.STComp04
{
    /// <summary>Parameter visibility bits of a function's members (= STVariable.vvInpFunPar, vvOutFunPar, vvInOutFunPar).</summary>
    public enum STVisibility
    {
        /// <summary>
        /// Each value is a separate single bit, so the values can be OR-combined.
        /// </summary>
        visPublic = 0x10, visPrivate = 0x20, visProtected = 0x40
    }
}

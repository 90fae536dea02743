namespace CPDev.CPD_Objects
{
    public abstract partial class CPD_Objs
    {
        /// <summary>Class ids of the configuration objects (the clsid_* values).</summary>
        public enum CPDComponent
        {
            Task = clsid_Task, Function = clsid_Function
        }
    }

    /// <summary>Variable flags (ef*, hf*; the STVariable.vv* bits) and metric items (if*) of a project.</summary>
    [System.Flags]
    public enum CPD_Flags
    {
        efRetain = 0x01, efIsConstant = 0x04, hfGVAccess = 0x08, efInput = 0x10, efOutput = 0x20, efGlobal = 0x4000,
        efExternal = 0x20000, efCMultipGVApi = 0x800000,
        ifWersja = 0x01, ifComany = 0x02, ifManager = 0x04, ifDateCreated = 0x08, ifDateCompile = 0x10, ifPhysVer = 0x20
    }
}

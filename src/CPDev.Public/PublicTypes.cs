/*
 * Defines data types shared by the editors, the compiler and the main window. These are a map from
 * .cst line ranges to project objects, a plug-in descriptor, language ids, message records, tree
 * node identifier ids, display flags for global variables, icon indices and parameter visibility
 * bits. Apart from MessageNotifier's constructor, they hold values and have no behaviour.
 */
using CPDev.CPD_Objects;

namespace CPDev.Public
{
    /// <summary>Lines MinRange..MaxRange (0-based) of the .cst file come from ItemContent.</summary>
    public class Map_FileLine_POU
    {
        public int MinRange;
        public int MaxRange;
        public CPD_Objs ItemContent;
    }

    /// <summary>Descriptor of an editor/compiler plug-in.</summary>
    public class CPDevLangEditorCompiler
    {
        public string EditorAssemblyClassName;
        public string EditorAssemblyModuleName;
        public string CPDevEditorGUID;
        public int SupportedLanguageID;
        public string DisplayName;
    }

    public static class PLCLanguagesID
    {
        /// <summary>
        /// Same value as LanguageIDs.LANGUAGE_ID_ST and ProgrammingLanguage.plST.
        /// </summary>
        public const int ST = 2;
    }

    public enum LanguageIDs
    {
        LANGUAGE_ID_UNK = 0, LANGUAGE_ID_C = 1, LANGUAGE_ID_ST = 2, LANGUAGE_ID_IL = 3, LANGUAGE_ID_FBD = 4,
        LANGUAGE_ID_SFC = 5, LANGUAGE_ID_LD = 6, LANGUAGE_ID_ASM = 7
    }

    /// <summary>Setting numbers of ICPDevAppMainWindow.GetCompilerSettingForProject.</summary>
    public enum CommonTypes
    {
        Language_1 = 1
    }

    public class MessageNotifier
    {
        public enum mnType
        {
            mnNonFatal, mnWarning, mnError, mnProgress, mnCritical, mnInformation,
            /// <summary>
            /// The aliases share values with the mn* members: Warning equals mnWarning, and both
            /// Info and Information equal mnInformation, so a switch cannot list both of those as
            /// separate cases.
            /// </summary>
            Warning = mnWarning, Info = mnInformation, Error = mnError, Information = mnInformation
        }

        public mnType Type;
        public string Message;

        public MessageNotifier(mnType type, string message)
        {
            Type = type;
            Message = message;
        }
    }

    public enum STIdentyficators
    {
        /// <summary>
        /// For each node kind, the DISP id is the negative of the ENBL id: -3/3 program, -4/4
        /// function block, -6/6 variable.
        /// </summary>
        STIDEN_DISP_VAR = -6, STIDEN_DISP_FBL = -4, STIDEN_DISP_PROG = -3,
        STIDEN_ENBL_PROG = 3, STIDEN_ENBL_FBL = 4, STIDEN_ENBL_VAR = 6,
        STIDEN_VAR_TYPE = 14, STIDEN_PHYSADDR = 15, STIDEN_USRADDR = 16, STIDEN_VARNOTE = 17, STIDEN_LISTADDR = 18
    }

    /// <summary>Bits of "Global.VarContainerFlags": which sub-nodes a global variable shows.</summary>
    [System.Flags]
    public enum STAttribReadOnlyFlags
    {
        /// <summary>
        /// The values are single bits, so they combine; for example 1 | 8 = 9 shows the type and
        /// the note.
        /// </summary>
        arsNONE = 0, arType = 1, arsUserAddress = 2, arAddrList = 4, arVariableNote = 8, arsPhysAddress = 16
    }
}

namespace CPDev.Public.Types
{
    public enum ICONS_IDX
    {
        PROGRAM1 = 3, FBLOCK1 = 4, FUNCTION1 = 5, VAR = 6, pou_package = 10, IFC_VAR = 11, OFC_VAR = 12, IRC_VAR = 13,
        STRUCT1 = 19, ARRAY1 = 20, STRING1 = 21
    }

    public static class VAR_VISIBILITY
    {
        /// <summary>
        /// The function and function block constants have the same values. 0x10 and 0x20 also match
        /// CPD_Flags.efInput and efOutput, and 0x4000 matches efGlobal.
        /// </summary>
        public const int vv_FUN_INPUT = 0x10, vv_FUN_OUTPUT = 0x20, vv_FUN_INOUT = 0x40;
        public const int vv_FB_INPUT = 0x10, vv_FB_OUTPUT = 0x20, vv_FB_INOUT = 0x40;
        public const int vv_EXP_VARIABLE = 0x4000;
    }
}

namespace CPDev.Public.PAL1131
{
    public enum ProgrammingLanguage
    {
        plST = 2
    }
}
